/*
 * Contract for client-side operations: the accountant and user behind a contributor id, lists of
 * contributors, saving and archiving orders, order item prices, the client's current account and
 * pay alerts. The mail and notification services arrive through Init.
 */
using System;
using System.Collections.Generic;

using Privotor.Entities;
using Privotor.Services.Results;

namespace Privotor.Services
{
    public interface IClientService
    {
        void Init(IMailService mailSv, INotificationService notifSv);

        Contador GetAccountantFromContrib(int contribId);
        User GetUserFromContrib(int contribId);
        string GetAccountantMail(int contribId);
        List<Client> ListAccountantContribs(string contadorId);
        List<Contador> ListPPSAccountants(ISessionManager session);
        void SaveOrder(User logged, Order currentOrder, Dictionary<string, Orderitem> items);
        /// <summary>
        /// Overload that also receives the initial order next to the current one, with the items
        /// keyed by string.
        /// </summary>
        void SaveOrder(User logged, Order initialOrder, Order currentOrder, Dictionary<string, Orderitem> items);
        List<Orderitem> ListPPSItems(Order order);
        Rejectedorder GetRejectDetails(Order pps);
        bool IsContrib(int clientId, string contadorId);
        string GetJobCode(int jobId);
        Orderitem UpdatePrice(Orderitem ppsItem);
        float GetCurrentMoney(string userId);
        List<Client> ListContribs();
        List<Client> ListReportContribs();
        Contador GetFromUser(User user);
        string GetAccountantIdFromContrib(int contribId);
        void ArchiveOrder(Order order);
        string GetContribName(int contribId);
        string[] ListColaboratorsIdFromOrder(Order order);
        List<ClientCCItem> GenerateClientCC(string userId, IUserService userSv);
        /// <summary>
        /// Takes the user, notification and mail services as arguments, besides the services given
        /// to Init.
        /// </summary>
        void SendPayAlert(IUserService userSv, INotificationService service, IMailService mailSv, User user, DateTime payDate,
            float amount, string moneyId, string payMethod, string methodCode, string description);
        Payrequest GetAlert(int alertId);
    }
}
