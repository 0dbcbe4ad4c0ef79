/*
 * Administrative operations for orders (PPS), clients, collaborators, jobs, templates, credit
 * charges and payments. Most methods create their own DAO objects and build SQL condition strings
 * from the entity column constants. Multi-step creations write the main row first; if a dependent
 * insert fails or returns null, they delete that row and throw. Notifications, history entries and
 * some cloud folder steps sit in try/catch blocks, so their failure does not undo the main write.
 * FixFolders is a lazy iterator that reports progress as the caller walks clients and orders.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Privotor.Entities;
using Privotor.Data.DAO;
using Common.Exceptions;
using Common.Validators;
using Privotor.Entities.Enums;
using Privotor.Data;
using Privotor.Services.Results;
using Privotor.Services;
using Privotor.Services.Exceptions;
using Privotor.BL.Modules;
using Common.Helpers;
using Privotor.Entities.Classes;
using PhantomDb.Helpers;
using Privotor.Services.Const;
using System.Web.Script.Serialization;

namespace Privotor.BL.Services
{
    /// <summary>
    /// Holds only the two services set by Init; every other method builds its DAOs per call, so an
    /// instance keeps no database state between calls.
    /// </summary>
    public class AdminService : IAdminService
    {
        /// <summary>
        /// RegisterClient passes this to MailToAdmins; it stays null until Init assigns it.
        /// </summary>
        private IMailService mailSv;
        private INotificationService notifSv;

        public void Init(
            IMailService mailSv,
            INotificationService notifSv)
        {
            this.mailSv = mailSv;
            this.notifSv = notifSv;
        }

        /// <summary>
        /// Doubles backslashes first and single quotes second, so a value can sit inside a
        /// single-quoted SQL literal: O'Brien becomes O''Brien and a\b becomes a\\b. Null returns
        /// null, which string concatenation turns into an empty literal ''.
        /// </summary>
        private static string EscapeSql(string value)
        {
            return value == null ? null : value.Replace("\\", "\\\\").Replace("'", "''");
        }

        /// <summary>
        /// Inserts the order, then each item linked to the new order id. When the session is a
        /// client's, every non-deleted admin also gets a notification. Item failures undo the order
        /// row and rethrow; notification errors are only logged.
        /// </summary>
        public Order CreateOrder(ISessionManager session, Order currentOrder, Dictionary<string, Orderitem> items)
        {
            var ordDao = new OrderDAO();
            // The returned order carries the generated Idorder that links the items below.
            Order newOrder = ordDao.Insert(currentOrder);
            try
            {
                var orditemDao = new OrderItemDAO();
                foreach (Orderitem item in items.Values)
                {
                    // The dictionary keys are not used: each item takes the inserted order's id
                    // and estimated date, and UpdateTotal runs before Insert so the stored total
                    // matches current values.
                    item.Order_idorder = newOrder.Idorder;
                    item.Estimateddate = newOrder.Estimateddate;
                    item.UpdateTotal();
                    orditemDao.Insert(item);
                }
            }
            catch (Exception e)
            {
                //Si no puede registrar los items, borro la orden
                LLog.Instance.Error("Orden cancelada debido a error", e);
                // Removes the order row so the caller gets the exception instead of an order
                // without its item set.
                ordDao.Delete(newOrder);
                throw e;
            }
            try
            {
                // Orders created from a non-client session skip notifications and go straight to
                // the return.
                if (session.IsClient)
                {
                    var udao = new UserDAO();
                    // The two QueryHelper conditions are joined with AND into one WHERE clause.
                    var admins = udao.List(QueryHelper.UserAdmin + " AND " + QueryHelper.UserNotDeleted);
                    var ndao = new NotificationDAO();
                    var cdao = new ClientDAO();
                    // Loads only Name and Contador; Contador holds the owning user's id
                    // (CreateContrib sets it from client.Iduser), which the next line uses to
                    // fetch that user's names for the message.
                    var client = cdao.Get(new Client { Idclient = currentOrder.Client_idclient }, Client.T.Name, Client.T.Contador);
                    var clientUser = udao.GetOnlyNames(client.Contador);
                    var msj = String.Format("El cliente \"{0} {1}\" ha creado un PPS para \"{2}\"", clientUser.Name, clientUser.Lname, client.Name);
                    foreach (var admin in admins)
                    {
                        try
                        {
                            // Each admin's insert has its own try, so one failed insert is logged
                            // and the remaining admins are still notified. Other encodes the order
                            // as table name, colon, id.
                            ndao.Insert(new Notification()
                            {
                                Message = msj,
                                Notifdate = currentOrder.Creationdate,
                                Other = Order.T._Name + ":" + newOrder.Idorder,
                                Type = (short)NotificationType.OrderCreated,
                                User_iduser = admin.Iduser,
                                Viewed = 0
                            });
                        }
                        catch (Common.Exceptions.Excepcion ex)
                        {
                            LLog.Instance.Error(ex);
                        }
                    }
                }
            }
            catch (Common.Exceptions.Excepcion ex)
            {
                // Only Excepcion is caught at this level. Any other exception type from the
                // notification block reaches the caller even though the order and its items are
                // already stored.
                LLog.Instance.Error(ex);
            }

            return newOrder;
        }

        /// <summary>
        /// Records a credit charge and returns its generated id. Zero and negative amounts are
        /// rejected before any write. A null image is stored as an empty string, and Chargedate
        /// uses the server's local time. AcceptAndResolvePay uses this to load a client's payment.
        /// </summary>
        public int ChargeMoneyToClient(string idCharger, string idClient, float amount, string image)
        {
            if (amount <= 0.0f)
                throw new Excepcion("Debe especificar un monto superior a cero.", "Crédito a cargar");
            var dao = new CreditChargeDAO();
            var newCharge = new Creditcharge()
            {
                Amount = amount,
                Image = image ?? String.Empty,
                Client_iduser = idClient,
                Chargedate = DateTime.Now,
                User_charger = idCharger
            };
            return dao.Insert(newCharge).Idcreditcharge;
        }

        public List<Job> ListJobs()
        {
            var dao = new JobDAO();
            return dao.List();
        }

        // Valida los trabajos antes de guardarlos
        private void ValidateJobs(List<Job> jobs)
        {
            // The first job that is not quantifiable, has a zero fixed amount and a non-zero unit
            // amount stops the whole list. For example, Cuantificable=false, Fixamount=0 and
            // Amount=5 throws, while Fixamount=10 with the same values passes.
            foreach (var job in jobs)
            {
                if (!job.Cuantificable && job.Fixamount == 0 && job.Amount != 0)
                {
                    throw new Excepcion("El trabajo " + job.Codigo + " está marcado como NO cuantificable pero su costo unitario es mayor a cero, mientras que su costo fijo es CERO.");
                }
            }
        }

        /// <summary>
        /// Validation covers every job before the first Save. The saves themselves run one by one,
        /// so an exception mid-list leaves the earlier jobs written.
        /// </summary>
        public void SaveJobs(List<Job> jobs)
        {
            ValidateJobs(jobs);
            var dao = new JobDAO();
            foreach (Job job in jobs)
            {
                dao.Save(job);
            }
        }

        /// <summary>
        /// A job whose Idjob is a key of oldJobs is updated against that previous instance; any
        /// other job is inserted. Entries in oldJobs with no match in jobs are left untouched.
        /// </summary>
        public void SaveJobs(Dictionary<int, Job> oldJobs, List<Job> jobs)
        {
            ValidateJobs(jobs);
            var dao = new JobDAO();
            Job old;
            foreach (Job job in jobs)
            {
                if (oldJobs.TryGetValue(job.Idjob, out old))
                {
                    dao.Update(job, old);
                }
                else
                {
                    dao.Insert(job);
                }
            }
        }

        public void DeleteJobs(List<Job> jobs)
        {
            var dao = new JobDAO();
            foreach (Job job in jobs)
            {
                dao.Delete(job);
            }
        }

        /// <summary>
        /// Returns users whose Status equals Confirmed, the state CreateUser assigns. These are the
        /// candidates DeleteUser moves to Suspended or Deactivated.
        /// </summary>
        public List<User> ListUsersToDelete()
        {
            var dao = new UserDAO();
            return dao.List(User.T.Status + "=" + (short)UserState.Confirmed);
        }

        public List<User> FilterUsers(List<User> users, string search)
        {
            // A null or empty search returns the same list instance unfiltered; otherwise it
            // returns a new list of the users for which User.Search matches.
            return !String.IsNullOrEmpty(search) ? users.Where(u => u.Search(search)).ToList() : users;
        }

        /// <summary>
        /// Marks the user instead of removing the row. suspend selects Suspended, otherwise
        /// Deactivated, and only the Status and Motivoeliminado columns are written.
        /// </summary>
        public void DeleteUser(ISessionManager session, User user, bool suspend, string motivo)
        {
            var dao = new UserDAO();
            user.Status = (short)(suspend ? UserState.Suspended : UserState.Deactivated);
            user.Motivoeliminado = motivo;
            dao.Update(user, User.T.Status, User.T.Motivoeliminado);
            try
            {
                // The history entry stores the acting session user in Iduser and the affected user
                // id in Data. Any failure here is swallowed, so the status change stands.
                var hDao = new UserHistoryDAO();
                hDao.Insert(new User_history()
                {
                    Data = user.Iduser,
                    Iduser = session.UserId,
                    M_date = DateTime.Now,
                    M_type = (short)UserHistoryType.UserDelete,
                    Message = "Usuario eliminado"
                });
            }
            catch { }
        }

        /// <summary>
        /// Creates the user, then its Contador row. Folder is built as "username - lname, name", so
        /// jdoe with Doe and John gives "jdoe - Doe, John". A null Contador result deletes the user
        /// and throws.
        /// </summary>
        public void CreateClient(string username, string password, string name, string lname, string tel1, string tel2, string mail, string skype, string cuit, DateTime nacimiento, string cloudRoot, ICloudService cloud)
        {
            var newUser = CreateUser(UserType.Client, username, password, name, lname, tel1, tel2, mail, skype);
            var contDao = new ContadorDAO();
            var contador = contDao.Insert(new Contador()
            {
                User_iduser = username,
                Money = 0,
                Cuit = cuit,
                Folder = username + " - " + lname + ", " + name,
                Confirmed = true,
                Nacimiento = nacimiento
            });
            if (contador == null)
            {
                var uDAO = new UserDAO();
                uDAO.Delete(newUser);
                throw new Exception("Error con la base de datos. No se ha podido dar de alta el usuario.");
            }
            else
            {
                // This cloud call is not guarded, so a cloud failure propagates with both database
                // rows already stored.
                cloud.CreateFolder(URLHelper.Combine(cloudRoot, contador.Folder));
            }
        }

        /// <summary>
        /// Follows the same creation steps as CreateClient, then notifies admins in the app and by
        /// mail. Both notification steps swallow every exception, so the user is returned once the
        /// database rows exist.
        /// </summary>
        public User RegisterClient(string username, string password, string name, string lname, string tel1, string tel2, string mail, string skype, string cuit, DateTime nacimiento, string cloudRoot, ICloudService cloud, INotificationService notif)
        {
            var newUser = CreateUser(UserType.Client, username, password, name, lname, tel1, tel2, mail, skype);
            var contDao = new ContadorDAO();
            var contador = contDao.Insert(new Contador()
            {
                User_iduser = username,
                Money = 0,
                Cuit = cuit,
                Folder = username + " - " + lname + ", " + name,
                Confirmed = true,
                Nacimiento = nacimiento
            });
            if (contador == null)
            {
                var uDAO = new UserDAO();
                uDAO.Delete(newUser);
                throw new Exception("Error con la base de datos. No se ha podido dar de alta el usuario.");
            }
            else
            {
                // Only Common.Exceptions.Excepcion is ignored here; any other exception type from
                // the cloud call still propagates after the user and Contador rows are stored.
                try
                {
                    cloud.CreateFolder(URLHelper.Combine(cloudRoot, contador.Folder));
                }
                catch (Common.Exceptions.Excepcion) { }
            }
            //Código de notificar nuevo cliente
            try
            {
                var notifi = new Notification()
                {
                    Message = "El cliente " + username + ", " + lname + " " + name + " se ha registrado en contagestión.",
                    Notifdate = DateTime.Now,
                    Other = String.Empty,
                    Type = (short)NotificationType.NewUser
                };
                notif.NotifyToAdmins(notifi);
            }
            catch (Exception) { }
            try
            {
                // Other carries the new username, and the message text repeats the in-app
                // notification's.
                var notification = new MailNotification(
                    asubject: "Nuevo cliente",
                    amessage: "El cliente " + username + ", " + lname + " " + name + " se ha registrado en contagestión.")
                {
                    Other = username,
                    Type = (short)NotificationType.NewUser
                };
                // Uses the mail service stored by Init rather than a parameter of this method.
                notif.MailToAdmins(notification, this.mailSv);
            }
            catch (Exception) { }
            return newUser;
        }

        public void CreateSupervisor(string username, string password, string name, string lname, string tel1, string tel2, string mail, string skype)
        {
            // Supervisor rows link to the user by Iduser. A null insert result deletes the user
            // and throws UnknownAException.
            var newUser = CreateUser(UserType.Supervisor, username, password, name, lname, tel1, tel2, mail, skype);
            var superDao = new SupervisorDAO();
            var supervisor = superDao.Insert(new Supervisor
            {
                User_iduser = newUser.Iduser
            });
            if (supervisor == null)
            {
                var uDAO = new UserDAO();
                uDAO.Delete(newUser);
                throw new UnknownAException();
            }
        }

        protected void ValidateColaborator(string cbu, string account, string titular, string accountType)
        {
            // Checks only maximum lengths here: CBU 24, account number 20, owner 45 and account
            // type 45. They run in this order.
            var validators = new IValidator[]{
                new ValidatorMaxLength("Cbu", 24, cbu),
                new ValidatorMaxLength("Número de cuenta", 20, account),
                new ValidatorMaxLength("Titular de cuenta", 45, titular),
                new ValidatorMaxLength("Tipo de cuenta", 45, accountType),
            };
            foreach (var validator in validators)
                validator.Validate();
        }

        public void CreateColaborator(string username, string password, string name, string lname, string tel1, string tel2, string mail, string skype, string cuit, int bankId, string cbu, string accountType, string account, string description, string titular, string sucNumb, string sucLocation)
        {
            // Bank fields are validated before CreateUser, so a too-long CBU fails before any row
            // is written.
            ValidateColaborator(cbu, account, titular, accountType);
            var newUser = CreateUser(UserType.Colaborator, username, password, name, lname, tel1, tel2, mail, skype);
            var colabDao = new ColaboratorDAO();
            // Curriculum and Picture start as empty strings. A null result deletes the
            // just-created user and throws.
            var colaborador = colabDao.Insert(new Worker
            {
                User_iduser = newUser.Iduser,
                Accountnum = account,
                Accountowner = titular,
                Accounttype = accountType,
                Bank_idbank = bankId,
                Cbu = cbu,
                Cuit = cuit,
                Curriculum = "",
                Picture = "",
                Description = description,
                Sucursal = sucNumb,
                Localidad = sucLocation,
            });
            if (colaborador == null)
            {
                var uDAO = new UserDAO();
                uDAO.Delete(newUser);
                throw new UnknownAException();
            }
        }

        /// <summary>
        /// Shared by every create and register method. It validates, then inserts a user with the
        /// username as Iduser, Status Confirmed and Registerdate set to the current time. The
        /// password reaches the DAO unchanged, and a null insert result becomes UnknownAException.
        /// </summary>
        private User CreateUser(UserType type, string username, string password, string name, string lname, string tel1, string tel2, string mail, string skype)
        {
            this.ValidateUser(username, password, name, lname, tel1, tel2, mail, skype);
            var userDao = new UserDAO();
            var user = userDao.Insert(new User
            {
                Iduser = username,
                Password = password,
                Name = name,
                Lname = lname,
                Phone1 = tel1,
                Phone2 = tel2,
                Mail = mail,
                Skype = skype,
                Type = (short)type,
                Status = (short)UserState.Confirmed,
                Registerdate = DateTime.Now
            });
            if (user == null)
            {
                throw new UnknownAException();
            }
            return user;
        }

        private bool ExistsUser(string iduser)
        {
            var dao = new UserDAO();
            return dao.Exists(new User { Iduser = iduser });
        }

        private bool ExistsUserByMail(string mail)
        {
            var dao = new UserDAO();
            // Matches the mail exactly inside an escaped single-quoted literal; any returned row
            // counts as a duplicate.
            var user = dao.Get(User.T.Mail + "='" + EscapeSql(mail) + "'");
            return user != null;
        }

        private void ValidateUser(string username, string password, string name, string lname, string tel1, string tel2, string mail, string skype)
        {
            // Format validators run first and length limits second. tel1 and tel2 have no
            // validator, and skype only gets a length limit.
            var validators = new IValidator[]{
                new ValidatorUser(username),
                new ValidatorPassword(password),
                new ValidatorNombre(name),
                new ValidatorNombre(lname),
                new ValidatorEmail(mail),
                new ValidatorMaxLength("Usuario", 255, username),
                new ValidatorMaxLength("Nombre", 45, name),
                new ValidatorMaxLength("Apellido", 45, lname),
                new ValidatorMaxLength("Mail", 255, mail),
                new ValidatorMaxLength("Skype", 45, skype)
            };
            foreach (var validator in validators)
                validator.Validate();
            // The two database lookups run only after every validator above, so malformed input
            // never reaches a query. A duplicate username or a duplicate mail each throws an
            // Excepcion titled "Registrar usuario".
            if (ExistsUser(username))
                throw new Excepcion("El usuario '" + username + "' ya existe.", "Registrar usuario");
            if (ExistsUserByMail(mail))
                throw new Excepcion("Ya existe un usuario con el mail '" + mail + "' registrado.", "Registrar usuario");
        }

        public List<Bank> ListBanks()
        {
            // Enabled banks are read through CacheModule.Long under the key "banks.list"; the
            // lambda supplies the list from the database with Enabled=1.
            return CacheModule.Long.Get<List<Bank>>("banks.list", () =>
            {
                var dao = new BankDAO();
                return dao.List(Bank.T.Enabled + "=1");
            });
        }

        /// <summary>
        /// Health probe: it runs SELECT VERSION() and returns true when the result is not empty.
        /// Any exception, such as a connection failure, yields false instead of propagating.
        /// </summary>
        public bool CheckDatabase()
        {
            try
            {
                var dao = new UserDAO();
                return !DataSetHelper.IsEmpty(dao.ExecuteQuery("SELECT VERSION();"));
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Nothing runs until the caller enumerates, and each yielded result is a progress
        /// snapshot. For each client it ensures the owner folder, the client folder, one folder per
        /// order period and every Users.ClientFolders subfolder inside it. Each folder it creates
        /// adds one to fixes.
        /// </summary>
        public IEnumerable<FixFolderResult> FixFolders(ICloudService service)
        {
            var cdao = new ContadorDAO();
            var clidao = new ClientDAO();

            int fixes = 0;
            // Caches Contador rows by owner id, so clients sharing an owner trigger a single
            // lookup.
            Dictionary<string, Contador> cntrs = new Dictionary<string, Contador>();
            Contador cont;
            string cntFolder;
            string cliFolder;
            var clients = clidao.List();
            float i = 0;
            // Each client gets an equal share of 100. With 4 clients, inc is 25. With zero clients
            // the float division yields infinity without throwing, the loop never runs, and only
            // the start and finish results appear.
            float inc = 100f / clients.Count;
            yield return new FixFolderResult() { Fixes = 0, Progress = 0, Now = "Starting..." };
            foreach (var cli in clients)
            {
                //Encuentro el contador asociado a este cliente
                if (!cntrs.TryGetValue(cli.Contador, out cont))
                {
                    //Si no exist el cont en el cache -> lo devuelvo y lo guardo
                    cont = cdao.Get(new Contador() { User_iduser = cli.Contador });
                    cntrs[cli.Contador] = cont;
                }
                //Reviso si existe la carpeta del contador
                cntFolder = URLHelper.Combine(service.RootFolder, cont.Folder);
                if (!service.ExistsFolder(cntFolder))
                {
                    service.CreateFolder(cntFolder);
                    fixes++;
                }
                //Reviso si existe la carpeta del cliente
                cliFolder = URLHelper.Combine(cntFolder, cli.Folder);
                if (!service.ExistsFolder(cliFolder))
                {
                    service.CreateFolder(cliFolder);
                    fixes++;
                }
                var dao = new OrderDAO();
                var orders = dao.List(Order.T.Client_idclient + "=" + cli.Idclient);
                // Splits the client's share across its orders: 25 over 5 orders gives 5 per order.
                // A client with no orders gets an infinite increm that is never added, so the
                // running progress can stay below 100 until the final result.
                float increm = inc / orders.Count;
                foreach (var order in orders)
                {
                    //Reviso la carpeta del período de cada orden
                    string orderFolder;
                    // Period folders are named by four-digit year, a dash and two-digit month.
                    string period = order.Perioddate.ToString("yyyy-MM");
                    orderFolder = URLHelper.Combine(cliFolder, period);
                    // Reported before the checks so the caller sees which folder is being
                    // examined. The result after the subfolders carries the updated count, and
                    // Convert.ToInt32 rounds the float to the nearest integer, with ties going to
                    // the even value (12.5 gives 12).
                    yield return new FixFolderResult() { Fixes = fixes, Progress = Convert.ToInt32(i), Now = orderFolder };
                    if (!service.ExistsFolder(orderFolder))
                    {
                        service.CreateFolder(orderFolder);
                        fixes++;
                    }
                    //Reviso las subcarpetas del período
                    foreach (string sub in Users.ClientFolders)
                    {
                        string subFolder = URLHelper.Combine(orderFolder, sub);
                        if (!service.ExistsFolder(subFolder))
                        {
                            service.CreateFolder(subFolder);
                            fixes++;
                        }
                    }
                    i += increm;
                    yield return new FixFolderResult() { Fixes = fixes, Progress = Convert.ToInt32(i), Now = orderFolder };
                }
            }
            // Always ends at 100, whatever the running value reached.
            yield return new FixFolderResult() { Fixes = fixes, Progress = 100, Now = "Finished" };
        }

        protected void ValidateContrib(string name, string folder)
        {
            // Name and folder must both be non-empty, and folder must also pass ValidatorFolder.
            // Lengths are capped at 255 for the folder and 45 for the name.
            ValidationHelper.Validate(new IValidator[]{
                new ValidatorEmptyField(name, "Nombre/Razón social"),
                new ValidatorEmptyField(folder, "Carpeta"),
                new ValidatorFolder(folder, "Carpeta"),
                new ValidatorMaxLength("Carpeta", 255, folder),
                new ValidatorMaxLength("Nombre/Razón social", 45, name)});
        }

        /// <summary>
        /// A duplicate name under the same owner is rejected. The cloud folders are ensured before
        /// the Client row is inserted last, so a cloud failure leaves no database row.
        /// </summary>
        public void CreateContrib(User client, string name, string folder, ICloudService service)
        {
            ValidateContrib(name, folder);
            var cliDao = new ClientDAO();
            var c = new Client { Contador = client.Iduser, Name = name };
            if (cliDao.ExistsClient(client.Iduser, name))
                throw new Excepcion("El cliente " + name + " ya existe.");
            //Al guardar, reemplazo los ## en folder por el indice que haga falta
            //De modo que no se repitan las carpetas
            string finalFolder;
            // Each pass replaces every ## with a two-digit counter starting at 01. "Acme ##" tries
            // "Acme 01", then "Acme 02" and so on while that folder already exists for this owner.
            // A folder without ## runs the loop once and is used as given.
            int i = 1;
            do
            {
                finalFolder = folder.Replace("##", (i++).ToString("00"));
            } while (folder.Contains("##") && cliDao.ExistsFolder(client.Iduser, finalFolder));
            c.Folder = finalFolder;
            var cDao = new ContadorDAO();
            // Fetches only the owner's Folder column; that folder is the parent of the client
            // folder under the service root.
            var cont = cDao.Get(new Contador { User_iduser = client.Iduser }, Contador.T.Folder);
            var cntFolder = URLHelper.Combine(service.RootFolder, cont.Folder);
            if (!service.ExistsFolder(cntFolder))
                service.CreateFolder(cntFolder);
            var cliFolder = URLHelper.Combine(cntFolder, c.Folder);
            if (!service.ExistsFolder(cliFolder))
                service.CreateFolder(cliFolder);
            cliDao.Insert(c);
        }

        public List<User> ListAdminsWithMail()
        {
            var dao = new UserDAO();
            return dao.List(QueryHelper.UserAdmin + " AND " + User.T.Mail + " IS NOT NULL");
        }

        public List<User> ListColaborators()
        {
            var dao = new UserDAO();
            return dao.List(QueryHelper.UserColaborator);
        }

        public void PayToColaborator(ISessionManager session, string userId, List<Order> orders, string description, float amount, string file)
        {
            // Inserts one transfer, then one link row per order. If any link insert fails, the
            // transfer row is deleted and the exception rethrown. A history entry follows, and its
            // failures are swallowed.
            var dao = new PayDAO();
            var newTransfer = dao.Insert(new Transferto()
            {
                Idworker = userId,
                Description = description,
                Transferdate = DateTime.Now,
                Amount = amount,
                Transferfile = file
            });
            try
            {
                var hasDao = new TransferHasOrderDAO();
                foreach (var order in orders)
                {
                    hasDao.Insert(new Transferto_has_order()
                    {
                        Amount = (float)order.Tag,
                        Order_idorder = order.Idorder,
                        Transferto_idtransfer = newTransfer.Idtransfer
                    });
                }
            }
            catch (Exception ex)
            {
                dao.Delete(newTransfer);
                throw ex;
            }
            try
            {
                var hDao = new UserHistoryDAO();
                hDao.Insert(new User_history()
                {
                    Data = newTransfer.Idtransfer.ToString(),
                    Iduser = session.UserId,
                    M_date = DateTime.Now,
                    M_type = (short)UserHistoryType.ColabPay,
                    Message = "Pago por $" + amount + " a " + userId
                });
            }
            catch { }
        }

        public List<User> ListNotPayedColaborators()
        {
            var dao = new UserDAO();
            // Nested subquery: it selects users whose id is the worker on any order listed in the
            // orders-to-pay view, excluding deleted users. Only the id, last name, name and mail
            // columns are loaded.
            var cond = User.T.Iduser + " IN " +
                "(SELECT vw." + Vieworderworkers.T.Worker + " FROM " + Vieworderworkers.T._Name + " vw WHERE " + Vieworderworkers.T.Idorder +
                " IN(SELECT v." + Vieworderstopay.T.Idorder + " FROM " + Vieworderstopay.T._Name + " v)) " +
                "AND " + QueryHelper.UserNotDeleted;
            return dao.List(cond, User.T.Iduser, User.T.Lname, User.T.Name, User.T.Mail);
        }

        public Worker GetColaborator(string userId)
        {
            var dao = new WorkerDAO();
            return dao.Get(Worker.T.User_iduser + "='" + EscapeSql(userId) + "'");
        }

        /// <summary>
        /// Sets the status in memory, deletes the credit discharges of type Order whose Tag equals
        /// this order id, and only then writes Statuss. If the delete throws, the stored status
        /// stays as it was, although the passed object already shows Openned.
        /// </summary>
        public void ReopenArchivedPPS(Order order)
        {
            var odao = new OrderDAO();
            order.Statuss = (short)OrderStatus.Openned;
            var cdDao = new CreditDischargeDAO();
            cdDao.Delete(
                Creditdischarge.T.Tag + " IS NOT NULL AND " +
                Creditdischarge.T.Tag + "='" + order.Idorder + "'AND " +
                Creditdischarge.T.Type + "=" + (short)DischargeType.Order);
            odao.Update(order, Order.T.Statuss);
        }

        /// <summary>
        /// Builds a fresh Worker instead of changing the one passed in, so Update receives both the
        /// new values and the old instance. Curriculum and Picture are reset to empty strings.
        /// </summary>
        public void ChangeColabPayInfo(User user, Worker worker, string cuit, string accountOwner, string accountType, string accountCBU, string accountNumb, string description, string sucNumb, string sucLocation, int bankId)
        {
            ValidateColaborator(accountCBU, accountNumb, accountOwner, accountType);
            var dao = new WorkerDAO();
            var newWorker = new Worker
            {
                Accountnum = accountNumb,
                Accountowner = accountOwner,
                Accounttype = accountType,
                Bank_idbank = bankId,
                Cbu = accountCBU,
                Cuit = cuit,
                Curriculum = "",
                Description = description,
                Picture = "",
                User_iduser = worker.User_iduser,
                Sucursal = sucNumb,
                Localidad = sucLocation,
            };
            dao.Update(newWorker, worker);
        }

        public IEnumerable<Creditcharge> ListCreditCharges(DateTime? minDate, DateTime? maxDate)
        {
            var dao = new CreditChargeDAO();
            return dao.List(minDate, maxDate);
        }

        public IEnumerable<Creditdischarge> ListCreditDischarges()
        {
            var dao = new CreditDischargeDAO();
            return dao.List();
        }

        public IEnumerable<Transferto> ListTransfers(DateTime? minDate, DateTime? maxDate)
        {
            var dao = new TransferToDAO();
            return dao.List(minDate, maxDate);
        }

        public List<Payrequest> ListUnresolvedPayAlerts()
        {
            var dao = new PayrequestDAO();
            // Unresolved alerts are those stored with Resolved equal to 0; the next method takes
            // every other value.
            return dao.List(Payrequest.T.Resolved + "=0");
        }

        public List<Payrequest> ListResolvedPayAlerts()
        {
            var dao = new PayrequestDAO();
            return dao.List(Payrequest.T.Resolved + "<>0");
        }

        /// <summary>
        /// Loads the exchange-rate row matching the alert's money id and update stamp and converts
        /// the alert amount to pesos. It then charges the client, with the resolving user as
        /// charger. ChargeMoneyToClient throws on a non-positive converted amount, before the alert
        /// is changed.
        /// </summary>
        public void AcceptAndResolvePay(IUserService sv, User user, Payrequest alert)
        {
            var monDao = new MoneyDAO();
            Money cot = monDao.Get(new Money { Idmoney = alert.Money_idmoney, Updated = alert.Money_updated });
            float amount = sv.ToPesos(cot, alert.Amount);

            //cargar el monto
            int idCharge = ChargeMoneyToClient(user.Iduser, alert.User_client, amount, String.Empty);
            var pAleDao = new PayrequestDAO();
            alert.Resolved = true;
            alert.Resolveddate = DateTime.Now;
            alert.Resolvenote = "Pago aceptado y cargado";
            alert.User_resolver = user.Iduser;
            alert.Charge = idCharge;
            // Only the listed columns are written, including Charge, which links the alert to the
            // credit charge just created.
            pAleDao.Update(alert,
                Payrequest.T.Charge,
                Payrequest.T.Resolved,
                Payrequest.T.Resolveddate,
                Payrequest.T.Resolvenote,
                Payrequest.T.User_resolver);
            //Marco como vistas las notificaciones de pago pendiente relacionadas a este pago
            var notDao = new NotificationDAO();
            // Notifications point to an alert through Other, which holds the alert id as text.
            // Only PayAlert notifications that are still unviewed are changed.
            notDao.ExecuteQuery(
            "UPDATE " + Notification.T._Name + " SET " + Notification.T.Viewed + "=1" +
            " WHERE " + Notification.T.Type + "='" + (int)NotificationType.PayAlert + "' AND " + Notification.T.Other + "='" + alert.Idpayrequest + "' AND " + Notification.T.Viewed + "=0 ");
        }

        /// <summary>
        /// Does the same resolution bookkeeping as AcceptAndResolvePay but without a charge, so
        /// Charge is neither set nor written. Afterwards it notifies the client with the motivation
        /// in the message and the alert id in Other.
        /// </summary>
        public void RejectPay(IUserService userSv, User user, Payrequest alert, string motivation)
        {
            var pAleDao = new PayrequestDAO();
            alert.Resolved = true;
            alert.Resolveddate = DateTime.Now;
            alert.Resolvenote = motivation;
            alert.User_resolver = user.Iduser;
            pAleDao.Update(alert,
                Payrequest.T.Resolved,
                Payrequest.T.Resolveddate,
                Payrequest.T.Resolvenote,
                Payrequest.T.User_resolver);
            //Marco como vistas las notificaciones de pago pendiente relacionadas a este pago
            var notDao = new NotificationDAO();
            notDao.ExecuteQuery(
            "UPDATE " + Notification.T._Name + " SET " + Notification.T.Viewed + "=1" +
            " WHERE " + Notification.T.Type + "='" + (int)NotificationType.PayAlert + "' AND " + Notification.T.Other + "='" + alert.Idpayrequest + "' AND " + Notification.T.Viewed + "=0 ");
            //Notificar al cliente
            notDao.Insert(new Notification()
            {
                Message = "Pago " + alert.Idpayrequest + " rechazado: " + motivation,
                Notifdate = DateTime.Now,
                Other = alert.Idpayrequest.ToString(),
                Type = (short)NotificationType.PayRejected,
                User_iduser = alert.User_client,
                Viewed = 0
            });
        }

        public IEnumerable<Transferto> ListTransfersTo(string colabId)
        {
            var dao = new TransferToDAO();
            return dao.List(Transferto.T.Idworker + "='" + EscapeSql(colabId) + "'");
        }

        /// <summary>
        /// edit false deletes the transfer; edit true writes only the Amount column. A history
        /// entry follows, and its failures are swallowed.
        /// </summary>
        public void CorrectPay(ISessionManager session, string colabId, Transferto transferto, bool edit, float amount, string comments)
        {
            var dao = new TransferToDAO();
            if (!edit)
            {
                dao.Delete(transferto);
            }
            else
            {
                transferto.Amount = amount;
                dao.Update(transferto, Transferto.T.Amount);
            }
            try
            {
                var _dao = new UserHistoryDAO();
                // Serializes the transfer after the change, so for an edit Data shows the new
                // amount. The message prints the amount parameter in both cases.
                var serializer = new JavaScriptSerializer();
                _dao.Insert(new User_history()
                {
                    Data = serializer.Serialize(transferto),
                    Iduser = session.UserId,
                    M_date = DateTime.Now,
                    M_type = (short)(edit ? UserHistoryType.EditTranster : UserHistoryType.DeleteTransfer),
                    Message = String.Format("{0} pago {1} a {2} por ${3}", (edit ? "Editar" : "Eliminar"), transferto.Idtransfer, colabId, amount)
                });
            }
            catch { }
        }

        public bool PPSNotPayed(Order order)
        {
            var dao = new OrderDAO();
            // The left side of IN is the order's id as a literal rather than a column, for example
            // "17 IN (SELECT v.idorder ...)". Any order row then satisfies it when 17 is in the
            // view, so a non-null result means this order is still to be paid.
            var condition = order.Idorder + " IN " +
                "(SELECT v." + Vieworderstopay.T.Idorder + " FROM " + Vieworderstopay.T._Name + " AS v)";
            Order ord = dao.Get(condition, Order.T.Idorder);
            return ord != null;
        }

        public List<Ordertemplate> ListTemplates()
        {
            var dao = new TemplateDAO();
            // Global templates are those with a null Contribid.
            return dao.List(Ordertemplate.T.Contribid + " is NULL");
        }

        public List<Ordertemplate> ListTemplates(User user, Client contrib)
        {
            // A null contrib returns an empty list without a query; the filter uses only the
            // contrib's Idclient.
            if (contrib == null)
                return new List<Ordertemplate>();
            var dao = new TemplateDAO();
            return dao.List(Ordertemplate.T.Contribid + "=" + contrib.Idclient);
        }

        public void CreateTemplate(ISessionManager session, Ordertemplate template, List<Job_has_ordertemplate> list)
        {
            var tDao = new TemplateDAO();
            // Reassigns the local reference to the inserted template so its generated id links
            // each item. The caller's variable is not changed by this reassignment.
            template = tDao.Insert(template);
            var ihoDao = new TemplateItemDAO();
            foreach (var job in list)
            {
                job.Idtemplate = template.Idordertemplate;
                ihoDao.Insert(job);
            }
        }

        public void EditTemplate(ISessionManager session, Ordertemplate template, List<Job_has_ordertemplate> list)
        {
            //Primero borro el template y sus items
            this.DeleteTemplate(template.Idordertemplate);
            // The recreated template gets whatever id the insert assigns. If CreateTemplate fails
            // after the delete, no template remains.
            this.CreateTemplate(session, template, list);
        }

        public Job GetJob(int jobId)
        {
            var dao = new JobDAO();
            return dao.Get(new Job() { Idjob = jobId });
        }

        public void GetTemplateComplete(ref Ordertemplate ordertemplate)
        {
            var dao = new TemplateItemDAO();
            // Loads the items whose Idtemplate matches and assigns them to Jobs on the passed
            // template.
            var items = dao.List(String.Format("{0}={1}", Job_has_ordertemplate.T.Idtemplate, ordertemplate.Idordertemplate));
            ordertemplate.Jobs = items;
        }

        public void DeleteTemplate(int templateId)
        {
            var tDao = new TemplateDAO();
            tDao.Delete(new Ordertemplate() { Idordertemplate = templateId });
        }


        public void DeleteTemplate(string tname, int? contribId)
        {
            var tDao = new TemplateDAO();
            // The name is matched with LIKE, so % and _ in tname act as wildcards. A null
            // contribId targets global templates through IS NULL. For example, ("Base", 5) gives
            // Templatename LIKE 'Base' AND Contribid=5.
            tDao.Delete(Ordertemplate.T.Templatename + " LIKE '" + EscapeSql(tname) + "' AND " + Ordertemplate.T.Contribid + (contribId.HasValue ? "=" + contribId : " IS NULL"));
        }

        public bool TemplateExists(string tname, int? contribId)
        {
            var tDao = new TemplateDAO();
            // Uses the same condition as DeleteTemplate(string, int?), so a check here matches
            // exactly the rows that call would delete.
            return tDao.Exists(Ordertemplate.T.Templatename + " LIKE '" + EscapeSql(tname) + "' AND " + Ordertemplate.T.Contribid + (contribId.HasValue ? "=" + contribId : " IS NULL"));
        }

        public List<User> ListUsersMail()
        {
            var dao = new UserDAO();
            // Loads only Iduser and Mail for users that are not deleted.
            return dao.List(QueryHelper.UserNotDeleted, User.T.Iduser, User.T.Mail);
        }
    }
}
