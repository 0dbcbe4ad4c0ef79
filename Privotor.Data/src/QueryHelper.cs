/*
 * Shared SQL fragments for user filters, plus the string escaping that the DAO classes use. The
 * properties build their text on each read from the table metadata and enum values. UsersConnected
 * also embeds the application's current local time, so its text changes on every call.
 */
using System;
using PhantomDb.Entidades;
using Privotor.Entities.Enums;

namespace Privotor.Data
{
    public class QueryHelper
    {
        /// <summary>
        /// Excludes users whose Status is Deactivated or NotConfirmed; every other status passes.
        /// </summary>
        public static string UserNotDeleted
        {
            get { return Privotor.Entities.User.T.Status + @" NOT IN (" + 
                ((int)UserState.Deactivated).ToString() + @"," + ((int)UserState.NotConfirmed).ToString() + @")"; }
        }

        public static string UserColaborator
        {
            get { return Privotor.Entities.User.T.Type + "=" + ((int)UserType.Colaborator).ToString(); }
        }

        /// <summary>
        /// A user counts as admin when its Type is Admin or when its id appears in the Admin table.
        /// </summary>
        public static string UserAdmin
        {
            get { return "(" + Privotor.Entities.User.T.Type + "=" + ((int)UserType.Admin).ToString() + @" OR " + Privotor.Entities.User.T.Iduser + " IN ( SELECT " + Privotor.Entities.Admin.T.User_iduser + " FROM " + Privotor.Entities.Admin.T._Name + "))"; }
        }

        public static string UserSupervisor
        {
            get { return Privotor.Entities.User.T.Type + "=" + ((int)UserType.Supervisor).ToString(); }
        }

        /// <summary>
        /// Filters Contador rows to those whose linked User is neither Deactivated nor
        /// NotConfirmed. It applies the same status rule as UserNotDeleted, through a subquery.
        /// </summary>
        public static string UserChildNotDeleted
        {
            get { return Privotor.Entities.Contador.T.User_iduser + " IN (SELECT " + Privotor.Entities.User.T.Iduser +
                " FROM " + Privotor.Entities.User.T._Name + " WHERE " + Privotor.Entities.User.T.Status  + " NOT IN (" +
                ((int)UserState.Deactivated).ToString() + @"," + ((int)UserState.NotConfirmed).ToString() + @"))"; }
        }

        /// <summary>
        /// Matches one user id combined with the UsersConnected condition.
        /// </summary>
        public static string UserConnected( string userId, int interval, int multiplier )
        {
            return Privotor.Entities.User.T.Iduser + @"='" + EscapeString(userId) + @"' AND " + UsersConnected( interval , multiplier );
        }

        /// <summary>
        /// Connected must be TRUE and the seconds since Connectionsignal must be strictly below
        /// interval times multiplier. The time is measured against the application's local clock,
        /// not the database clock. For example, interval 30 and multiplier 2 give 60: a signal 45
        /// seconds old passes and one exactly 60 seconds old does not.
        /// </summary>
        public static string UsersConnected(int interval, int multiplier)
        {
            return Privotor.Entities.User.T.Connected + @"=TRUE AND " +
                @"TIMESTAMPDIFF(second," + Privotor.Entities.User.T.Connectionsignal + @",'" + DateTime.Now.ToString(@"yyyy-MM-dd HH:mm:ss") + @"')<" +
                (interval * multiplier).ToString();
        }

        /// <summary>
        /// Prepares a value for a single-quoted SQL literal. Null returns null, which concatenates
        /// as an empty string.
        /// </summary>
        internal static string EscapeString(string value)
        {
            if (value == null)
                return null;
            // Backslashes are doubled first, then single quotes: O'Brien becomes O''Brien, and a\b
            // becomes a\\b.
            return value.Replace(@"\", @"\\").Replace("'", "''");
        }
    }
}
