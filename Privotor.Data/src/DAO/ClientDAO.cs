/*
 * Adds duplicate checks to Client data access. Each check counts the rows that match one value for
 * a given Contador. The user id and the value are escaped with QueryHelper.EscapeString before
 * being placed in the SQL.
 */
using System.Data;
using PhantomDb.Entidades;
using PhantomDb.Helpers;

namespace Privotor.Data.DAO
{
    public class ClientDAO : EasyPhantom.DAO.AbstractDAO<Privotor.Entities.Client>
    {
        /// <summary>
        /// Returns true when this user's clients already include a row with this Folder. The query
        /// returns COUNT(*)&gt;0, a single boolean-like cell, which DataSetHelper.GetValueAsBoolean
        /// reads.
        /// </summary>
        public bool ExistsFolder( string userId, string folder )
        {
            string sql = "SELECT COUNT(*)>0 FROM " + Entities.Client.T._Name +
                " WHERE " + Entities.Client.T.Folder + "='" + QueryHelper.EscapeString(folder) + "' AND " +
                Entities.Client.T.Contador + "='" + QueryHelper.EscapeString(userId) + "'";
            DataSet ds = ExecuteQuery(sql);
            return DataSetHelper.GetValueAsBoolean(ds);
        }

        /// <summary>
        /// Returns true when this user's clients already include a row with this exact Name, so the
        /// caller can refuse a duplicate. It uses the same single-cell COUNT(*)&gt;0 pattern as
        /// ExistsFolder.
        /// </summary>
        public bool ExistsClient( string userId, string name )
        {
            string sql = "SELECT COUNT(*)>0 FROM " + Entities.Client.T._Name +
                " WHERE " + Entities.Client.T.Name + "='" + QueryHelper.EscapeString(name) + "' AND " +
                Entities.Client.T.Contador + "='" + QueryHelper.EscapeString(userId) + "'";
            DataSet ds = ExecuteQuery(sql);
            return DataSetHelper.GetValueAsBoolean(ds);
        }
    }
}
