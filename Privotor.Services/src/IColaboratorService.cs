/*
 * Contract for what a colaborator sees and does: the jobs and items of an order, the assigned
 * orders and whether they are paid, the current account in several shapes, reprocesses and
 * transfer urls. Many members take a user id string, often together with an int order id.
 */
using System.Collections.Generic;

using Privotor.Entities;
using Privotor.Services.Results;

namespace Privotor.Services
{
    public interface IColaboratorService
    {
        List<Job> ListPPSItems(int orderId, string userId);
        string GetBankName(int bankId);
        Worker GetColaborator(string userId);
        bool IsWorkingOnOrder(string userId, int orderId);
        bool HasPPSAssigned(string userId, int orderId);
        List<Orderitem> GetJobsFromOrder(int orderId, string userId);
        List<Orderitem> ListOrderItems(int orderId, string userId);
        void SaveJobStatus(Orderitem orderitem);
        Orderitem GetOrderItem(int orderItemId);
        List<Order> FilterOnlyAssignedOrders(string userId, List<Order> orders);
        string[] GetEnabledFtpFolders(string userId);
        void ResetCCItemsList();
        /// <summary>
        /// Returns CCGridItem rows: the same movement as CCItem, with the date and amounts already
        /// turned into text.
        /// </summary>
        List<CCGridItem> ListCCGridItems(string userId, bool isColaborator);
        List<CCItem> ListCCItemsOld(string userId, bool isColaborator);
        List<CCItem> ListCCItems_old(string userId, bool isColaborator);
        List<CCItem> ListCCItems(string userId, bool isColaborator);
        float GetPPSCostToPay(int orderId, string userId);
        List<Order> ListAssignedPPSs(string userId);
        List<Order> GetCCPPSs(string userId);
        List<Viewccitems> GetCCItems(string userId);
        List<Order> ListAssignedPPSsToPay(string userId);
        bool IsPPSPayed(string userId, int orderId);
        bool HasUndownloadedFiles(string userId, int orderId);
        List<Order> ListOrders(string colabId);
        /// <summary>
        /// Takes the worker as a User, while HasReprocess takes the worker's id as a string.
        /// </summary>
        Reprocess GetReprocessFromPPS(User worker, int orderId);
        bool HasReprocess(string workerId, int orderId);
        Reprocess GetReprocess(int reprocessId);
        void ViewPPS(string userId, int ppsId);
        string GetTransferUrl(int id);
    }
}
