/*
 * Supervisor-side business operations over users, orders (PPS), order items, ratings and reprocess
 * requests, built on DAO classes that take SQL condition strings. Each method creates its own DAOs
 * and keeps no state between calls except the two notification services set by Init, which the
 * assign and reject operations use. Database writes come first. Mail and in-app notifications
 * follow inside try blocks whose failures are ignored, so a failed notification never undoes a
 * write. Some lookups go through CacheModule, and AssignColaboratorToOrderItem clears the
 * order-item cache that GetJobsFromOrder fills, so both must keep the same key format.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Privotor.Services;
using Privotor.Entities;
using Privotor.Entities.Classes;
using Privotor.BL.Modules;
using Privotor.Data.DAO;
using Privotor.Services.Results;
using Common.Validators;
using Privotor.Data;
using Privotor.Entities.Enums;

namespace Privotor.BL.Services
{
    public class SupervisorService : ISupervisorService
    {
        /// <summary>
        /// Both services are null until Init runs; in AssignPPSToSupervisor and RejectPPS their use
        /// sits inside a catch-all, so a missing Init only drops the notifications.
        /// </summary>
        private IMailService mailSv;
        private INotificationService notifSv;

        public void Init(IMailService mailSv, INotificationService notifSv)
        {
            this.mailSv = mailSv;
            this.notifSv = notifSv;
        }

        /// <summary>
        /// Loads every non-deleted collaborator and, when search is non-empty, keeps those whose
        /// User.Search matches; the filtering happens in memory, not in the query.
        /// </summary>
        public List<User> FindCollaborators(string search)
        {
            UserDAO dao = new UserDAO();
            List<User> users;
            // Combines two shared predicates from QueryHelper into one WHERE condition, so results
            // are both not deleted and collaborators.
            string middle = QueryHelper.UserNotDeleted + " AND " + QueryHelper.UserColaborator;
            if (string.IsNullOrEmpty(search))
                users = dao.List(middle);
            else
            {
                users = new List<User>();
                List<User> userList = dao.List(middle);
                foreach (User user in userList)
                {
                    if (user.Search(search))
                        users.Add(user);
                }

            }

            // Sorting by Status first groups users by status, then alphabetically by name and last
            // name within each group.
            return (from r in users
                    orderby r.Status, r.Name, r.Lname
                    select r).ToList();
        }
        
        public List<User> ListCollaborators()
        {
            // An empty search takes the unfiltered branch of FindCollaborators, so this returns
            // all non-deleted collaborators in the same order.
            return FindCollaborators(string.Empty);
        }

        public List<User> ListSupervisors()
        {
            UserDAO dao = new UserDAO();
            // Filters only on the user type, so deleted supervisors are included, unlike the
            // collaborator lists.
            string middle = User.T.Type + "=" + (short)UserType.Supervisor;

            return dao.List(middle);
        }

        /// <summary>
        /// Return a valid worker progress using current date param.
        /// May end HOURS overcoming estimated date.
        /// </summary>
        public WorkerProgress GetWorkerProgress_test(DateTime now, string workerId)
        {
            // Aggregates over every item the worker holds in the worker's open orders: item count,
            // finished count, latest estimated date and two averaged percentages.
            WorkerProgress wo = new WorkerProgress();
            OrderDAO odao = new OrderDAO();
            OrderItemDAO oitemdao = new OrderItemDAO();

            // ppss sin cerrar
            List<Order> orders = odao.ListOpennedFromColaborator(workerId);
            wo.Orders = orders.Count;

            // hoursTotal holds the finished-item points and hoursEstimed the summed per-item time
            // percentages; neither is actually measured in hours.
            double hoursTotal = 0, hoursEstimed = 0;
            int itemtotal = 0, finishedTotal = 0;
            // Stays at DateTime.MinValue when the worker has no items, and EstimatedEnd is then
            // reported as that value.
            DateTime maxEndDate = DateTime.MinValue;

            foreach (Order ord in orders)
            {
                foreach (Orderitem item in oitemdao.ListFromOrder(ord.Idorder, workerId))
                {

                    // A finished item counts as fully done: 100 points per finished item, so
                    // RealProgress is the percentage finished. Example: 1 finished of 4 items gives
                    // 100 / 4 = 25.
                    if (item.Statuss == (short)OrderItemStatus.Finished)
                    {
                        hoursTotal += 100;
                        finishedTotal++;
                    }

                    DateTime start = item.Assigneddate;
                    DateTime end = item.Estimateddate;

                    if (end > maxEndDate)
                    {
                        maxEndDate = end;
                    }

                    // The planned span of the item, from assignment to estimated end.
                    double totalHours = (end - start).TotalHours;

                    // Elapsed time since assignment; a now earlier than the assignment date is
                    // clamped to 0 so the item adds nothing.
                    double hoursToday = (now - start).TotalHours;
                    if (hoursToday < 0)
                    {
                        hoursToday = 0;
                    }

                    // check if there is no negative or zero estimated hours
                    if (totalHours > 0)
                    {
                        // Expected completion is elapsed over planned time, capped at 100.
                        // Example: a 96-hour span with 48 hours elapsed adds 50; 120 hours elapsed
                        // adds 100, not 125.
                        hoursEstimed += Math.Min(100, (hoursToday / totalHours) * 100);
                    }

                    // Items with a zero or negative span still count here, so they pull the
                    // estimated average down.
                    itemtotal++;
                }
            }

            wo.Items = itemtotal;
            wo.FinishedItems = finishedTotal;
            wo.EstimatedEnd = maxEndDate;

            // Guards the divisions below; with no items both progress values are 0 instead of NaN.
            if (itemtotal == 0)
            {
                wo.RealProgress = 0;
                wo.EstimatedProgress = 0;
            }
            else
            {
                wo.RealProgress = Convert.ToSingle(hoursTotal / itemtotal);
                
                // Example: two items at 50 and 100 give (50 + 100) / 2 = 75 percent expected
                // progress.
                wo.EstimatedProgress = Convert.ToSingle(hoursEstimed / itemtotal);
            }

            return wo;
        }

        /// <summary>
        /// Production entry point; the test variant takes now as a parameter so progress can be
        /// computed for a fixed moment.
        /// </summary>
        public WorkerProgress GetWorkerProgress(string workerId)
        {
            return GetWorkerProgress_test(DateTime.Now, workerId);
        }

        public int CountOrders(string workerId)
        {
            // An empty or null id is rejected before any query is built.
            if (string.IsNullOrEmpty(workerId))
            {
                throw new NullReferenceException("GetOrders worker cannot be null");
            }

            ViewWorkerOrdersDAO dao = new ViewWorkerOrdersDAO();

            // Single quotes in the id are doubled so the value stays inside the quoted SQL
            // literal.
            Viewworkerorders w = dao.Get(Viewworkerorders.T.Id + "='" + workerId.Replace("'", "''") + "'");

            if (w != null)
            {
                return w.Orders;
            }

            // A worker without a row in the view has no orders, so 0 is returned.
            return 0;
        }

        public string GetSupervisorName(string supervisorId)
        {
            // The full name is cached per supervisor id in the long-lived cache; the loader runs
            // only on a cache miss and reads just the name and last name columns.
            return CacheModule.Long.Get<string>("user.fullname." + supervisorId,
                delegate()
                {
                    UserDAO dao = new UserDAO();
                    User sup = dao.Get(new User()
                    {
                        Iduser = supervisorId
                    },User.T.Name, User.T.Lname);

                    return string.Format("{0} {1}", sup.Name, sup.Lname);
                });
        }

        public string GetSupervisorInfo(User supervisor)
        {
            StringBuilder sb = new StringBuilder();

            // The summary currently holds one line, the count of PPSs assigned to this supervisor.
            sb.AppendFormat("PPSs asignadas: {0}", CountAssignedPPSs(supervisor.Iduser));

            return sb.ToString();
        }

        private int CountAssignedPPSs(string userId)
        {
            SupervisorDAO dao = new SupervisorDAO();
            return dao.CountAssignedPPSs(userId);
        }

        public void AssignPPSToSupervisor(User supervisor, Order pps)
        {
            OrderDAO dao = new OrderDAO();
            // The supervisor is written to the order before any notification, and only that column
            // is updated.
            pps.Supervisor = supervisor.Iduser;
            dao.Update(pps, Order.T.Supervisor);
            try
            {
                // Sends both a mail and an in-app notification with the order id and estimated end
                // date; any exception from either is swallowed after the assignment is saved.
                notifSv.MailToUser(supervisor.Iduser,
                    new MailNotification("PPS Asignada", "Le han asignado el PPS " + pps.Idorder +
                        " con fecha de fin " + pps.Estimateddate.ToShortDateString()),
                        mailSv);

                notifSv.NotifyToUser(supervisor.Iduser, new Notification()
                {
                    Message = "Le han asignado el PPS " + pps.Idorder + " con fecha de fin " + pps.Estimateddate.ToShortDateString(),
                    Notifdate = DateTime.Now,
                    Other = pps.Idorder.ToString(),
                    Type = (short)NotificationType.OrderAssignedToSupervisor
                });
            }
            catch { }
        }

        public void RejectPPS(User supervisor, Order pps, string text)
        {
            OrderDAO dao = new OrderDAO();

            // The status change and the rejection record are two separate writes; the reason text
            // is kept in the Rejectedorder row together with the rejecting supervisor and the
            // time.
            pps.Statuss = (short)OrderStatus.Rejected;

            dao.Update(pps, Order.T.Statuss);

            RejectedOrderDAO rejecteddao = new RejectedOrderDAO();

            rejecteddao.Save(new Rejectedorder()
            {
                Order_idorder = pps.Idorder,
                Message = text,
                Rejecteddate = DateTime.Now,
                User_iduser = supervisor.Iduser
            });

            try
            {
                // In the mail body the supervisor id and the free-text reason are HTML-encoded
                // before being placed in markup; the plain notification text uses them as they
                // are.
                MailNotification mail = new MailNotification("PPS Rechazada",
                    string.Format("El PPS {0} ha sido rechazado por el supervisor {1}.<br/><br/>" +
                        "<p><strong>Motivo: </strong>{2}</p><br/>", pps.Idorder,
                        System.Net.WebUtility.HtmlEncode(supervisor.Iduser),
                        System.Net.WebUtility.HtmlEncode(text)));

                Notification notif = new Notification()
                {
                    Message = string.Format("El PPS {0} ha sido rechazado por el supervisor {1}.",
                        pps.Idorder, supervisor.Iduser),
                    Other = pps.Idorder.ToString(),
                    Notifdate = DateTime.Now,
                    Type = (short)NotificationType.RejectPPS
                };

                notifSv.NotifyToAdmins(notif);

                notifSv.MailToAdmins(mail, mailSv);

                // NotifyToClient returns the user id that receives the client mail, so the
                // client's mail depends on this call succeeding first.
                string clientId = notifSv.NotifyToClient(pps.Client_idclient, notif);
                notifSv.MailToUser(clientId, mail, mailSv);
            }
            catch { }
        }


        public bool ExistsReject(Order pps)
        {
            RejectedOrderDAO dao = new RejectedOrderDAO();

            // Matches on the order id alone, so any earlier rejection of this order counts.
            return dao.Exists(new Rejectedorder()
            {
                Order_idorder = pps.Idorder
            });
        }

        public List<Orderitem> GetJobsFromOrder(int orderId)
        {
            // Cached in the short-lived cache under a key that AssignColaboratorToOrderItem
            // removes when an item's worker changes.
            return CacheModule.Min.Get<List<Orderitem>>("jobs.list.fromorder=" + orderId,
            delegate()
            {
                OrderItemDAO dao = new OrderItemDAO();
                return dao.List(Orderitem.T.Order_idorder + "=" + orderId);
            });
        }

        public string GetJobCode(int jobId)
        {
            return CacheModule.Min.Get<string>("jobs.get=" + jobId,
                delegate()
                {
                    JobDAO dao = new JobDAO();
                    // Only the Codigo column is loaded, and the code string itself is what gets
                    // cached per job id.
                    return dao.Get(new Job()
                    {
                        Idjob = jobId
                    }, Job.T.Codigo).Codigo;
                });
        }

        public void AssignColaboratorToOrderItem(int orderItemID, string colaboratorId, DateTime estimatedEnd)
        {
            OrderItemDAO dao = new OrderItemDAO();
            Orderitem item = dao.Get(new Orderitem()
            {
                Idorderitem = orderItemID
            });

            // Validated items are left untouched: no worker change, no cache reset, no write.
            if (item.Statuss == (short)OrderItemStatus.Validated)
                return;

            item.Idorderitem = orderItemID;
            item.Worker = colaboratorId;
            item.Estimateddate = estimatedEnd;

            // resetear la cache para que ahora aparezca el colaborador en los cambios
            CacheModule.Min.Remove("jobs.list.fromorder=" + item.Order_idorder);

            // An invalidated item is reopened: it becomes Unstarted and its assignment date
            // restarts now, which also restarts the progress clock in GetWorkerProgress_test.
            if (item.Statuss == (short)OrderItemStatus.Invalidated)
            {
                item.Statuss = (short)OrderItemStatus.Unstarted;
                item.Assigneddate = DateTime.Now;
                dao.Update(item, Orderitem.T.Assigneddate);
            }

            // Writes status, worker and estimated date together; for items that were not
            // invalidated the status is written back unchanged.
            dao.Update(item, Orderitem.T.Statuss, Orderitem.T.Worker, Orderitem.T.Estimateddate);
        }

        public List<User> ListClients()
        {
            UserDAO dao = new UserDAO();

            // Lists every client, including deleted ones; ListEnabledClients adds the not-deleted
            // predicate.
            return dao.List(User.T.Type + "=" + (short)UserType.Client);
        }

        public List<User> ListEnabledClients()
        {
            UserDAO dao = new UserDAO();

            return dao.List(QueryHelper.UserNotDeleted + " AND " + User.T.Type + "=" + (short)UserType.Client);
        }

        public List<Order> FilterOnlyAssignedOrders(string userId, List<Order> orders)
        {
            // A null supervisor is treated as an empty string, so with an empty userId the
            // unassigned orders are returned. The result is ordered by status, then id.
            return (from o in orders
                    where (o.Supervisor ?? "").Equals(userId)
                    orderby o.Statuss, o.Idorder
                    select o).ToList();
        }

        /// <summary>
        /// True when the order is assigned to that supervisor.
        /// </summary>
        public bool IsPPSAssigned(string userId, int orderId)
        {
            OrderDAO dao = new OrderDAO();
            // Only the supervisor column is loaded; a missing order gives false instead of an
            // error.
            Order order = dao.Get(new Order { Idorder = orderId }, Order.T.Supervisor);
            return order != null && order.Supervisor == userId;
        }

        public void SendPPSToClient(Order order)
        {
            OrderDAO odao = new OrderDAO();

            // The order is marked Accepted with the current time before the client is notified;
            // the notification goes to the client's Contador user.
            order.Statuss = (short)OrderStatus.Accepted;
            order.Accepteddate = DateTime.Now;

            odao.Update(order, Order.T.Statuss, Order.T.Accepteddate);

            try
            {
                NotificationDAO ndao = new NotificationDAO();
                ClientDAO cdao = new ClientDAO();
                UserDAO udao = new UserDAO();

                Client client = cdao.Get(new Client()
                {
                    Idclient = order.Client_idclient
                }, Client.T.Contador);

                ndao.Insert(new Notification()
                {
                    Notifdate = DateTime.Now,
                    Viewed = 0,
                    Other = string.Empty,
                    User_iduser = client.Contador,
                    Type = (short)NotificationType.OrderSentToClient,
                    Message = "El supervisor " + udao.GetUserFullname(order.Supervisor)
                    + " le ha enviado su PPS ID "
                    + order.Idorder + " finalizada."
                });
            }
            catch { }
        }

        public List<Order> ListPPSsId()
        {
            OrderDAO dao = new OrderDAO();

            // Passes the condition "1" so no order is filtered out, and only distinct order ids
            // are returned.
            return dao.ListDistinct(
                "1",
                Order.T.Idorder);
        }

        public List<Order> ListPPSsIdAndClient()
        {
            OrderDAO dao = new OrderDAO();

            // Same unfiltered query, returning the distinct order id and client pairs.
            return dao.ListDistinct(
                "1",
                Order.T.Idorder, Order.T.Client_idclient);
        }

        public List<string> ListColabIdsFromPPS(int orderId)
        {
            ViewOrderWorkersDAO dao = new ViewOrderWorkersDAO();

            // Reads only the worker column from the view row of each worker on this order.
            List<Vieworderworkers> list = dao.List(Vieworderworkers.T.Idorder + "=" + orderId, Vieworderworkers.T.Worker);

            // Pre-sized to the row count, since each view row adds exactly one id.
            List<string> ids = new List<string>(list.Count);

            foreach (Vieworderworkers col in list)
            {
                ids.Add(col.Worker);
            }

            return ids;
        }

        public List<User> ListColabsInfoFromPPS(int orderId)
        {
            UserDAO dao = new UserDAO();

            // es muy optimo, traerse los usuarios con los ids concretos de la lista.
            string inquery = User.T.Iduser + " IN (" +
                "SELECT " + Vieworderworkers.T.Worker + " FROM " + Vieworderworkers.T._Name +
                 " WHERE " + Vieworderworkers.T.Idorder + "=" + orderId +
                ")";

            return dao.List(inquery, User.T.Iduser, User.T.Name, User.T.Lname);
        }

        public Supervisor_califica_worker GetCalification(string supervisorId, string workerId, int ppsId)
        {
            CalificationDAO dao = new CalificationDAO();

            // The rating is keyed by supervisor, worker and order together; the returned value
            // comes straight from the DAO lookup.
            return dao.Get(new Supervisor_califica_worker()
            {
                Supervisor_user_iduser = supervisorId,
                Order_idorder = ppsId,
                Worker_user_iduser = workerId
            });
        }

        public void QualifyColaborator(string supervisorId, string workerId, int ppsId, int calification, string description)
        {
            // The validator limits the comment to 255 characters under the field label
            // Comentarios.
            ValidatorsQueue val = new ValidatorsQueue(new ValidatorMaxLength("Comentarios", 255, description));

            CalificationDAO dao = new CalificationDAO();

            Supervisor_califica_worker c = new Supervisor_califica_worker()
            {
                Calification = (short)calification,
                Note = description,
                Order_idorder = ppsId,
                Supervisor_user_iduser = supervisorId,
                Worker_user_iduser = workerId
            };

            // Validation runs before Save, so an over-long note is checked before anything is
            // written.
            val.Validate();
            dao.Save(c);
        }

        public Reprocess GetReprocessFromPPS(int orderId)
        {
            ReprocessDAO dao = new ReprocessDAO();


            string reprocLast = dao.Queries.GetLastReprocess();
            string fromOrder = dao.Queries.FromOrder(orderId);

            // Both conditions come from the DAO's query helpers and are joined with AND: rows of
            // this order, limited by the last-reprocess condition.
            return dao.Get(string.Join(" AND ", new string[] { fromOrder, reprocLast }));
        }

        public bool HasReprocess(int orderId)
        {
            ReprocessDAO dao = new ReprocessDAO();

            string query = dao.Queries.FromOrder(orderId);
            // Loads only the id column, because only the existence of a row matters.
            Reprocess r = dao.Get(query, Reprocess.T.Idreprocess);

            return r != null;
        }

        public void ReprocessPPS(int orderId, List<Orderitem> reprocessItems, string description)
        {
            ReprocessDAO reprocessdao = new ReprocessDAO();
            OrderItemDAO itemsdao = new OrderItemDAO();
            ReprocessHasOrderItemDAO reprocessitemdao = new ReprocessHasOrderItemDAO();

            List<string> users = new List<string>();

            Reprocess reprocess = new Reprocess()
            {
                Description = description,
                Order_idorder = orderId,
                Reprocessdate = DateTime.Now,
                Respuesta = string.Empty,
                Statuss = (short)ReprocessState.Created
            };

            // The reprocess row is inserted first so its generated id can be used in the link rows
            // and the notifications.
            reprocess = reprocessdao.Insert(reprocess);

            List<string> ids = new List<string>(reprocessItems.Count);
            foreach (Orderitem oi in reprocessItems)
            {
                // The id and worker are recorded before the link insert, so an item whose link row
                // fails is still reset and its worker still notified.
                try
                {
                    ids.Add(oi.Idorderitem.ToString());

                    // Keeps each worker once, so a worker with several reprocessed items gets one
                    // notification.
                    if (!users.Contains(oi.Worker))
                    {
                        users.Add(oi.Worker);
                    }

                    reprocessitemdao.Insert(new Reprocess_has_orderitem()
                    {
                        Orderitem_idorderitem = oi.Idorderitem,
                        Reprocess_idreprocess = reprocess.Idreprocess
                    });
                }
                catch { }
            }

            // update with an IN predicament because it's more optimized
            if (ids.Count > 0)
            {
                // Resets every listed item to Unstarted in one statement. Example: items 5 and 9
                // give "WHERE <id column> IN (5,9)". The guard above skips it when the list is
                // empty, which would otherwise leave an empty IN list.
                StringBuilder sb = new StringBuilder();
                
                sb.AppendFormat("UPDATE {0} ", Orderitem.T._Name);
                sb.AppendFormat("SET {0}={1} ", Orderitem.T.Statuss, (short)OrderItemStatus.Unstarted);
                sb.AppendFormat("WHERE {0} IN ({1})", Orderitem.T.Idorderitem,
                    string.Join(",", ids.ToArray()));

                reprocessdao.ExecuteQuery(sb.ToString());
            }

            // notify to users...
            try
            {
                NotificationDAO ndao = new NotificationDAO();

                foreach (string u in users)
                {
                    // Each notification carries the reprocess id in Other, not the order id used
                    // elsewhere.
                    ndao.Insert(new Notification()
                    {
                        Message = "Se ha pedido reproceso en tareas del PPS " + orderId,
                        Notifdate = DateTime.Now,
                        Other = reprocess.Idreprocess.ToString(),
                        Type = (short)NotificationType.Reprocess,
                        User_iduser = u,
                        Viewed = 0
                    });
                }
            }
            catch { }
        }

        public List<JobAndOrderItem> ListPPSJobAndItemsReprocess(ISessionManager session, IUserService user, int orderId)
        {
            JobDAO jdao = new JobDAO();
            OrderItemDAO idao = new OrderItemDAO();

            List<Orderitem> items = idao.List(Orderitem.T.Order_idorder + "=" + orderId);
            List<JobAndOrderItem> jobAndItems = new List<JobAndOrderItem>();

            // Per-call map from job id to job, so each distinct job is fetched once. Example:
            // three items of job 7 make one query.
            Dictionary<int, Job> jobCache = new Dictionary<int, Job>();

            Job j = null;
            foreach (Orderitem ooi in items)
            {
                if (!jobCache.TryGetValue(ooi.Job_idjob, out j))
                {
                    j = jdao.Get(new Job()
                    {
                        Idjob = ooi.Job_idjob
                    });

                    jobCache[ooi.Job_idjob] = j;
                }

                // This variant passes the session and user service into each pair; otherwise it
                // matches ListPPSJobAndItems.
                jobAndItems.Add(new JobAndOrderItem(session, user, j, ooi));
            }

            return jobAndItems;
        }



        public List<JobAndOrderItem> ListPPSJobAndItems(int orderId)
        {
            JobDAO jdao = new JobDAO();
            OrderItemDAO idao = new OrderItemDAO();

            List<Orderitem> items = idao.List(Orderitem.T.Order_idorder + "=" + orderId);
            List<JobAndOrderItem> jobAndItems = new List<JobAndOrderItem>();

            Dictionary<int, Job> jobCache = new Dictionary<int, Job>();

            Job j = null;
            foreach (Orderitem ooi in items)
            {
                if (!jobCache.TryGetValue(ooi.Job_idjob, out j))
                {
                    j = jdao.Get(new Job()
                    {
                        Idjob = ooi.Job_idjob
                    });

                    jobCache[ooi.Job_idjob] = j;
                }

                // Builds the pair without session or user context, using the same per-call job
                // cache.
                jobAndItems.Add(new JobAndOrderItem(j, ooi));
            }

            return jobAndItems;
        }
    }
}
