/*
 * User lookups: names only, the Contador user of a client, a "Name Lname" display string, and
 * login by id and password.
 */
using System;
using PhantomDb.Entidades;
using PhantomDb.Helpers;

namespace Privotor.Data.DAO
{
    public class UserDAO : EasyPhantom.DAO.AbstractDAO<Privotor.Entities.User>
    {
        /// <summary>
        /// Loads only Name and Lname for the id, so other fields of the returned User are not read
        /// from the database.
        /// </summary>
        public Entities.User GetOnlyNames(string userId)
            {
                return Get(new Entities.User() { Iduser = userId }, new GetValue( Entities.User.T.Name ),
                    new GetValue( Entities.User.T.Lname ) );
            }

        /// <summary>
        /// Finds the user whose Iduser is the Contador column of the client with that id.
        /// </summary>
        public Privotor.Entities.User GetFromClient(int clientId)
            {
                return Get(Privotor.Entities.User.T.Iduser + " IN (SELECT " + Privotor.Entities.Client.T.Contador + " FROM " + Privotor.Entities.Client.T._Name +
                    " WHERE " + Privotor.Entities.Client.T.Idclient + "=" + clientId + ")");
            }

        /// <summary>
        /// Builds on GetOnlyNames and joins the two names with one space; a null name formats as an
        /// empty string.
        /// </summary>
        public string GetUserFullname(string userId)
            {
                Entities.User user = GetOnlyNames(userId);
                return String.Format("{0} {1}", user.Name, user.Lname);
            }

        /// <summary>
        /// Matches the escaped user id together with the Password column. The password condition
        /// compares against DataBaseHelper.CreatePassword(password), which is inserted as-is
        /// without quotes, so that helper's output must be valid SQL expression text.
        /// </summary>
        public Privotor.Entities.User Login(string userName, string password)
            {
                return Get(Privotor.Entities.User.T.Iduser + "='" + QueryHelper.EscapeString(userName) + @"' AND `" + Privotor.Entities.User.T.Password + "`=" +
                    DataBaseHelper.CreatePassword(password) );
            }
    }
}
