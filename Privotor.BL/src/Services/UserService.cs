/*
 * Implements user-facing business operations on top of the DAO layer: order listing and search,
 * chat and forum messaging, presence checks, currency and cost lookups, password change, log
 * archiving and feedback. Most methods build SQL WHERE clauses as strings from entity column
 * names, pass user-supplied text through Escape, and hand the clause to a DAO created for that
 * call. Forum and chat reads have side effects or depend on polling state: fetching forum messages
 * marks received ones as viewed, and chat reads are fetched incrementally by message id. Some
 * lookups go through CacheModule, so repeated calls can return earlier values. ZipAndCleanLogs
 * fills the Upload folder that SendLogs later zips and uploads.
 */
using System;
using System.Text;
using System.Collections.Generic;
using System.Linq;
using System.Data;
using Privotor.Data.DAO;
using Privotor.Data;
using EasyPhantom.DAO;
using Privotor.Entities;
using Privotor.Services;
using Privotor.Entities.Enums;
using PhantomDb.Entidades;
using Privotor.Entities.Classes;
using Common.Validators;
using Common.Exceptions;
using System.Threading;
using PhantomDb.Helpers;
using Privotor.BL.Modules;
using System.IO;
using Common.Helpers;
using System.Net.Mail;

namespace Privotor.BL.Services
{
    public class UserService: IUserService
    {

        /// <summary>
        /// Notification sink injected by the constructor; SendFeedback uses it for both the in-app
        /// and the mail notice to admins.
        /// </summary>
        private INotificationService notifSv;
        
        public UserService(INotificationService notifSv)
        {
            this.notifSv = notifSv;
        }

        #region Propiedades de conexion
        #region PROP: ConnectionInterval
        /// <summary>
        /// Fixed value of 10; nothing in this class reads it.
        /// </summary>
        public int ConnectionInterval { get { return 10; } }
        #endregion
        #endregion

        /// <summary>
        /// Doubles backslashes and single quotes so the value can sit inside the single-quoted SQL
        /// literals built below, e.g. O'Neil becomes O''Neil. Null passes through as null.
        /// </summary>
        private static string Escape(string value)
        {
            if (value == null)
                return null;

            return value.Replace("\\", "\\\\").Replace("'", "''");
        }

        /// <summary>
        /// Retorna un listado con los PPS.
        /// </summary>
        /// <returns>PPS's</returns>
        public List<Job> ListPPSItems()
        {
            // Returns every job, with no filter applied.
            JobDAO dao = new JobDAO();
            return dao.List();
        }

        #region METODO: GetPPSsToSelect
        public List<Order> GetPPSsToSelect(User logged, params OrderStatus[] statusFilter)
        {
            OrderDAO orderDao = new OrderDAO();
            List<string> filtros = new List<string>();

            // Each requested status becomes one equality test, and the tests are OR-ed in one
            // parenthesised group, e.g. two statuses give "(status=1 OR status=2)".
            if (statusFilter != null && statusFilter.Length > 0)
            {
                List<string> ff = new List<string>();
                foreach (var f in statusFilter)
                    ff.Add(Order.T.Statuss + "=" + ((short)f));
                filtros.Add("(" + string.Join(" OR ", ff.ToArray()) + ")");
            }

            // Collaborators only see orders that have at least one order item whose worker is
            // themselves.
            if (logged.Type == (short)UserType.Colaborator)
            {
                filtros.Add(string.Format("(" + Order.T.Idorder + " IN (SELECT oi." + Orderitem.T.Order_idorder + " FROM " + Orderitem.T._Name + " AS oi WHERE oi." + Orderitem.T.Worker + "='{0}'))", Escape(logged.Iduser)));
            }

            // Keeps the clause before ORDER BY from being empty when there is no status filter and
            // the user is not a collaborator.
            if (filtros.Count == 0)
                filtros.Add("true");

            // Groups are AND-ed together and sorted newest order id first.
            return orderDao.List(string.Join(" AND ", filtros.ToArray()) + " ORDER BY " + Order.T.Idorder + " desc");
        }
        #endregion

