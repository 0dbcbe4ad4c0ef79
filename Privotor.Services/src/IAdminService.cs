/*
 * Contract for administrative work: orders, jobs, users and colaborators, credit charges and
 * transfers, pay requests, order templates, banks and the cloud folder tree.
 */
using System;
using System.Collections.Generic;

using Privotor.Entities;
using Privotor.Services.Results;

namespace Privotor.Services
{
    public interface IAdminService
    {
        /// <summary>
        /// Receives the mail and notification services. Members that need a session, cloud, user or
        /// notification service take it as an argument instead.
        /// </summary>
        void Init(IMailService mailSv, INotificationService notifSv);

        Order CreateOrder(ISessionManager session, Order currentOrder, Dictionary<string, Orderitem> items);
        int ChargeMoneyToClient(string idCharger, string idClient, float amount, string image);
        List<Job> ListJobs();
        void SaveJobs(List<Job> jobs);
        /// <summary>
        /// Overload that also receives the earlier jobs keyed by int, next to the new list.
        /// </summary>
        void SaveJobs(Dictionary<int, Job> oldJobs, List<Job> jobs);
        void DeleteJobs(List<Job> jobs);
        List<User> ListUsersToDelete();
        List<User> FilterUsers(List<User> users, string search);
        void DeleteUser(ISessionManager session, User user, bool suspend, string motivo);
        /// <summary>
        /// CreateClient returns nothing. RegisterClient takes the same data plus a notification
        /// service and returns a User.
        /// </summary>
        void CreateClient(string username, string password, string name, string lname, string tel1, string tel2, string mail, string skype, string cuit, DateTime nacimiento, string cloudRoot, ICloudService cloud);
        User RegisterClient(string username, string password, string name, string lname, string tel1, string tel2, string mail, string skype, string cuit, DateTime nacimiento, string cloudRoot, ICloudService cloud, INotificationService notif);
        void CreateSupervisor(string username, string password, string name, string lname, string tel1, string tel2, string mail, string skype);
        void CreateColaborator(string username, string password, string name, string lname, string tel1, string tel2, string mail, string skype, string cuit, int bankId, string cbu, string accountType, string account, string description, string titular, string sucNumb, string sucLocation);
        List<Bank> ListBanks();
        bool CheckDatabase();
        /// <summary>
        /// Yields FixFolderResult values, each holding the number of folders created, a percentage
        /// and the current folder.
        /// </summary>
        IEnumerable<FixFolderResult> FixFolders(ICloudService service);
        void CreateContrib(User client, string name, string folder, ICloudService service);
        List<User> ListAdminsWithMail();
        List<User> ListColaborators();
        void PayToColaborator(ISessionManager session, string userId, List<Order> orders, string description, float amount, string file);
        List<User> ListNotPayedColaborators();
        Worker GetColaborator(string userId);
        void ReopenArchivedPPS(Order order);
        void ChangeColabPayInfo(User user, Worker worker, string cuit, string accountOwner, string accountType, string accountCBU, string accountNumb, string description, string sucNumb, string sucLocation, int bankId);
        /// <summary>
        /// Both date bounds are nullable, as in ListTransfers; the signature alone does not fix
        /// what null means.
        /// </summary>
        IEnumerable<Creditcharge> ListCreditCharges(DateTime? minDate, DateTime? maxDate);
        IEnumerable<Creditdischarge> ListCreditDischarges();
        IEnumerable<Transferto> ListTransfers(DateTime? minDate, DateTime? maxDate);
        List<Payrequest> ListUnresolvedPayAlerts();
        List<Payrequest> ListResolvedPayAlerts();
        void AcceptAndResolvePay(IUserService sv, User user, Payrequest alert);
        /// <summary>
        /// Unlike AcceptAndResolvePay, it also takes a motivation text.
        /// </summary>
        void RejectPay(IUserService userSv, User user, Payrequest alert, string motivation);
        IEnumerable<Transferto> ListTransfersTo(string colabId);
        /// <summary>
        /// The edit flag travels with a new amount and comments for the given transfer.
        /// </summary>
        void CorrectPay(ISessionManager session, string colabId, Transferto transferto, bool edit, float amount, string comments);
        bool PPSNotPayed(Order order);
        List<Ordertemplate> ListTemplates();
        List<Ordertemplate> ListTemplates(User user, Client contrib);
        void CreateTemplate(ISessionManager session, Ordertemplate template, List<Job_has_ordertemplate> list);
        void EditTemplate(ISessionManager session, Ordertemplate template, List<Job_has_ordertemplate> list);
        Job GetJob(int jobId);
        /// <summary>
        /// The template is passed by ref, so the implementation can replace the caller's variable
        /// with another instance.
        /// </summary>
        void GetTemplateComplete(ref Ordertemplate ordertemplate);
        void DeleteTemplate(int templateId);
        /// <summary>
        /// Overload that names the template by its name and a nullable contributor id, the same
        /// pair that TemplateExists takes.
        /// </summary>
        void DeleteTemplate(string tname, int? contribId);
        bool TemplateExists(string tname, int? contribId);
        List<User> ListUsersMail();
    }
}
