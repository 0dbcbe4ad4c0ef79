/*
 * Supervisor data access that counts the active orders one supervisor user is responsible for.
 */
using System;
using System.Data;
using PhantomDb.Entidades;
using PhantomDb.Helpers;

namespace Privotor.Data.DAO
{
    public class SupervisorDAO : EasyPhantom.DAO.AbstractDAO<Privotor.Entities.Supervisor>
    {
        /// <summary>
        /// Joins supervisor rows to orders whose Supervisor equals the supervisor's User_iduser,
        /// then keeps only order ids found in the Viewactiveorders view. The IN (SELECT *) form
        /// needs that view to return a single id column.
        /// </summary>
        public int CountAssignedPPSs( string userId )
        {
            DataSet ds = ExecuteQuery( String.Format( "SELECT COUNT(su.{1}) FROM {0} AS su JOIN {2} AS o ON (o.{3}=su.{1}) " +
                "WHERE o.{5} IN (SELECT * FROM {4}) AND su.{1}='{6}' GROUP BY su.{1}", Entities.Supervisor.T._Name, Entities.Supervisor.T.User_iduser, 
                Entities.Order.T._Name, Entities.Order.T.Supervisor, Entities.Viewactiveorders.T._Name, Entities.Order.T.Idorder, QueryHelper.EscapeString(userId) ) );
            // Because of GROUP BY, a user with no matching orders gives no row at all instead of a
            // zero, so the empty result is mapped to 0 here.
            if (DataSetHelper.IsEmpty(ds))
                return 0;
            else return DataSetHelper.GetValueAsInt32(ds);
        }
    }
}