        #region METODO: FilterOrders
        public List<Order> FilterOrders(List<Order> orders, string search)
        {
            // Shorthand that keeps unassigned and assigned orders alike, as well as accepted and
            // rejected ones.
            return FilterOrders(orders, search, false, true, true);
        }

        /// <summary>
        /// '+' separates alternatives and spaces separate words that must all appear, compared
        /// without regard to case. For example, "foo bar+baz" matches an element containing both
        /// foo and bar, or one containing baz. Empty words are skipped, so an empty query matches
        /// everything.
        /// </summary>
        public bool Filter(string query, string element)
        {
            query = query.ToLower();
            element = element.ToLower();

            bool resultado = false;
            foreach (var palabra in query.Split('+'))
            {
                bool coincide = true;
                foreach (var p in palabra.Split(' '))
                {
                    if (string.IsNullOrEmpty(p))
                        continue;

                    // No early exit; one missing word is enough to fail this alternative.
                    if (!element.Contains(p))
                    {
                        coincide = false;
                    }
                }
                resultado = resultado || coincide;
            }
            return resultado;
        }

        public List<Order> FilterOrders(List<Order> orders, string search, bool onlyUnassignedPPSs, bool showAcceptedOrders, bool showRejectedOrders)
        {
            List<Order> ordenes;

            #region busquedas
            // Two passes over the terms: the first collects orders whose id or yyyy-MM period
            // equals a term, and the second appends those that only contain it. Exact hits
            // therefore come first; searching "12" lists order 12 before order 112.
            if (string.IsNullOrEmpty(search) == false)
            {

                List<Order> temp = new List<Order>();

                foreach (var term in search.Split(' '))
                {
                    if(string.IsNullOrEmpty(term))
                        continue;

                    foreach (var o in orders)
                    {
                        // Prevents an order matched by several terms, or by both passes, from
                        // being added twice.
                        if (temp.Contains(o))
                            continue;

                        if (!(o.Idorder.ToString().Equals(term)) && !(o.Perioddate.ToString("yyyy-MM").Equals(term)))
                            continue;

                        temp.Add(o);
                    }
                }

                foreach (var term in search.Split(' '))
                {
                    if (string.IsNullOrEmpty(term))
                        continue;

                    foreach (var o in orders)
                    {
                        if (temp.Contains(o))
                            continue;

                        if (!(o.Idorder.ToString().Contains(term)) && !(o.Perioddate.ToString("yyyy-MM").Contains(term)))
                            continue;

                        temp.Add(o);
                    }
                }

                ordenes = temp;
            }
            else
            {
                // With no search text the whole list is kept, and a null list becomes an empty
                // result.
                ordenes = orders ?? new List<Order>();
            }
            #endregion

            // Optionally keeps only orders without a supervisor, then drops statuses at or above
            // Accepted or Rejected when those flags are false. The comparisons rely on the numeric
            // order of OrderStatus.
            return ordenes.Where(r => (onlyUnassignedPPSs == false || string.IsNullOrEmpty(r.Supervisor)) &&
                (showAcceptedOrders || r.Statuss < (short)OrderStatus.Accepted) &&
                (showRejectedOrders || r.Statuss < (short)OrderStatus.Rejected))
                     .ToList();
        }
        #endregion
        #region METODO: SendMessage
        public void SendMessage(User from, User to, string text)
        {
            // A new chat message starts in state None with the current time; the overload below
            // rejects empty text and inserts it.
            Message msg = new Message()
            {
                Send_date = DateTime.Now,
                State = (short)MessageState.None,
                Text = text,
                Sender = from.Iduser,
                Receiver = to.Iduser
            };
            SendMessage(msg);
        }
        #endregion

