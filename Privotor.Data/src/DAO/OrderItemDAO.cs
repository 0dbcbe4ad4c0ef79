/*
 * Order item data access that checks every Insert, Save and Update against the item's Job before
 * writing. FindError compares the item's Amount and Fixamount with the job's values. On a
 * mismatch, or any exception during the job lookup, it appends an entry to the same daily log file
 * OrderDAO uses, then the write continues. ListFromOrder returns an order's items, optionally
 * narrowed to one worker.
 */
using System;
using System.Collections.Generic;
using PhantomDb.Entidades;
using System.IO;

namespace Privotor.Data.DAO
{
    public class OrderItemDAO : EasyPhantom.DAO.AbstractDAO<Privotor.Entities.Orderitem>
    {
        /// <summary>
        /// Both amounts are compared to the job's values with exact float equality. A mismatch is
        /// turned into an exception so that it goes through the same catch path as lookup failures.
        /// When no job is found (jb is null), nothing is logged.
        /// </summary>
        private void FindError(int idOrderItem, int jobId, float amount, float fix)
        {
            try
            {
                JobDAO jdao = new JobDAO();
                Privotor.Entities.Job jb = jdao.Get(new Entities.Job { Idjob = jobId });
                if (jb != null)
                {
                    // For example, Amount 10.5 against job Amount 10.5 and Fixamount 2 against 2
                    // passes, while Fixamount 2 against 3 throws here and is logged.
                    if (fix != jb.Fixamount || amount != jb.Amount) throw new Exception();
                }
            }
            catch (Exception e)
            {
                // Uses OrderDAO's lock because both classes write to the same finderror1 file for
                // the day.
                lock (OrderDAO.findErrorLocker)
                {
                    // Only a failure to write the log escapes this method; that failure then stops
                    // the insert or update that called it.
                    string filePath = Path.Combine(@"Logs", String.Format(@"finderror1_{0:yyyy-MM-dd}.txt", DateTime.Now));
                    using (StreamWriter stream = new StreamWriter(filePath, true))
                    {
                        stream.WriteLine("/*");
                        stream.WriteLine(" * " + String.Format(@"Falla en: Item {0} Job {1}", idOrderItem, jobId));
                        stream.WriteLine(" */");
                        stream.WriteLine(e.ToString());
                        stream.WriteLine();
                        stream.Close();
                    }
                }
            }
        }

        public override Entities.Orderitem Insert(Entities.Orderitem row)
        {
            // The check only logs; the row is inserted even when the amounts differ from the job.
            FindError( row.Idorderitem , row.Job_idjob , row.Amount , row.Fixamount );
            return base.Insert(row);
        }
        public override Entities.Orderitem Save(Entities.Orderitem row)
        {
            FindError(row.Idorderitem, row.Job_idjob, row.Amount, row.Fixamount);
            return base.Save(row);
        }
        public override void Update(Entities.Orderitem row)
        {
            FindError(row.Idorderitem, row.Job_idjob, row.Amount, row.Fixamount);
            base.Update(row);
        }
        public override void Update(Entities.Orderitem row, params string[] columns)
        {
            FindError(row.Idorderitem, row.Job_idjob, row.Amount, row.Fixamount);
            base.Update(row, columns);
        }
        public override void Update(Entities.Orderitem row, Entities.Orderitem oldRow)
        {
            FindError(row.Idorderitem, row.Job_idjob, row.Amount, row.Fixamount);
            base.Update(row, oldRow);
        }

        /// <summary>
        /// Returns every item of the order, with no filter on worker.
        /// </summary>
        public IEnumerable<Entities.Orderitem> ListFromOrder(int orderId)
        {
            return List( Entities.Orderitem.T.Order_idorder + @"=" + orderId );
        }

        /// <summary>
        /// Items of the order whose Worker equals workerId; workerId is escaped and quoted.
        /// </summary>
        public IEnumerable<Entities.Orderitem> ListFromOrder(int orderId, string workerId)
        {
            return List( Entities.Orderitem.T.Order_idorder + @"=" + orderId + " AND " + Entities.Orderitem.T.Worker + @"='" + QueryHelper.EscapeString(workerId) + @"'");
        }
    }
}
