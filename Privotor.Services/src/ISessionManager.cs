/*
 * Declares the session contract for the current user. Login, GuestLogin and Logout change the
 * session, and the role flags and UserType permission checks read it.
 */
using System;

using Privotor.Entities;
using Privotor.Entities.Enums;

namespace Privotor.Services
{
    public interface ISessionManager
    {
        String UserId { get; }
        bool FirstTime { get; set; }
        User Logged { get; }
        bool IsLogged { get; }
        bool IsAdmin { get; }
        bool IsClient { get; }
        bool IsSupervisor { get; }
        bool IsColaborator { get; }

        void Login(String userName, String password);
        void GuestLogin();
        void Logout();
        void UpdateConnectionStatus(bool status);

        /// <summary>
        /// ValidatePermissions returns nothing, while HavePermissions gives the answer as a bool.
        /// </summary>
        void ValidatePermissions(UserType userType);
        bool HavePermissions(UserType userType);
    }
}