        public bool IsConnected(string userId)
        {
            UserDAO dao = new UserDAO();
            User u = dao.Get(new User() { Iduser = userId }, new GetValue(User.T.Connected), new GetValue(User.T.Connectionsignal));

            // Online means both the stored flag and a heartbeat newer than 60 seconds; a stale
            // heartbeat counts as offline even if the flag is still set.
            return u.Connected && (DateTime.Now - u.Connectionsignal).TotalSeconds < 60;
        }

        #region METODO: SendMessage
        public void SendMessage(Message msg)
        {
            // Rejects null or empty text before anything is written.
            if (string.IsNullOrEmpty(msg.Text))
                throw new Excepcion("El mensaje no puede estar vacío.");

            MessageDAO dao = new MessageDAO();
            dao.Insert(msg);
        }
        #endregion
        #region METODO: DeleteForumMessages
        public void DeleteForumMessages(User user)
        {
            MessageDAO dao = new MessageDAO();

            // Reuses the forum query, so this call also marks the user's unread received messages
            // as viewed before flagging them deleted.
            List<Message> messages = GetForumMessages(user);

            foreach (var m in messages)
            {
                // When the user is both sender and receiver, both delete flags are set. Only the
                // State column is written back.
                if (m.Sender.Equals(user.Iduser))
                    m.SetSenderDeleted();

                if (m.Receiver.Equals(user.Iduser))
                    m.SetReceiverDeleted();

                dao.Update(m, new EditValue(Message.T.State));
            }
        }
        #endregion
        #region METODO: GetForumMessages
        public List<Message> GetForumMessages(User user)
        {
            MessageDAO dao = new MessageDAO();
            // The SQL pre-filter uses State >= ForumMessage; the bit test below then requires the
            // ForumMessage flag itself, since State is treated as a set of flags.
            List<Message> messages = dao.List(
                "(" + Message.T.Sender + "='" + Escape(user.Iduser) + "' OR " + Message.T.Receiver + "='" + Escape(user.Iduser) + "')" +
                " AND " + Message.T.State + ">=" + ((short)MessageState.ForumMessage));

            //verificar si el usuario que recupera el mensaje esta en condiciones de verlo (no haberlo borrado)
            List<Message> filtrados = messages.Where(m =>
                    ((((m.State & (short)MessageState.ReceptorDelete) == 0) && m.Receiver.Equals(user.Iduser)) //no esta borrado del receptor y el receptor es el usuario logueado 
                    || (((m.State & (short)MessageState.SenderDelete) == 0) && m.Sender.Equals(user.Iduser))) //o no esta borrado del emisor y el emisor es el usuario logueado
                    && (0 != (m.State & (short)MessageState.ForumMessage))
                    ).ToList();

            //marcar todos como visto
            foreach (var m in filtrados)
            {
                // Only messages the user received and has not yet viewed are changed, and each one
                // costs a separate update of State.
                if (m.IsViewed)
                    continue;

                if (m.Receiver.Equals(user.Iduser))
                {
                    m.SetViewed();
                    dao.Update(m, new EditValue(Message.T.State));
                }
            }

            return filtrados;
        }
        #endregion

        public string GetUserFullname(User user)
        {
            // Shares its cache key with the string overload, so a cached entry from either
            // overload wins. The User's name fields are used only on a cache miss.
            return CacheModule.Long.Get<string>("user.fullname." + user.Iduser, () => string.Format("{0} {1}", user.Name, user.Lname));
        }
        public string GetUserFullname(string userId)
        {
            return CacheModule.Long.Get<string>("user.fullname." + userId, () =>
            {
                UserDAO dao = new UserDAO();
                return dao.GetUserFullname(userId);
            });
        }

