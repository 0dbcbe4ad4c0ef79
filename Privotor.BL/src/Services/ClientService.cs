/*
 * Serves client and accountant screens: it resolves the Contador, user, mail or id linked to a
 * contributor, lists contributors and orders, saves and archives orders with their items, builds a
 * client's credit statement and records payment alerts. Most lookups go through
 * Modules.CacheModule (Short, Medium or Long), with the delegate holding the DAO query and the key
 * built from the method name and its arguments. Contributor lookups share one subquery that reads
 * the Client row's Contador column and matches it against a user id. Init stores the notification
 * service that ArchiveOrder uses to tell the client, so call it before ArchiveOrder.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Privotor.Data.DAO;
using Privotor.Entities;
using Privotor.Services;
using EasyPhantom.DAO;
using PhantomDb.Entidades;
using EasyPhantom.Routines;
using Privotor.Services.Results;
using Privotor.Data;
using Common;
using Privotor.Entities.Classes;
using Common.Validators;
using Privotor.Entities.Enums;

namespace Privotor.BL.Services
{
    /// <summary>
    /// Each method builds its own DAO instances, so the only state kept between calls is the two
    /// services given to Init.
    /// </summary>
    public class ClientService : IClientService
    {
        /// <summary>
        /// Set by Init; none of the methods below read it, and SendPayAlert takes its own mail
        /// service as a parameter.
        /// </summary>
        private IMailService mailSv;
        private INotificationService notifSv;

        public void Init(IMailService mailSv, INotificationService notifSv)
        {
            this.mailSv = mailSv;
            this.notifSv = notifSv;
        }

        /// <summary>
        /// Doubles single quotes so a value can be placed inside a quoted SQL literal, for example
        /// O'Neil becomes O''Neil; null passes through as null.
        /// </summary>
        private static string Escape(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }

        public Contador GetAccountantFromContrib(int contribId)
        {
            // Cached under a key such as "GetAccountantFromContrib(7)"; the subquery takes the
            // Contador value of client 7 and finds the Contador whose User_iduser equals it, then
            // AssignExtraData completes that row.
            return Modules.CacheModule.Long.Get<Contador>("GetAccountantFromContrib(" + contribId + ")", delegate
            {
                ContadorDAO dao = new ContadorDAO();
                return dao.AssignExtraData(dao.Get(Contador.T.User_iduser + " IN (SELECT " + Client.T.Contador + " FROM " + Client.T._Name + " WHERE " + Client.T.Idclient + "=" + contribId + ")"));
            });
        }

        public User GetUserFromContrib(int contribId)
        {
            // Same subquery as GetAccountantFromContrib, matched against User ids instead, kept in
            // the Medium cache.
            return Modules.CacheModule.Medium.Get<User>("GetUserFromContrib(" + contribId + ")", delegate
            {
                UserDAO uDAO = new UserDAO();
                return uDAO.Get(User.T.Iduser + " IN (SELECT " + Client.T.Contador + " FROM " + Client.T._Name + " WHERE " + Client.T.Idclient + "=" + contribId + ")");
            });
        }

        public string GetAccountantMail(int contribId)
        {
            return Modules.CacheModule.Long.Get("GetAccountantMail(" + contribId + ")", delegate
            {
                UserDAO dao = new UserDAO();
                // Only the Mail column is requested, so the returned User carries little more than
                // the address.
                User userc = dao.Get(User.T.Iduser + " IN (SELECT " + Client.T.Contador + " FROM " + Client.T._Name + " WHERE " + Client.T.Idclient + "=" + contribId + ")",
                    User.T.Mail);
                return userc.Mail;
            });
        }

        public List<Client> ListAccountantContribs(string contadorId)
        {
            ClientDAO dao = new ClientDAO();
            // Sorted by client name; contadorId goes through Escape because it is placed between
            // quotes.
            return dao.List(Client.T.Contador + "='" + Escape(contadorId) + "' ORDER BY " + Client.T.Name);
        }

        public List<Contador> ListPPSAccountants(ISessionManager session)
        {
            ContadorDAO dao = new ContadorDAO();
            // A client sees only the Contador row tied to their own user id; any other session
            // gets every row allowed by QueryHelper.UserChildNotDeleted.
            if (session.IsClient)
                return dao.List(Contador.T.User_iduser + "='" + Escape(session.Logged.Iduser) + "'");
            else
                return dao.List(QueryHelper.UserChildNotDeleted);
        }

        public void SaveOrder(User logged, Order currentOrder, Dictionary<string, Orderitem> items)
        {
            // With no initial order, the overload below saves currentOrder with the
            // single-argument Update.
            SaveOrder(logged, null, currentOrder, items);
        }

        public void SaveOrder(User logged, Order initialOrder, Order currentOrder, Dictionary<string, Orderitem> items)
        {
            OrderDAO dao = new OrderDAO();
            // A collaborator never deletes missing items and saves only items whose Worker is
            // their own id.
            bool logColaborator = logged.Type == (short)UserType.Colaborator; // OJO con esta bandera que puede estar asociada a datos quemados en el fron

            try
            {
                if (initialOrder == null)
                {
                    dao.Update(currentOrder); // Para guardar la orden hacemos update, sino no se pueden agregar items artificiales.
                }
                else
                {
                    // The two-argument Update receives the order as it was first loaded along with
                    // the edited one.
                    dao.Update(currentOrder, initialOrder);
                }


                OrderItemDAO dao2 = new OrderItemDAO();
                // Read after the order update, so this is the set of items currently stored for
                // the order, compared against items below.
                List<Orderitem> initialItems = ListPPSItems(currentOrder); // Items originales de la orden.

                if (!logColaborator)
                {
                    // Buscamos en los items originales y borramos los que ya no están en la lista final
                    bool ex; // Bandera para saber si un item original esta en la lista final
                    // An original item is kept only when some entry in items has the same job id
                    // and the same item id; for example, with stored items 5 and 6 and a
                    // dictionary holding only item 5, item 6 is deleted.
                    foreach (Orderitem oldItem in initialItems)
                    {
                        ex = false;
                        foreach (Orderitem newItem in items.Values)
                        {
                            if (newItem.Job_idjob == oldItem.Job_idjob && newItem.Idorderitem == oldItem.Idorderitem)
                            {
                                ex = true;
                                break;
                            }
                        }

                        if (!ex)
                        {
                            dao2.Delete(oldItem);
                        }
                    }
                }

                // Guardamos los items de la orden
                foreach (Orderitem item in items.Values)
                {
                    // A collaborator saves only items whose Worker equals their own user id;
                    // everyone else saves every item in the dictionary.
                    if (logColaborator == false || (!string.IsNullOrEmpty(item.Worker) && item.Worker.Equals(logged.Iduser)))
                    {
                        // An item id of zero or below marks an item not yet stored, so it is
                        // linked to this order, totalled and inserted.
                        if (item.Idorderitem <= 0)
                        {
                            // New items start as Unstarted unless a collaborator adds them; a
                            // collaborator's new items keep the status they came with.
                            if (logged.Type != (short)UserType.Colaborator)
                                item.Statuss = (short)OrderItemStatus.Unstarted;
                            item.Order_idorder = currentOrder.Idorder;
                            item.UpdateTotal();
                            dao2.Insert(item);
                        }
                        else if (item.Tag == null || !((bool)item.Tag))
                        {
                            // Stored items that are not flagged for removal have only quantity,
                            // subtotal and modification date written, so price columns stay as
                            // stored.
                            item.UpdateTotal();
                            dao2.Update(item, new string[] { Orderitem.T.Quantity, Orderitem.T.Subtotal, Orderitem.T.Mod_date });
                        }
                        else
                        {
                            // A Tag holding true marks a stored item for deletion even though it
                            // is still in the dictionary.
                            dao2.Delete(item);
                        }
                    }
                }

                // Reparamos los status de la orden
                if (currentOrder.Statuss != (short)OrderStatus.Archived) // Si fué archivada, no debemos cambiar el status
                {
                    try
                    {
                        // The repairOrderItems procedure runs only for orders not archived; if it
                        // fails the save still counts as done because the exception is swallowed.
                        Procedure proc = new Procedure("repairOrderItems");
                        proc.AddInParam("orderId", currentOrder.Idorder);
                        dao.ExecuteProcedure(proc);
                    }
                    catch (Exception)
                    {
                        // No hay problema si la rutina de reparar orden no se ejecuta en el servidor
                    }
                }
            }
            catch (Exception ex)
            {
                // Any failure from the updates, inserts or deletes above reaches the caller; items
                // already written stay written.
                throw ex;
            }
        }

        public List<Orderitem> ListPPSItems(Order order)
        {
            OrderItemDAO dao = new OrderItemDAO();
            // Returns every stored item whose order id matches, with no caching.
            return dao.List(Orderitem.T.Order_idorder + "=" + order.Idorder);
        }

        public Rejectedorder GetRejectDetails(Order pps)
        {
            RejectedOrderDAO dao = new RejectedOrderDAO();
            // Looks the rejection up by the order id alone.
            return dao.Get(new Rejectedorder() { Order_idorder = pps.Idorder });
        }

        public bool IsContrib(int clientId, string contadorId)
        {
            // The cached value is held as object and cast back, so the cache stores the boolean
            // result of the Exists query.
            return (bool)Modules.CacheModule.Long.Get<object>("IsContrib." + clientId + ", " + contadorId, delegate
            {
                ClientDAO dao = new ClientDAO();
                return dao.Exists(Client.T.Idclient + "=" + clientId + " AND " + Client.T.Contador + "='" + Escape(contadorId) + "'");
            });
        }

        public string GetJobCode(int jobId)
        {
            return Modules.CacheModule.Short.Get<string>("GetJobCode." + jobId, delegate
            {
                JobDAO jDao = new JobDAO();
                // Only the Codigo column is read; the code is cached briefly per job id.
                Job job = jDao.Get(new Job() { Idjob = jobId }, new GetValue(Job.T.Codigo));
                return job.Codigo;
            });

        }

        public Orderitem UpdatePrice(Orderitem ppsItem)
        {
            JobDAO jbDAO = new JobDAO();
            // Reads the job's current Amount and Fixamount to compare them with the prices copied
            // into the item.
            Job j = jbDAO.Get(new Job() { Idjob = ppsItem.Job_idjob }, new GetValue(Job.T.Amount), new GetValue(Job.T.Fixamount));
            // When both prices already match, nothing is written and the item comes back
            // unchanged.
            if (ppsItem.Amount != j.Amount || ppsItem.Fixamount != j.Fixamount)
            {
                // Al actualizar el precio debemos actualizar también el subtotal
                ppsItem.Amount = j.Amount;
                ppsItem.Fixamount = j.Fixamount;
                ppsItem.UpdateTotal();
                OrderItemDAO dao = new OrderItemDAO();
                // no se puede hacer un simple update system ya que se sobreescribe el precio en el item
                dao.Update(ppsItem, new string[] { Orderitem.T.Amount, Orderitem.T.Fixamount, Orderitem.T.Subtotal, Orderitem.T.Mod_date });
                
            }

            return ppsItem;
        }

        public float GetCurrentMoney(string userId)
        {
            ContadorDAO dao = new ContadorDAO();
            // Reads just the Money column of the Contador row for this user id.
            return dao.Get(new Contador() { User_iduser = userId }, new GetValue(Contador.T.Money)).Money;
        }



        public List<Client> ListContribs()
        {
            ClientDAO dao = new ClientDAO();
            // Unlike ListReportContribs, this always queries the database and skips the cache.
            return dao.List();
        }

        public List<Client> ListReportContribs()
        {
            return Modules.CacheModule.Short.Get<List<Client>>("ListReportContribs", delegate
            {
                ClientDAO dao = new ClientDAO();
                return dao.List();
            });
        }

        public Contador GetFromUser(User user)
        {
            return Modules.CacheModule.Long.Get<Contador>("GetFromUser." + user.Iduser, delegate
            {
                ContadorDAO dao = new ContadorDAO();
                // Cached per user id, so changes to the Contador row may not show until the Long
                // cache entry is replaced.
                return dao.Get(new Contador() { User_iduser = user.Iduser });
            });
        }

        public string GetAccountantIdFromContrib(int contribId)
        {
            return Modules.CacheModule.Long.Get("GetAccountantIdFromContrib(" + contribId + ")", delegate
            {
                UserDAO dao = new UserDAO();
                // Only the Iduser column is read, giving the same id that the subquery took from
                // the client's Contador column.
                User userc = dao.Get(User.T.Iduser + " IN (SELECT " + Client.T.Contador + " FROM " + Client.T._Name + " WHERE " + Client.T.Idclient + "=" + contribId + ")",
                    User.T.Iduser);
                return userc.Iduser;
            });
        }

        /// <summary>
        /// Conforma la orden, es decir, se suman los totales de los items y se guarda
        /// el total como valor conformado de la orden.
        /// </summary>
        /// <param name="order">PPS</param>
        public void ArchiveOrder(Order order)
        {
            OrderDAO dao = new OrderDAO();
            // The stored copy of the order is used both to check its status and as the initial
            // state for the update below.
            Order lastOrder = dao.Get(new Order() { Idorder = order.Idorder });

            // An open order cannot be archived.
            if (lastOrder.Statuss == (short)OrderStatus.Openned)
            {
                throw new Common.Exceptions.Excepcion("Error, no se puede conformar un PPS abierta. El colaborador debe finalizar todas las tareas primero.", "Error");
            }

            float total = 0;
            OrderItemDAO itmDAO = new OrderItemDAO();
            // Every item must be finished and assigned to a worker; the first one that is not
            // throws, and nothing is saved.
            List<Orderitem> itms = itmDAO.List(Orderitem.T.Order_idorder + "=" + order.Idorder);
            foreach (Orderitem itm in itms)
            {
                if (itm.Statuss != (short)OrderItemStatus.Finished)
                {
                    throw new Common.Exceptions.Excepcion("El item " + itm.Idorderitem + " no está finalizado.");
                }
                else if (string.IsNullOrEmpty(itm.Worker))
                {
                    throw new Common.Exceptions.Excepcion("El item " + itm.Idorderitem + " no está asignado a ningún colaborador", "Operación cancelada");
                }
                else
                {
                    // The conformed value is the sum of item totals, for example items totalling
                    // 10.5 and 4.5 give 15.
                    total += itm.GetTotal();
                }
            }

            order.Clientaccepteddate = DateTime.Now;
            // SaveOrder checks the archived state before running the repair procedure.
            order.Statuss = (short)OrderStatus.Archived;
            order.Conformedvalue = total;
            dao.Update(order, lastOrder);
            try
            {
                NotificationDAO ntDao = new NotificationDAO();
                ClientDAO cDao = new ClientDAO();
                UserDAO uDao = new UserDAO();
                // Only the Contador column is requested; its user's full name goes into the
                // notification message.
                Client co = cDao.Get(new Client() { Idclient = order.Client_idclient }, Client.T.Contador);

                Notification not = new Notification()
                {
                    Notifdate = DateTime.Now,
                    Viewed = 0,
                    User_iduser = order.Supervisor,
                    Message = "El cliente " + uDao.GetUserFullname(co.Contador) + " ha archivado la PPS ID " + order.Idorder + "."
                };
                // Notification failures are ignored, so the order stays archived even when the
                // client is not notified.
                notifSv.NotifyToClient(co.Idclient, not);
            }
            catch { }
        }

        public string GetContribName(int contribId)
        {
            return Modules.CacheModule.Long.Get<string>("GetContribName." + contribId, delegate
            {
                ClientDAO cDao = new ClientDAO();
                Client c = new Client() { Idclient = contribId };
                c = cDao.Get(c, Client.T.Name);
                return c.Name;
            }); 
        }

        public string[] ListColaboratorsIdFromOrder(Order order)
        {
            // Cached briefly per order id, so workers assigned later may not appear until the
            // Short cache entry is replaced.
            return Modules.CacheModule.Short.Get<string[]>("ListColaboratorsIdFromOrder." + order.Idorder, delegate
            {
                OrderItemDAO dao = new OrderItemDAO();
                List<Orderitem> items = dao.List(Orderitem.T.Order_idorder + "=" + order.Idorder, Orderitem.T.Worker);
                List<string> workers = new List<string>(items.Count);
                foreach (Orderitem item in items)
                {
                    // Keeps each worker once in order of first appearance: workers u1, u2, u1 give
                    // u1, u2.
                    if (!workers.Contains(item.Worker))
                    {
                        workers.Add(item.Worker);
                    }
                }
                return workers.ToArray();
            });
        }

        public List<ClientCCItem> GenerateClientCC(string userId, IUserService userSv)
        {
            // Charges become rows in the Debe column and discharges rows in the Haber column; the
            // whole list is cached per user id.
            return Modules.CacheModule.Long.Get<List<ClientCCItem>>("GenerateClientCC." + userId, delegate
            {
                // Creditcharge são debito, Creditdischarge são creditos

                // Cada caja es un item
                // Los items son:
                // - Cargas de crédito
                // - Descargas de crédito
                // Utilizar un resultado customizado

                CreditChargeDAO chDAO = new CreditChargeDAO();
                CreditDischargeDAO dsDAO = new CreditDischargeDAO();

                // Both lists are filtered by the same client user id, escaped for the quoted
                // literal.
                List<Creditcharge> charges = chDAO.List(Creditcharge.T.Client_iduser + "='" + Escape(userId) + "'");
                List<Creditdischarge> discharges = dsDAO.List(Creditdischarge.T.Client_iduser + "='" + Escape(userId) + "'");

                // Mapeamos las entidades en estos items
                List<ClientCCItem> items = new List<ClientCCItem>(charges.Count + discharges.Count);

                // Recorremos los cargos
                foreach (Creditcharge c in charges)
                {
                    // Charge rows carry the raw client user id and "N/A" as contributor, while
                    // discharge rows below carry the user's full name.
                    items.Add(new ClientCCItem()
                    {
                        Cliente = c.Client_iduser,
                        Contribuyente = "N/A",
                        Debe = c.Amount,
                        Descripcion = "Carga de crédito",
                        Fecha = c.Chargedate,
                        Haber = 0
                    });
                }

                // Recorremos los descargos
                foreach (Creditdischarge d in discharges)
                {
                    // The discharge's own description is kept as the row text; contribName is
                    // filled only for order discharges.
                    string desc = d.Description, contribName = string.Empty;
                    switch (d.Type)
                    {
                        case DischargeType.Order:
                            // For an order discharge the Tag holds the order id. int.Parse throws
                            // on a non-numeric tag, and that aborts the whole statement. Other
                            // discharge types leave the contributor name empty.
                            OrderDAO oDAO = new OrderDAO();
                            Order pps = oDAO.Get(new Order() { Idorder = int.Parse(d.Tag) }, Order.T.Client_idclient);

                            contribName = GetContribName(pps.Client_idclient);
                            break;
                        // RefoundMoney discharges add nothing beyond the description and amount.
                        case DischargeType.RefoundMoney:

                            break;
                    }
                    // Each discharge row looks up the user's full name through userSv, once per
                    // row.
                    items.Add(new ClientCCItem()
                    {
                        Cliente = userSv.GetUserFullname(d.Client_iduser),
                        Contribuyente = contribName,
                        Debe = 0,
                        Descripcion = desc,
                        Fecha = d.Mdate,
                        Haber = d.Amount
                    });
                }

                // Ordenamos por tiempo
                return items.OrderBy(m => m.Fecha).ToList();
            });
        }

        public void SendPayAlert(IUserService userSv, INotificationService service, IMailService mailSv, User user, DateTime payDate,
            float amount, string moneyId, string payMethod, string methodCode, string description)
        {
            string uName = userSv.GetUserFullname(user);

            // Both validators run before anything is read or written; methodCode and amount are
            // the only fields checked here.
            new IValidator[] {
                new ValidatorEmptyField(methodCode, "Banco o usuario de paypal"),
                new ValidatorAmount(amount, "Monto")
            }.Foreach(delegate(int ix, IValidator v) { v.Validate(); });

            // Primero creamos notificacion
            MoneyDAO mDao = new Privotor.Data.DAO.MoneyDAO();
            // The currency's date is stored on the request as Money_updated.
            DateTime moneyDt = mDao.GetMoneyDate(moneyId);

            Payrequest r = new Payrequest()
            {
                Amount = amount,
                Charge = 0,
                Code = "",
                Description = description,
                Methodcode = methodCode,
                Money_idmoney = moneyId,
                Money_updated = moneyDt,
                Paydate = payDate,
                Paymethod = payMethod,
                Requestdate = DateTime.Now,
                Resolved = false,
                Resolveddate = DateTime.MinValue,
                Resolvenote = "",
                User_client = user.Iduser,
                User_resolver = ""
            };

            PayrequestDAO dao = new PayrequestDAO();
            // The returned request carries the new Idpayrequest, which the notification keeps in
            // Other.
            r = dao.Insert(r);
            if (r == null)
            {
                throw new Exception("Ha ocurrido un error al intentar registrar la alerta. Por favor, intente nuevamente más tarde.");
            }
            else
            {
                string message = "El cliente " + uName + " ha enviado una alerta de pago por " + amount + " " + moneyId + " el día " + payDate.ToShortDateString() + ".";
                Notification n = new Notification()
                {
                    Message = message,
                    Notifdate = DateTime.Now,
                    Other = r.Idpayrequest.ToString(),
                    Type = (short)NotificationType.PayAlert,
                    Viewed = 0
                };
                // Admins get both an in-app notification and a mail with the same message text.
                service.NotifyToAdmins(n);

                MailNotification mn = new MailNotification("Nueva alerta de pago", message);
                service.MailToAdmins(mn, mailSv);
            }
        }

        public Payrequest GetAlert(int alertId)
        {
            PayrequestDAO payrDAO = new PayrequestDAO();
            // Looks the request up by its id alone, with no caching.
            return payrDAO.Get(new Payrequest() { Idpayrequest = alertId });
        }
    }
}
