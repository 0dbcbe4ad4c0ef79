/*
 * Answers questions about a worker's assigned orders and order items, and builds that worker's
 * account statement. Most methods build a SQL filter string from column-name constants and pass it
 * to a freshly created DAO. Any user id placed inside a quoted literal goes through EscapeSql
 * first. Statement rows pair order costs with transfers and are cached in CacheModule.Medium under
 * keys starting with "ListCCItems", which ResetCCItemsList clears. Bank names and worker records
 * are cached in CacheModule.Long, and ViewPPS records per-user view flags and timestamps as Extra
 * rows.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Privotor.Services;
using Privotor.Data.DAO;
using Privotor.Entities;
using Privotor.BL.Modules;
using Privotor.Services.Results;
using PhantomDb.Helpers;
using Common.Helpers;
using Privotor.Entities.Enums;

namespace Privotor.BL.Services
{
    /// <summary>
    /// Has no fields, so calls share no state except the CacheModule caches and the database.
    /// </summary>
    public class ColaboratorService : IColaboratorService
    {
        /// <summary>
        /// Doubles each single quote so the value can sit between quotes in a SQL literal, e.g.
        /// O'Brien becomes O''Brien; null stays null, and concatenating null between two quotes
        /// gives ''.
        /// </summary>
        private static string EscapeSql(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }

        /// <summary>
        /// Takes the order items chosen by GetJobsFromOrder (status above zero, optionally one
        /// worker) and loads their jobs in one query, e.g. items for jobs 4 and 9 give "&lt;idjob
        /// column&gt; IN (4,9)".
        /// </summary>
        public List<Job> ListPPSItems(int orderId, string userId)
        {
            JobDAO daoJob = new JobDAO();
            List<Orderitem> orderitems = GetJobsFromOrder(orderId, userId);
            List<string> jobIds = new List<string>();
            foreach (Orderitem orderitem in orderitems)
            {
                jobIds.Add(orderitem.Job_idjob.ToString());
            }
            // With no items the method returns an empty list and sends no query, so no filter with
            // an empty "IN ()" is ever built.
            if (jobIds.Count == 0)
                return new List<Job>();
            return daoJob.List(Job.T.Idjob + " IN (" + string.Join(",", jobIds.ToArray()) + ")");
        }

        public string GetBankName(int bankId)
        {
            // Cached per bank id under a key such as "GetBankName.7", and only the Name column is
            // read.
            return CacheModule.Long.Get("GetBankName." + bankId, () =>
            {
                BankDAO dao = new BankDAO();
                return dao.Get(new Bank() { Idbank = bankId }, Bank.T.Name).Name;
            });
        }

        public Worker GetColaborator(string userId)
        {
            // Cached per user id in the long-lived cache, so a changed worker record is not seen
            // until that entry leaves the cache.
            return CacheModule.Long.Get("GetColaborator." + userId, () =>
            {
                WorkerDAO dao = new WorkerDAO();
                return dao.Get(Worker.T.User_iduser + "='" + EscapeSql(userId) + "'");
            });
        }

        /// <summary>
        /// True only when the worker has an item on the order whose status is above zero;
        /// HasPPSAssigned below drops the status test.
        /// </summary>
        public bool IsWorkingOnOrder(string userId, int orderId)
        {
            OrderItemDAO dao = new OrderItemDAO();
            return dao.Exists(string.Format("{0}={1} AND {2}='{3}' AND {4}>0", Orderitem.T.Order_idorder, orderId, Orderitem.T.Worker, EscapeSql(userId), Orderitem.T.Statuss));
        }

        /// <summary>
        /// True for any item on the order that names this worker, whatever its status.
        /// </summary>
        public bool  HasPPSAssigned(string userId, int orderId)
        {
            OrderItemDAO dao = new OrderItemDAO();
            return dao.Exists(string.Format("{0}={1} AND {2}='{3}'", Orderitem.T.Order_idorder, orderId, Orderitem.T.Worker, EscapeSql(userId)));
        }

        /// <summary>
        /// Each fragment ends in " AND ", so the status clause always closes the filter; orderId 12
        /// and user "u1" give "&lt;order&gt;=12 AND &lt;worker&gt;='u1' AND &lt;status&gt;&gt;0".
        /// </summary>
        public List<Orderitem> GetJobsFromOrder(int orderId, string userId)
        {
            StringBuilder sbQuery = new StringBuilder();
            sbQuery.AppendFormat("{0}={1} AND ", Orderitem.T.Order_idorder, orderId);
            // A null or empty userId leaves out the worker clause, so items of every worker on the
            // order are listed.
            if (!string.IsNullOrEmpty(userId))
            {
                sbQuery.AppendFormat("{0}='{1}' AND ", Orderitem.T.Worker, EscapeSql(userId));
            }
            sbQuery.AppendFormat("{0}>0",Orderitem.T.Statuss);
            OrderItemDAO daoOrderItem = new OrderItemDAO();
            return daoOrderItem.List(sbQuery.ToString());
        }

        public List<Orderitem> ListOrderItems(int orderId, string userId)
        {
            return GetJobsFromOrder(orderId, userId);
        }

        /// <summary>
        /// Writes only the status and end-date columns from the given item; changes to its other
        /// fields are not saved.
        /// </summary>
        public void SaveJobStatus(Orderitem orderitem)
        {
            OrderItemDAO daoOrderItem = new OrderItemDAO();
            daoOrderItem.Update(orderitem, new PhantomDb.Entidades.EditValue(Orderitem.T.Statuss),new PhantomDb.Entidades.EditValue(Orderitem.T.Enddate));
        }

        public Orderitem GetOrderItem(int orderItemId)
        {
            OrderItemDAO daoOrderItem = new OrderItemDAO();
            return daoOrderItem.Get(new Orderitem() { Idorderitem = orderItemId });
        }

        public List<Order> FilterOnlyAssignedOrders(string userId, List<Order> orders)
        {
            // Runs one IsWorkingOnOrder query per order, then sorts by status and by id within a
            // status, e.g. (status 2, id 5), (1, 9), (1, 3) become 3, 9, 5.
            return orders.Where(o => IsWorkingOnOrder(userId,o.Idorder)).OrderBy(o => o.Statuss).ThenBy(o => o.Idorder).ToList();
        }

        /// <summary>
        /// Lists the folder paths of the orders this worker holds. Each path is the contador's
        /// folder combined with the client's folder, and duplicates are dropped.
        /// </summary>
        public string[] GetEnabledFtpFolders(string userId)
        {
            ClientDAO daoCliente = new ClientDAO();
            ContadorDAO daoContador = new ContadorDAO();
            OrderDAO daoOrder = new OrderDAO();
            // Selects orders that have an item for this worker in any status other than
            // Unassigned, reading only Idorder, so the client id is loaded separately inside the
            // loop.
            List<Order> orders = daoOrder.List(Order.T.Idorder + " IN (SELECT " + Orderitem.T.Order_idorder + " FROM " + Orderitem.T._Name + " AS i WHERE i." + Orderitem.T.Statuss + " NOT IN (" + (short)OrderItemStatus.Unassigned + ") AND i." + Orderitem.T.Worker + "='" + EscapeSql(userId) + "')", Order.T.Idorder);
            List<string> folders = new List<string>();
            // These per-call dictionaries make orders that share a client, or clients that share a
            // contador, cost one lookup each.
            Dictionary<int, Order> orderCache = new Dictionary<int, Order>();
            Dictionary<int, Client> clienteCache = new Dictionary<int, Client>();
            Dictionary<string, Contador> contadorCache = new Dictionary<string, Contador>();
            foreach (Order order in orders)
            {
                Order orderDB;
                if (!orderCache.TryGetValue(order.Idorder, out orderDB))
                {
                    orderDB = daoOrder.Get(new Order() { Idorder = order.Idorder }, Order.T.Client_idclient);
                    orderCache[order.Idorder] = orderDB;
                }
                Client client;
                if (!clienteCache.TryGetValue(orderDB.Client_idclient, out client))
                {
                    client = daoCliente.Get(new Client() { Idclient = orderDB.Client_idclient }, Client.T.Folder, Client.T.Contador);
                    clienteCache[orderDB.Client_idclient] = client;
                }
                Contador contador;
                if (!contadorCache.TryGetValue(client.Contador, out contador))
                {
                    contador = daoContador.Get(new Contador() { User_iduser = client.Contador }, Contador.T.Folder);
                    contadorCache[client.Contador] = contador;
                }
                // The folders list keeps the order in which paths are first seen, and the Contains
                // check stops a repeated client from adding its path twice.
                string folder = URLHelper.Combine(contador.Folder, client.Folder);
                if (!folders.Contains(folder))
                {
                    folders.Add(folder);
                }
            }
            return folders.ToArray();
        }

        /// <summary>
        /// Matches on prefix, so it drops every cached statement for every user and side at once,
        /// including the keys of both older builders.
        /// </summary>
        public void ResetCCItemsList()
        {
            CacheModule.Medium.Remove(
                m => m.StartsWith("ListCCItems")
                );
        }

        /// <summary>
        /// Converts each cached statement row through ToGrid, keeping the date order from
        /// ListCCItems.
        /// </summary>
        public List<CCGridItem> ListCCGridItems(string userId, bool isColaborator)
        {
            var items = ListCCItems(userId, isColaborator);
            var result = new List<CCGridItem>();
            foreach (var item in items)
            {
                result.Add(item.ToGrid());
            }
            return result;
        }

        /// <summary>
        /// For each paid order it adds a charge row, and when IsPPSPayed holds it also adds a
        /// payment row of the same amount, e.g. cost 50 for a collaborator gives Debe 50 then Haber
        /// 50. The other side gets the same amounts with the columns swapped.
        /// </summary>
        [Obsolete]
        public List<CCItem> ListCCItemsOld(string userId, bool isColaborator)
        {
            // Its own key also starts with "ListCCItems", so ResetCCItemsList drops it too.
            return CacheModule.Medium.Get("ListCCItemsOld(" + userId + "," + (isColaborator?"co":"!co"), () =>
            {
                List<CCItem> items = new List<CCItem>();
                List<Order> ppss = GetCCPPSs(userId);
                foreach (Order order in ppss)
                {
                    // Every order costs a database function call plus an Exists query, one after
                    // the other.
                    float cost = GetPPSCostToPay(order.Idorder, userId);
                    if (IsPPSPayed(userId, order.Idorder))
                    {
                        var item1 = new CCItem() { Fecha = order.Clientaccepteddate, Description = "PPS " + order.Idorder };
                        var item2 = new CCItem() { Fecha = order.Clientaccepteddate, Description = "Pago PPS " + order.Idorder };
                        if (isColaborator)
                        {
                            item1.Debe = cost;
                            item1.Haber = 0;
                            item2.Debe = 0;
                            item2.Haber = cost;
                        }
                        else
                        {
                            item1.Debe = 0;
                            item1.Haber = cost;
                            item2.Debe = cost;
                            item2.Haber = 0;
                        }
                        items.Add(item1);
                        items.Add(item2);
                    }
                    else
                    {
                        var item = new CCItem() { Fecha = order.Clientaccepteddate, Description = "PPS " + order.Idorder };
                        if (isColaborator)
                        {
                            item.Debe = cost;
                            item.Haber = 0;
                        }
                        else
                        {
                            item.Debe = 0;
                            item.Haber = cost;
                        }
                        items.Add(item);
                    }

                }
                return items;
            });
        }

        /// <summary>
        /// Adds a charge row for each paid order, priced by GetPPSCostToPay, and a row for each
        /// transfer to the worker, then sorts all rows by date.
        /// </summary>
        public List<CCItem> ListCCItems_old(string userId, bool isColaborator)
        {
            return CacheModule.Medium.Get("ListCCItems_old(" + userId + "," + (isColaborator ? "co" : "!co"), () =>
            {
                List<CCItem> entries = new List<CCItem>();
                foreach (Order order in GetCCPPSs(userId))
                {
                    float cost = GetPPSCostToPay(order.Idorder, userId);
                    var entry = new CCItem() { Fecha = order.Clientaccepteddate, Description = "PPS " + order.Idorder };
                    entry.Debe = isColaborator ? cost : 0;
                    entry.Haber = isColaborator ? 0 : cost;
                    entries.Add(entry);
                }

                foreach (var transfer in GetTransferList(userId))
                {
                    string text = transfer.Description;
                    // A transfer with no description gets one naming the distinct orders linked to
                    // it, e.g. orders 3 and 8 give "Pago PPS(s): 3, 8".
                    if (string.IsNullOrEmpty(text))
                    {
                        TransferHasOrderDAO daoTransferOrder = new TransferHasOrderDAO();
                        var links = daoTransferOrder.ListDistinct(Transferto_has_order.T.Transferto_idtransfer + "=" + transfer.Idtransfer, Transferto_has_order.T.Order_idorder);
                        List<string> paidOrders = new List<string>(links.Count);
                        foreach (var link in links)
                        {
                            paidOrders.Add(link.Order_idorder.ToString());
                        }
                        text = "Pago PPS(s): " + string.Join(", ", paidOrders.ToArray());
                    }
                    var payment = new CCItem() { Id = transfer.Idtransfer.ToString(), Fecha = transfer.Transferdate, Description = text };
                    payment.Debe = isColaborator ? 0 : transfer.Amount;
                    payment.Haber = isColaborator ? transfer.Amount : 0;
                    entries.Add(payment);
                }
                // LINQ OrderBy is stable, so rows with the same date keep their insertion order,
                // with charges ahead of transfers.
                return entries.OrderBy(m => m.Fecha).ToList();
            });
        }

        public List<CCItem> ListCCItems(string userId, bool isColaborator)
        {
            // Cached per user and side. The key starts with "ListCCItems", so ResetCCItemsList
            // drops it; call that after costs or transfers change. ListCCItemsOld and
            // ListCCItems_old keep entries of their own.
            return CacheModule.Medium.Get("ListCCItems(" + userId + "," + (isColaborator ? "co" : "!co"), () =>
            {
                List<CCItem> items = new List<CCItem>();
                // Charge rows come straight from the view rows, which already carry Cost, Cdate
                // and Idorder, so no per-order queries are made.
                List<Viewccitems> list = GetCCItems(userId);
                foreach (var result in list)
                {
                    float cost = result.Cost;
                    var item1 = new CCItem() { Fecha = result.Cdate, Description = "PPS " + result.Idorder };
                    // For a collaborator a charge goes in Debe and a transfer in Haber; for the
                    // other side both are mirrored, e.g. a charge of 120 and a transfer of 100
                    // give Haber 120 and Debe 100.
                    if (isColaborator)
                    {
                        item1.Debe = cost;
                        item1.Haber = 0;
                    }
                    else
                    {
                        item1.Debe = 0;
                        item1.Haber = cost;
                    }
                    items.Add(item1);
                }

                List<Transferto> transfers = GetTransferList(userId);
                foreach (var transfer in transfers)
                {
                    string description = transfer.Description;
                    if (string.IsNullOrEmpty(description))
                    {
                        TransferHasOrderDAO dao = new TransferHasOrderDAO();
                        var hasIds = dao.ListDistinct(Transferto_has_order.T.Transferto_idtransfer+"="+transfer.Idtransfer,Transferto_has_order.T.Order_idorder);
                        List<string> orderIds = new List<string>(hasIds.Count);
                        foreach (var transferHas in hasIds)
                        {
                            orderIds.Add(transferHas.Order_idorder.ToString());
                        }
                        description = "Pago PPS(s): " + string.Join(", ", orderIds.ToArray());
                    }
                    // Id is set only on transfer rows, so charge rows keep the CCItem default Id.
                    var item = new CCItem() { Id=transfer.Idtransfer.ToString(), Fecha = transfer.Transferdate, Description = description};
                    if (!isColaborator)
                    {
                        item.Debe = transfer.Amount;
                        item.Haber = 0;
                    }
                    else
                    {
                        item.Debe = 0;
                        item.Haber = transfer.Amount;
                    }
                    items.Add(item);
                }
                // Sorting stays stable, so a charge and a transfer on the same date keep
                // charge-first order.
                return items.OrderBy(m => m.Fecha).ToList();
            });
        }

        /// <summary>
        /// Lists every transfer whose worker column equals the user id, with no date or status
        /// filter.
        /// </summary>
        private List<Transferto> GetTransferList(string userId)
        {
            TransferToDAO dao = new TransferToDAO();
            return dao.List(Transferto.T.Idworker + "='" + EscapeSql(userId) + "'");
        }

        /// <summary>
        /// Calls the database function getOrderCostToPay with the order id and the user id, which
        /// is passed already wrapped in quotes. DataSetHelper then reads the single result as a
        /// float.
        /// </summary>
        public float GetPPSCostToPay(int orderId, string userId)
        {
            OrderDAO daoOrder = new OrderDAO();
            var ds = daoOrder.ExecuteFunction("getOrderCostToPay", orderId, "'" + EscapeSql(userId) + "'");
            return DataSetHelper.GetValueAsFloat(ds);
        }

        /// <summary>
        /// Lists orders where the worker has any item, with no status filter on either the item or
        /// the order.
        /// </summary>
        public List<Order> ListAssignedPPSs(string userId)
        {
            OrderDAO daoOrder = new OrderDAO();
            return daoOrder.List(Order.T.Idorder + " IN (SELECT " + Orderitem.T.Order_idorder + " FROM " + Orderitem.T._Name +" WHERE " + Orderitem.T.Worker + "='" + EscapeSql(userId) + "')");
        }

        /// <summary>
        /// Lists orders in Payed status where the worker has at least one item; the old statement
        /// builders use these as their charges.
        /// </summary>
        public List<Order> GetCCPPSs(string userId)
        {
            OrderDAO daoOrder = new OrderDAO();
            return daoOrder.List(
                Order.T.Statuss + "=" + (short)OrderStatus.Payed + " AND " +
                Order.T.Idorder + " IN (SELECT " + Orderitem.T.Order_idorder + " FROM " + Orderitem.T._Name +" WHERE " + Orderitem.T.Worker + "='" + EscapeSql(userId) + "')"
                );
        }

        /// <summary>
        /// Reads the rows of the statement view for one worker; ListCCItems builds its charge rows
        /// from them.
        /// </summary>
        public List<Viewccitems> GetCCItems(string userId)
        {
            var dao = new ViewCCItemsDAO();
            return dao.List(Viewccitems.T.Worker + "='" + EscapeSql(userId) + "'");
        }

        /// <summary>
        /// Same as GetCCPPSs, but it also drops any order linked to any transfer, since the last
        /// subquery does not filter by worker.
        /// </summary>
        public List<Order> ListAssignedPPSsToPay(string userId)
        {
            OrderDAO daoOrder = new OrderDAO();
            return daoOrder.List(
                Order.T.Statuss + "=" + (short)OrderStatus.Payed + " AND " +
                Order.T.Idorder + " IN (SELECT " + Orderitem.T.Order_idorder + " FROM " + Orderitem.T._Name +" WHERE " + Orderitem.T.Worker + "='" + EscapeSql(userId) + "') AND " + 
                Order.T.Idorder + " NOT IN (SELECT " + Transferto_has_order.T.Order_idorder + " FROM " + Transferto_has_order.T._Name + ")"
                );
        }

        /// <summary>
        /// True when the order is Payed or Archived, the worker has an item on it, and some
        /// transfer link exists for the order, whichever worker that transfer was for.
        /// </summary>
        public bool IsPPSPayed(string userId, int orderId)
        {
            OrderDAO dao = new OrderDAO();

            return dao.Exists(
                Order.T.Idorder + "=" + orderId.ToString() + " AND " +
                Order.T.Statuss + " IN (" + (short)OrderStatus.Payed + "," + (short)OrderStatus.Archived + ") AND " +
                Order.T.Idorder + " IN (SELECT " + Orderitem.T.Order_idorder + " FROM " + Orderitem.T._Name + " WHERE " + Orderitem.T.Worker + "='" + EscapeSql(userId) + "') AND EXISTS (" +
                    "SELECT " + Transferto_has_order.T.Order_idorder + " FROM " + Transferto_has_order.T._Name + " WHERE " + Transferto_has_order.T.Order_idorder + "=" + orderId + ")"
                );
        }

        /// <summary>
        /// True when any attachment-worker row exists for this order and user.
        /// </summary>
        public bool HasUndownloadedFiles(string userId, int orderId)
        {
            OrderAttachHasWorkerDAO dao = new OrderAttachHasWorkerDAO();
            return dao.Exists(
                Orderattach_has_worker.T.Orderattach_order_idorder + "=" + orderId + " AND " +
                Orderattach_has_worker.T.Worker_user_iduser + "='" + EscapeSql(userId) + "'"
                );
        }

        public List<Order> ListOrders(string colabId)
        {
            return ListAssignedPPSs(colabId);
        }

        
        /// <summary>
        /// Joins the order, worker and last-reprocess fragments from dao.Queries with AND; worker
        /// must be non-null because its Iduser is read.
        /// </summary>
        public Reprocess GetReprocessFromPPS(User worker, int orderId)
        {

            ReprocessDAO dao = new ReprocessDAO();
            string lastReprocess = dao.Queries.GetLastReprocess();
            string query = dao.Queries.FromWorker(worker.Iduser);
            string subQuery = dao.Queries.FromOrder(orderId);

            return dao.Get(subQuery + " AND " + query + " AND " + lastReprocess);
        }

        /// <summary>
        /// Uses the same order and worker fragments without the last-reprocess one and reads only
        /// Idreprocess, so any matching row gives true.
        /// </summary>
        public bool HasReprocess(string workerId, int orderId)
        {
            ReprocessDAO dao = new ReprocessDAO();
            string query = dao.Queries.FromWorker(workerId);
            string subQuery = dao.Queries.FromOrder(orderId);
            Reprocess reprocess = dao.Get(subQuery + " AND " + query, Reprocess.T.Idreprocess);
            return reprocess != null;
        }

        public Reprocess GetReprocess(int reprocessId)
        {
            ReprocessDAO dao = new ReprocessDAO();
            return dao.Get(new Reprocess() { Idreprocess = reprocessId });
        }

        /// <summary>
        /// Keeps three Extra rows per user and PPS, under keys such as "wf_pps_15_viewed",
        /// "wf_pps_15_viewed_dt" and "wf_pps_15_access".
        /// </summary>
        public void ViewPPS(string userId, int ppsId)
        {
            string key=string.Format("wf_pps_{0}",ppsId) +"_viewed";
            ExtraDAO dao = new ExtraDAO();
            Extra item = new Extra() { Idextra = key, User_iduser = userId };
            var extra = dao.Get(item, Extra.T.Value);
            // A missing row is inserted, and a row with an empty value or any value other than
            // "1" is updated, so repeat calls leave the flag at "1".
            if (extra == null || string.IsNullOrEmpty(extra.Value))
            {
                item.Value = "1";
                dao.Save(item);
            }
            else if (!extra.Value.Equals("1"))
            {
                item.Value = "1";
                dao.Update(item,Extra.T.Value);
            }

            //Fecha de visto inicial.
            key = string.Format("wf_pps_{0}", ppsId) + "_viewed_dt";
            // The first-view time is written only while the row is missing or empty, so later
            // calls keep the first value.
            item = new Extra() { Idextra = key, User_iduser = userId };
            extra = dao.Get(item, Extra.T.Value);
            if (extra == null || string.IsNullOrEmpty(extra.Value))
            {
                // Times are stored as the text of DateTime.ToBinary(), so readers need
                // DateTime.FromBinary on the parsed long.
                item.Value = DateTime.Now.ToBinary().ToString();
                dao.Save(item);
            }

            //Fecha de revision/repaso.
            key = string.Format("wf_pps_{0}", ppsId) + "_access";
            item = new Extra() { Idextra = key, User_iduser = userId };
            extra = dao.Get(item, Extra.T.Value);
            // The access time is overwritten on every call, with Insert for a missing row and
            // Update for an existing one.
            if (extra==null)
            {
                item.Value = DateTime.Now.ToBinary().ToString();
                dao.Insert(item);
            }
            else 
            {
                item.Value = DateTime.Now.ToBinary().ToString();
                dao.Update(item,Extra.T.Value);
            }
        }

        public string GetTransferUrl(int id)
        {
            TransferToDAO dao = new TransferToDAO();
            // Reads only the Transferfile column, and a null file becomes an empty string.
            var transfer = dao.Get(new Transferto() { Idtransfer = id }, Transferto.T.Transferfile);
            return transfer.Transferfile ?? "";
        }
    }
}