        #region METODO: GetChatMessages
        /// <summary>
        /// Selects the conversation in both directions between the two users. Outside history mode
        /// it keeps only messages sent since midnight today or still in state None. With
        /// lastMessage set, only newer ids are returned, so callers can poll for what arrived after
        /// the last message they hold.
        /// </summary>
        private string QueryGetMessages(User from, User to, Message lastMessage, bool historial)
        {
            StringBuilder sb = new StringBuilder();
            sb.Append("(");
            sb.Append("(" + Message.T.Sender + "='" + Escape(from.Iduser) + "' AND " + Message.T.Receiver + "='" + Escape(to.Iduser) + "')");
            sb.Append(" OR ");
            sb.Append("(" + Message.T.Sender + "='" + Escape(to.Iduser) + "' AND " + Message.T.Receiver + "='" + Escape(from.Iduser) + "')");
            sb.Append(")");

            if (historial == false)
            {
                sb.Append(" AND ");
                sb.Append("(");

                sb.Append("(" + Message.T.Send_date + ">='" + DateTime.Today.ToString("yyyy-MM-dd") + "')");
                sb.Append(" OR ");
                sb.Append("(");
                sb.Append(Message.T.State + "=" + ((short)MessageState.None));
                sb.Append(")");

                sb.Append(")");
            }

            if (lastMessage != null)
                sb.Append(" AND " + Message.T.Idmessage + ">" + lastMessage.Idmessage);

            return sb.ToString();
        }
        /// <summary>
        /// Matches only messages that `to` sent to `from` and that are still in state None, up to
        /// and including lastMessage's id. This limits the update to what the reader has actually
        /// received so far.
        /// </summary>
        private string ReadMessagesQuery(User from, User to, Message lastMessage)
        {
            StringBuilder sb = new StringBuilder();
            sb.Append("(" + Message.T.Sender + "='" + Escape(to.Iduser) + "' AND " + Message.T.Receiver + "='" + Escape(from.Iduser) + "')");
            sb.Append(" AND ");
            sb.Append("(");
            sb.Append(Message.T.State + "=" + ((short)MessageState.None));
            sb.Append(")");

            if (lastMessage != null)
                sb.Append(" AND " + Message.T.Idmessage + "<=" + lastMessage.Idmessage);

            return sb.ToString();
        }
        public List<Message> GetChatMessages(User from, User to, Message lastMessage)
        {
            MessageDAO dao = new MessageDAO();
            // Uses the today-or-unread window; passing null for lastMessage returns that whole
            // window.
            return dao.List(QueryGetMessages(from, to, lastMessage, false));
        }
        public List<Message> GetHistorialMessages(User from, User to)
        {
            MessageDAO dao = new MessageDAO();
            // History mode drops the date and state window and the id cursor, so the full
            // conversation is returned.
            return dao.List(QueryGetMessages(from, to, null, true));
        }
        #endregion

        #region METODO: ReadChatMessages
        public void ReadChatMessages(User from, User to, Message lastMessage)
        {
            MessageDAO dao = new MessageDAO();
            // The DAO receives only the WHERE clause; which rows it touches is decided by
            // ReadMessagesQuery.
            dao.ReadChatMessages(ReadMessagesQuery(from, to, lastMessage));
        }
        #endregion

        #region METODO: IsCuitValid
        public bool IsCuitValid(string cuit)
        {
            try
            {
                // Any exception from the validator, of any kind, is reported as false.
                new ValidatorCuit(cuit).Validate();
                return true;
            }
            catch
            {
                return false;
            }
        }
        #endregion

        #region METODO: UserCanViewContribuyente
        public bool UserCanViewContribuyente(User loggedUser)
        {
            // Every user type except Colaborator may view this.
            return !(loggedUser.Type == (short)UserType.Colaborator);
        }
        #endregion

