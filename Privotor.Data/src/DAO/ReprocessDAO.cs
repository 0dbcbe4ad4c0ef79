/*
 * Builds reusable WHERE fragments for Reprocess queries and exposes them through
 * ReprocessDAO.Queries. Each fragment is wrapped in parentheses, so callers can join several with
 * AND or OR and pass the result to List.
 */
using PhantomDb.Entidades;

namespace Privotor.Data.DAO
{
    public class ReprocessQueries
    {
        public ReprocessQueries()
        {
        }

        /// <summary>
        /// Keeps only the latest reprocess of each order. It excludes any reprocess that, under the
        /// alias min, has another reprocess of the same order with a later Reprocessdate. For
        /// example, if an order has A (earlier) and B (later), A matches as min against B and is
        /// excluded, so only B remains. Rows that tie on the latest date are all kept, because the
        /// comparison is strict.
        /// </summary>
        public string GetLastReprocess()
        {
            return "(" + Entities.Reprocess.T.Idreprocess + " NOT IN ( SELECT min." + Entities.Reprocess.T.Idreprocess + " FROM " + Entities.Reprocess.T._Name + " min," + Entities.Reprocess.T._Name + " max WHERE min." +
                Entities.Reprocess.T.Idreprocess + "<>max." + Entities.Reprocess.T.Idreprocess + " AND min." + Entities.Reprocess.T.Order_idorder + "=max." + Entities.Reprocess.T.Order_idorder + " AND min."
                + Entities.Reprocess.T.Reprocessdate + "<max." + Entities.Reprocess.T.Reprocessdate + "))";
        }

        /// <summary>
        /// Restricts to reprocesses of one order; orderId is an int, so it is placed without
        /// quotes.
        /// </summary>
        public string FromOrder(int orderId)
        {
            return "(" + Entities.Reprocess.T.Order_idorder + "=" + orderId + ")";
        }

        /// <summary>
        /// Reprocesses linked through Reprocess_has_orderitem to at least one Orderitem whose
        /// Worker equals workerId.
        /// </summary>
        public string FromWorker( string workerId )
        {
            return "(" + Entities.Reprocess.T.Idreprocess + " IN ( SELECT " + Entities.Reprocess_has_orderitem.T.Reprocess_idreprocess + " FROM " +
                Entities.Reprocess_has_orderitem.T._Name + " WHERE " + Entities.Reprocess_has_orderitem.T.Orderitem_idorderitem + " IN ( SELECT " +
                Entities.Orderitem.T.Idorderitem + " FROM " + Entities.Orderitem.T._Name + " WHERE " + Entities.Orderitem.T.Worker + "='" + QueryHelper.EscapeString(workerId) +
                @"')))";
        }
    }

    /// <summary>
    /// Reprocess data access that carries a ReprocessQueries instance, created in the constructor
    /// and replaceable through Queries, for building filters.
    /// </summary>
    public class ReprocessDAO : EasyPhantom.DAO.AbstractDAO<Privotor.Entities.Reprocess>
    {
        private ReprocessQueries queries;
        public ReprocessQueries Queries
        {
            get { return queries; }
            set { queries = value; }
        }
        public ReprocessDAO()
        {
            queries = new ReprocessQueries();
        }
    }
}
