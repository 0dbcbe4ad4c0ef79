/*
 * Order data access that appends a banner with the order id and current time to a daily log file
 * before each Update overload runs. It also lists open orders that have items, optionally limited
 * to one worker's items. OrderItemDAO writes to the same daily file, and both classes serialize
 * their writes through the shared findErrorLocker.
 */
using System;
using System.Collections.Generic;
using PhantomDb.Entidades;
using Privotor.Entities.Enums;
using System.IO;

namespace Privotor.Data.DAO
{
    public class OrderDAO : EasyPhantom.DAO.AbstractDAO<Privotor.Entities.Order>
    {
        /// <summary>
        /// Shared by OrderDAO and OrderItemDAO so that their appends to the same daily file never
        /// interleave between threads.
        /// </summary>
        public static object findErrorLocker = new Object();

        /// <summary>
        /// Appends to Logs/finderror1_yyyy-MM-dd.txt under the current directory, a new file each
        /// day. If the Logs folder is missing or the file cannot be opened, the exception
        /// propagates to the caller.
        /// </summary>
        private void LogOrder(int orderId)
        {
            lock (findErrorLocker)
            {
                string filePath = Path.Combine(@"Logs", String.Format(@"finderror1_{0:yyyy-MM-dd}.txt", DateTime.Now));
                using (StreamWriter stream = new StreamWriter(filePath, true))
                {
                    stream.WriteLine( );
                    stream.WriteLine( );
                    stream.WriteLine( "/**********************************" );
                    stream.WriteLine(" * "); 
                    stream.WriteLine( " * " + String.Format(@"Orden	{0}", orderId));
                    stream.WriteLine( " * " + String.Format(@"Fecha	{0:dd-MM-yyyy HH:mm:ss}", DateTime.Now));
                    stream.WriteLine(" * "); 
                    stream.WriteLine( " ********************************** */" );
                    stream.WriteLine( );
                    stream.Close();
                }
            }
        }
	
        public override void Update(Privotor.Entities.Order row)
        {
            // Logging runs first, so a logging failure stops the update from reaching the
            // database.
            LogOrder( row.Idorder );
            base.Update(row);
        }
        public override void Update(Privotor.Entities.Order row, Privotor.Entities.Order oldRow)
        {
            LogOrder( row.Idorder );
            base.Update(row, oldRow);
        }

        /// <summary>
        /// Returns orders with status Openned that have at least one Orderitem whose Worker equals
        /// workerId. Open orders with no items, or with no items for that worker, are left out.
        /// </summary>
        public List<Privotor.Entities.Order> ListOpennedFromColaborator( string workerId )
        {
            return List(Privotor.Entities.Order.T.Statuss + @"=" + ((int)OrderStatus.Openned).ToString() + @" AND " + 
                Privotor.Entities.Order.T.Idorder + @" IN (SELECT " + Privotor.Entities.Orderitem.T.Order_idorder + @" FROM " +
                Privotor.Entities.Orderitem.T._Name + @" WHERE " + Privotor.Entities.Orderitem.T.Worker + @"='" + QueryHelper.EscapeString(workerId) + @"')");
        }

        /// <summary>
        /// Returns orders with status Openned that have at least one Orderitem of any worker.
        /// </summary>
        public List<Privotor.Entities.Order> ListOpenned()
        {
            return List(Privotor.Entities.Order.T.Statuss + @"=" + ((int)OrderStatus.Openned).ToString() + @" AND " +
                Privotor.Entities.Order.T.Idorder + @" IN (SELECT " + Privotor.Entities.Orderitem.T.Order_idorder + @" FROM " +
                Privotor.Entities.Orderitem.T._Name + @")");
        }
    }
}