        #region METODO: GetChatUsers
        public List<User> GetChatUsers(User loggedUser, bool all)
        {
            StringBuilder sb = new StringBuilder();
            // Starts from non-deleted users and excludes the caller.
            sb.Append(QueryHelper.UserNotDeleted);
            sb.AppendFormat(" AND {0}<>'{1}'", User.T.Iduser, Escape(loggedUser.Iduser));

            // Unless all is requested, keeps only users flagged connected with a heartbeat within
            // the last minute, formatted to match the stored datetime.
            if (all == false)
                sb.AppendFormat(" AND {0}=1 AND {1}>='{2:yyyy-MM-dd HH:mm:ss}'", User.T.Connected, User.T.Connectionsignal, DateTime.Now.AddMinutes(-1));

            // Admins see only admins, and collaborators see supervisors and admins. Supervisors
            // and clients get no role restriction, so they see every remaining user.
            switch ((UserType)loggedUser.Type)
            {
                case UserType.Admin:
                        sb.AppendFormat(" AND ( ({0}))", QueryHelper.UserAdmin);
                    break;
                case UserType.Colaborator:
                        sb.AppendFormat(" AND ( ({0}) OR ({1}) )", QueryHelper.UserSupervisor, QueryHelper.UserAdmin);
                    break;
                case UserType.Supervisor:
                    break;
                case UserType.Client:
                    break;
            }

            UserDAO dao = new UserDAO();
            // Loads only the id, name and connection columns; other User fields stay unset on the
            // returned objects.
            return dao.List(sb.ToString(), User.T.Iduser, User.T.Name, User.T.Lname, User.T.Connected, User.T.Connectionsignal);
        }
        #endregion

        public float GetModExt(IOptionsService opt)
        {
            // External module value, read from the options key pps.modvalue.ext.
            return opt.Get<float>("pps.modvalue.ext");
        }

        public float GetModInt(IOptionsService opt)
        {
            return opt.Get<float>("pps.modvalue");
        }

        #region METODO: GetPPSIntCost, GetPPSExtCost
        /// <summary>
        /// Calls the database function getOrderCost with the order id and reads the single returned
        /// value as a float. The next two methods differ only in the function name.
        /// </summary>
        public float GetPPSIntCost(int ppsId)
        {
            UserDAO dao = new UserDAO();

            DataSet ds = dao.ExecuteFunction("getOrderCost", ppsId);
            
            return DataSetHelper.GetValueAsFloat(ds);
        }
        public float GetPPSExtCost(int ppsId)
        {
            UserDAO dao = new UserDAO();

            DataSet ds = dao.ExecuteFunction("getOrderCostExt", ppsId);

            return DataSetHelper.GetValueAsFloat(ds);
        }
        public float GetPPSModCost(int ppsId)
        {
            UserDAO dao = new UserDAO();

            DataSet ds = dao.ExecuteFunction("getOrderCostMod", ppsId);

            return DataSetHelper.GetValueAsFloat(ds);
        }
        public Order GetPPS(int id)
        {
            // Cached in the medium cache per id, so later changes to the order may not show until
            // the entry is replaced.
            return CacheModule.Medium.Get<Order>("GetPPS." + id, () =>
            {
                OrderDAO dao = new OrderDAO();
                return dao.Get(new Order() { Idorder = id });
            });
        }
        public User GetUser(string userId)
        {
            return CacheModule.Medium.Get<User>("GetUser." + userId, () =>
            {
                UserDAO dao = new UserDAO();
                return dao.Get(new User() { Iduser = userId });
            });
        }
        #endregion

        public List<Money> ListLastestMoneys()
        {
            MoneyDAO dao = new MoneyDAO();
            // Keeps only money rows whose (id, updated) pair appears in viewcurrentmoney for the
            // same id, which yields one current row per currency.
            return dao.List(string.Format("({0}, {1}) in (select m_idmoney, m_updated from viewcurrentmoney where m_idmoney={0})", Money.T.Idmoney, Money.T.Updated));
        }

