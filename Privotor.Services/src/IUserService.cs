/*
 * Declares user-related operations. They cover user lookup and full names, money conversion and
 * module counts, and order selection and text filtering. They also cover connection state, chat
 * and forum messages, password changes, and sending logs and feedback. Collaborating services such
 * as IOptionsService, ISessionManager, ICloudService and IMailService are passed in per call
 * rather than held.
 */
using System;
using System.Collections.Generic;

using Privotor.Entities;
using Privotor.Entities.Enums;

namespace Privotor.Services
{
    public interface IUserService
    {
        int ConnectionInterval { get; }

        Entities.User GetUser(String userId);

        float GetModExt(IOptionsService opt);
        float GetModInt(IOptionsService opt);
        bool UserCanViewContribuyente(User loggedUser);
        float GetPPSIntCost(int ppsId);
        float GetPPSExtCost(int ppsId);
        float GetPPSModCost(int ppsId);
        List<Job> ListPPSItems();

        List<Money> ListLastestMoneys();
        float ToPesos(Money money, float amount);
        /// <summary>
        /// Unlike ToPesos, CalculateModules also needs the options service alongside the Money and
        /// amount.
        /// </summary>
        int CalculateModules(IOptionsService options, Money money, float amount);
        Money GetMoney(string moneyId);

        /// <summary>
        /// statusFilter is a params array, so callers may pass zero or more OrderStatus values.
        /// </summary>
        List<Order> GetPPSsToSelect(User loggedUser, params OrderStatus[] statusFilter);
        List<Entities.Order> FilterOrders(List<Order> orders, String searchFilter);
        /// <summary>
        /// The longer overload adds three flags to the search text: unassigned only, accepted
        /// orders and rejected orders.
        /// </summary>
        List<Entities.Order> FilterOrders(List<Order> orders, String searchFilter, bool onlyUnassignedPPSs, bool showAcceptedOrders, bool showRejectedOrders);
        Order GetPPS(int id);

        bool IsConnected(String userId);

        void SendMessage(User from, User to, String text);
        void SendMessage(Message msg);
        void DeleteForumMessages(User user);
        List<Message> GetForumMessages(User user);
        String GetUserFullname(User user);
        String GetUserFullname(String userId);
        /// <summary>
        /// GetChatMessages and ReadChatMessages take the same from/to pair plus a lastMessage.
        /// </summary>
        List<Message> GetChatMessages(User from, User to, Message lastMessage);
        List<Message> GetHistorialMessages(User from, User to);
        void ReadChatMessages(User from, User to, Message lastMessage);
        bool IsCuitValid(String cuit);

        bool Filter(String query, String element);
        List<User> GetChatUsers(User loggedUser, bool all);

        void ChangePassword(String userId, String current, String newPass, String confirmPass);
        bool IsUserActive(string userId);

        void SendLogs(ISessionManager session, ICloudService iCloudService);

        void ZipAndCleanLogs();

        void SendFeedback(ISessionManager session, String message, IMailService mailSv);
    }
}
