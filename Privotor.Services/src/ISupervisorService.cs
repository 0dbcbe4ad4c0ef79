/*
 * Declares supervisor operations over users and orders. They list and find collaborators,
 * supervisors and clients, and assign, reject, reprocess and send orders. They also assign
 * collaborators to order items and record qualifications. Init receives the IMailService and
 * INotificationService as parameters.
 */
using System;
using System.Collections.Generic;

using Privotor.Entities;

namespace Privotor.Services
{
    public interface ISupervisorService
    {
        void Init(IMailService mailSv, INotificationService notifSv);

        List<User> FindCollaborators(string search);
        List<User> ListCollaborators();
        List<User> ListSupervisors();

        /// <summary>
        /// Returns a WorkerProgress from the Results namespace, the same namespace that holds
        /// ProgressStatus.
        /// </summary>
        Results.WorkerProgress GetWorkerProgress(string workerId);
        int CountOrders(string workerId);
        String GetSupervisorName(string supervisorId);
        string GetSupervisorInfo(User supervisor);

        void AssignPPSToSupervisor(User supervisor, Order pps);
        void RejectPPS(User supervisor, Order pps, String text);
        bool ExistsReject(Order pps);
        List<Orderitem> GetJobsFromOrder(int orderId);
        String GetJobCode(int jobId);

        /// <summary>
        /// The order item is given by int id and the collaborator by string id, along with an
        /// estimated end DateTime.
        /// </summary>
        void AssignColaboratorToOrderItem(int orderItemID, String colaboratorId, DateTime estimatedEnd);

        List<User> ListClients();
        List<User> ListEnabledClients();   
        List<Order> FilterOnlyAssignedOrders(String userId, List<Order> orders);
        void SendPPSToClient(Order order);
        List<Order> ListPPSsId();
        List<Order> ListPPSsIdAndClient();
        List<string> ListColabIdsFromPPS(int orderId);
        List<User> ListColabsInfoFromPPS(int orderId);

        void ReprocessPPS(int orderId, List<Orderitem> reprocessItems, String description);
        List<Results.JobAndOrderItem> ListPPSJobAndItems(int orderId);
        /// <summary>
        /// Unlike ListPPSJobAndItems, this variant also takes the current session and an
        /// IUserService along with the order id.
        /// </summary>
        List<Results.JobAndOrderItem> ListPPSJobAndItemsReprocess(ISessionManager session, IUserService user, int orderId);

        Supervisor_califica_worker GetCalification(String supervisorId, String workerId, int ppsId);
        /// <summary>
        /// The calification is an int with a free-text description, keyed by supervisor id, worker
        /// id and PPS id.
        /// </summary>
        void QualifyColaborator(String supervisorId, String workerId, int ppsId, int calification, String description);
        Reprocess GetReprocessFromPPS(int orderId);
        bool HasReprocess(int orderId);
        bool IsPPSAssigned(String userId, int orderId);
    }
}