        #region METODO: CalculateModules
        public int CalculateModules(IOptionsService opt, Money money, float amount)
        {
            float cambioPPS = GetModExt(opt);
            float cambioMoney = money.Modules;

            // Converts the amount into external modules and always rounds up. For example, amount
            // 100 with money.Modules 2.5 and an external value of 30 gives 250 / 30 ≈ 8.33, which
            // becomes 9.
            return (int)Math.Ceiling(amount * cambioMoney / cambioPPS);
        }
        #endregion

        #region METODO: ToPesos
        public float ToPesos(Money money, float amount)
        {
            // Multiplies the amount by the currency's Modules rate.
            return money.Modules * amount;
        }
        #endregion

        public Money GetMoney(string moneyId)
        {
            MoneyDAO dao = new MoneyDAO();

            // Same current-row restriction as ListLastestMoneys, narrowed to one currency id.
            return dao.Get(Money.T.Idmoney + "='" + Escape(moneyId) + "' AND (" + Money.T.Idmoney + ", " + Money.T.Updated + ") in (select m_idmoney, m_updated from viewcurrentmoney where m_idmoney=" + Money.T.Idmoney + ")");
        }

        #region METODO: ChangePassword
        public void ChangePassword(string userId, string current, string newPass, string confirmPass)
        {
            UserDAO dao = new UserDAO();

            // A mismatch is reported right away, outside the try block, so it is not delayed.
            if (newPass.Equals(confirmPass) == false)
                throw new Excepcion("Las contraseñas no coinciden.");

            // Any Excepcion from the login check or the update is replaced by a generic
            // "Contraseña incorrecta" after a 3-second pause. Other exception types propagate
            // unchanged.
            try
            {
                //prueba la contraseña actual
                if (dao.Login(userId, current) == null)
                    throw new Excepcion("Contraseña incorrecta");

                //si no arrojo error cambiar el password
                dao.ExecuteQuery(string.Format("UPDATE `{0}` SET `{1}`=PASSWORD('{2}') WHERE {3}='{4}'", User.T._Name, User.T.Password, Escape(newPass), User.T.Iduser, Escape(userId)));
            }
            catch (Excepcion)
            {
                Thread.Sleep(3000);
                throw new Excepcion("Contraseña incorrecta");
            }
        }
        #endregion

        #region METODO: IsUserActive
        public bool IsUserActive(string userId)
        {
            UserDAO dao = new UserDAO();

            // The query yields a single boolean cell: true when a non-deleted user with this id
            // exists.
            string query = "SELECT COUNT(*)>0" +
                " FROM " + User.T._Name + 
                " WHERE " + User.T.Iduser + "='" + Escape(userId) + "'" +
                " AND " + QueryHelper.UserNotDeleted;

            DataSet ds = dao.ExecuteQuery(query);

            return DataSetHelper.GetValueAsBoolean(ds);

        }
        #endregion

