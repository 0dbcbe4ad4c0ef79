/*
 * Notification data access with a bulk "mark as viewed" update.
 */
using System.Text;
using PhantomDb.Entidades;

namespace Privotor.Data.DAO
{
    public class NotificationDAO : EasyPhantom.DAO.AbstractDAO<Privotor.Entities.Notification>
    {
        /// <summary>
        /// Sets Viewed to 1 on every notification belonging to the user, whether or not it was
        /// already viewed.
        /// </summary>
        public void ViewNotifications(string userId)
        {
            StringBuilder sb = new StringBuilder();
            sb.AppendFormat(@"UPDATE {0} SET {1}=1 WHERE {2}='{3}';", Privotor.Entities.Notification.T._Name, Privotor.Entities.Notification.T.Viewed, Privotor.Entities.Notification.T.User_iduser, QueryHelper.EscapeString(userId));
            ExecuteQuery(sb.ToString());
        }
    }
}