        #region METODO: SendLogs
        public void SendLogs(ISessionManager session, ICloudService cloud)
        {
            try
            {
                // Ensures a Logs folder exists under the cloud root before anything is zipped.
                string remoteFolder = URLHelper.Combine(cloud.RootFolder, "Logs");
                
                if(cloud.ExistsFolder(remoteFolder) == false)
                    cloud.CreateFolder(remoteFolder);

                // Relative path, resolved against the process's current directory; this is the
                // folder ZipAndCleanLogs writes into. An empty or missing folder ends the call
                // quietly.
                string folderPath = "Upload";
                DirectoryInfo logsDir = new DirectoryInfo(folderPath);
                if (logsDir.Exists == false || logsDir.GetFiles().Length == 0)
                    return;

                #region Crear el Zip y borrar los backup locales
                // Named after the session user with the date and time, and written into the same
                // Upload folder whose files it bundles.
                string zipPath = Path.Combine(logsDir.FullName, string.Format("{0}-{1:yyyy_MM_dd}-{1:HH_mm_ss}.zip", session.UserId, DateTime.Now));

                List<string> deleteLater = new List<string>();

                using (Ionic.Zip.ZipFile zip = new Ionic.Zip.ZipFile(zipPath))
                {
                    foreach (FileInfo f in logsDir.GetFiles())
                    {
                        zip.AddFile(f.FullName, "");
                        // Source files are only recorded here; they are deleted only after a
                        // successful upload.
                        deleteLater.Add(f.FullName);
                    }
                    zip.Save();
                    deleteLater.Add(zipPath);
                }
                #endregion

                #region Subir el zip y borrarlo local
                //si no pudo subir el archivo, lo borra y arroja la excepción
                try {
                    // On upload failure only the new zip is removed. The source files stay so a
                    // later call can retry, and the rethrow is swallowed by the outer catch.
                    cloud.UploadFile(remoteFolder, zipPath);
                }catch(Exception) {
                    File.Delete(zipPath);
                    throw;
                }
                
                //borrar el zip y todos los archivos que comprimio
                foreach (var archivo in deleteLater)
                    File.Delete(archivo);

                #endregion
            }
            catch (Exception)
            {
                //excepcion silenciosa
            }
        }
        #endregion

        #region METODO: Zip
        public void ZipAndCleanLogs()
        {
            try
            {
                string logsPath = Path.Combine(Environment.CurrentDirectory, "Logs");
                string uploadFolder = Path.Combine(Environment.CurrentDirectory, "Upload");
                string zipPath = Path.Combine(uploadFolder, string.Format("{0:dd_MM_yyyy}-{0:HH_mm_ss}.zip", DateTime.Now));

                DirectoryInfo logsDir = new DirectoryInfo(logsPath);

                #region Crear el Zip y borrar los backup locales
                // Does nothing until Logs holds at least 5 files. A missing Logs folder makes
                // GetFiles throw, and that exception reaches the caller.
                if (logsDir.GetFiles().Length < 5)
                    return;

                if (Directory.Exists(uploadFolder) == false)
                    Directory.CreateDirectory(uploadFolder);

                using (Ionic.Zip.ZipFile zip = new Ionic.Zip.ZipFile(zipPath))
                {
                    // Archives the whole Logs directory into a timestamped zip in Upload, where
                    // SendLogs picks it up.
                    zip.AddDirectory(logsPath);
                    zip.Save();
                }

                #endregion

                // Files are deleted only after the zip is saved. A file that cannot be deleted is
                // skipped so the rest are still removed.
                foreach (var f in logsDir.GetFiles())
                {
                    try
                    {
                        f.Delete();
                    }
                    catch { } //excepciones silenciosas aca para que lo siga haciendo
                }
            }
            catch (Exception)
            {
                throw;
            }
        }
        #endregion

        public void SendFeedback(ISessionManager session, string message, IMailService mailSv)
        {
            //instertar el feedback
            UserFeedbackDAO dao = new UserFeedbackDAO();
            // The insert must come first: both notifications carry the new feedback id in Other.
            var f = dao.Insert(new User_feedback()
            {
                 M_date = DateTime.Now,
                  Message = message,
                   User_iduser = session.UserId
            });

            //notificar
            notifSv.NotifyToAdmins(new Notification()
            {
                Message = "El usuario "+session.UserId+" ha enviado feedback.",
                 Notifdate = DateTime.Now,
                  Other = f.Idfeedback.ToString(),
                   Type = (short)NotificationType.Feedback
            });

            //notificar mail
            notifSv.MailToAdmins(new MailNotification("Nuevo feedback", "El usuario " + System.Net.WebUtility.HtmlEncode(session.UserId) + " ha enviado feedback.<br/><br/><p>" + System.Net.WebUtility.HtmlEncode(message) + "</p>")
            {
                Other = f.Idfeedback.ToString(),
                Type = (short)NotificationType.Feedback
            }, mailSv);
        }
    }
}
