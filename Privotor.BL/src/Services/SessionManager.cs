/*
 * Holds the signed-in user for a session and answers role and permission checks against that
 * user's Type value. Login checks that both fields are non-empty, asks UserDAO for a matching user
 * and throws when none comes back; GuestLogin sets a placeholder user instead. Connection status
 * is written to the user row by ThreadUpdateConnectionStatus. Going online runs on a separate
 * low-priority thread, with at most one started at a time. Going offline waits for that thread and
 * then writes on the calling thread, and Logout relies on this before clearing Logged.
 */
using System;
using Privotor.Services;
using System.Web;
using Privotor.Entities;
using Privotor.Data.DAO;
using Common.Exceptions;
using System.Threading;
using Common.Validators;
using Privotor.Entities.Enums;
using PhantomDb.Entidades;

namespace Privotor.BL.Services
{
    public class SessionManager : ISessionManager
    {
        object connectionUpdaterLock = new object();

        private Thread connectionUpdater;

        /// <summary>
        /// Returns an empty string, not null, when nobody is signed in.
        /// </summary>
        public string UserId
        {
            get
            {
                if (!IsLogged) return "";
                return Logged.Iduser;
            }
        }

        private bool firstTime;

        public bool FirstTime
        {
            get { return firstTime; }
            set { firstTime = value; }
        }

        private User user;

        public User Logged
        {
            get { return user; }
            set { user = value; }
        }

        public string UserFullname
        {
            get { return String.Format("{0} {1}", user.Name, user.Lname); }
        }

        public bool IsLogged
        {
            get { return Logged != null; }
        }

        /// <summary>
        /// These role checks read user without testing IsLogged, so they need a signed-in user;
        /// each matches one exact type, unlike the ordered check in HavePermissions.
        /// </summary>
        public bool IsColaborator
        {
            get { return user.Type == (short)UserType.Colaborator; }
        }

        public bool IsAdmin
        {
            get { return user.Type == (short)UserType.Admin; }
        }
        public bool IsClient
        {
            get { return user.Type == (short)UserType.Client; }
        }
        public bool IsSupervisor
        {
            get { return user.Type == (short)UserType.Supervisor; }
        }

        public void GuestLogin()
        {
            // The guest has only an id and NotConfirmed status; nothing is read from or written to
            // the store.
            Logged = new User() { Iduser = "guest", Status = (short)UserState.NotConfirmed };
        }

        public void Login(string userName, string password)
        {
            new ValidatorEmptyField("Nombre de usuario", userName).Validate();
            new ValidatorEmptyField("Contraseña", password).Validate();

            UserDAO dao = new UserDAO();
            // Logged takes whatever Login returns, so a failed lookup leaves it null and the check
            // below throws.
            Logged = dao.Login(userName, password);

            if (!IsLogged)
            {
                throw new Common.Exceptions.Excepcion("Nombre de usuario o contraseña incorrecta.");
            }
        }

        public void Logout()
        {
            try
            {
                lock (connectionUpdaterLock)
                {
                    if (connectionUpdater != null)
                    {
                        // Gives a pending online write up to 6000 ms to finish before the offline
                        // write below.
                        connectionUpdater.Join(6000);

                        connectionUpdater = null;
                    }
                }
            }
            catch(Excepcion)
            {
                try
                {
                    connectionUpdater.Abort();
                }
                catch { }
                finally
                {
                    connectionUpdater = null;
                }
            }

            // Runs before Logged is cleared, because the offline write needs the user.
            UpdateConnectionStatus(false);

            Logged = null;
        }

        public void UpdateConnectionStatus(bool status)
        {
            if(status)
            {
                // At most one online write is in flight, so a call while one exists does nothing. A
                // stopped worker whose write failed is replaced below.
                Thread current = connectionUpdater;
                if (current != null && current.ThreadState != ThreadState.Stopped) return;

                // The check is repeated under the lock because another caller may have created a
                // worker between the unlocked read and here.
                lock (connectionUpdaterLock)
                {
                    if (connectionUpdater == null ||
                        connectionUpdater.ThreadState
                            == ThreadState.Stopped)
                    {
                        connectionUpdater = new Thread(ThreadUpdateConnectionStatus);
                        connectionUpdater.Priority = ThreadPriority.BelowNormal;
                    }
                }
                
                // A Thread can be started only once; the state test keeps a worker that another
                // caller already started from being started again.
                if (Logged != null &&
                    connectionUpdater.ThreadState !=
                        ThreadState.Background &&
                        connectionUpdater.ThreadState !=
                        ThreadState.Running)
                {
                    connectionUpdater.Start(new object[] { Logged, status });
                }
            }
            else
            {
                Thread current = connectionUpdater;
                if (current != null)
                {
                    if(current.IsAlive)
                    {
                        // Waits without a timeout, so a pending online write cannot land after
                        // this offline write.
                        current.Join();
                    }
                }

                if (Logged != null)
                    ThreadUpdateConnectionStatus(new object[]{ Logged, status });
            }
        }

        private void ThreadUpdateConnectionStatus(object param)
        {
            try
            {
                object[] p = (object[])param;
                User user = p[0] as User;
                bool status = (bool)p[1];

                UserDAO dao = new UserDAO();
                
                user.Connected = status;
                // The signal is stamped one second ahead of now, and only Connectionsignal and
                // Connected are written.
                user.Connectionsignal = DateTime.Now.AddSeconds(1);

                dao.Update(user, new EditValue(User.T.Connectionsignal),
                    new EditValue(User.T.Connected));

                // Clearing the reference lets the next online call create a new worker; if the
                // update throws an Excepcion, the reference stays and the stopped thread is
                // replaced by the state check in UpdateConnectionStatus.
                lock (connectionUpdaterLock)
                {
                    connectionUpdater = null;
                }
            }
            catch (Excepcion)
            {
            }
        }


        /// <summary>
        /// Permission is ordered by the numeric Type: the user passes when their Type is at least
        /// the required value, so a required value of 2 passes Types 2 and 3 and fails Type 1.
        /// </summary>
        public void ValidatePermissions(UserType userType)
        {
            if (!IsLogged || Logged.Type < (short)userType)
                throw new Exception("Usted no tiene los permisos para acceder a esta área.");
        }

        /// <summary>
        /// Same rule as ValidatePermissions, but returns false instead of throwing.
        /// </summary>
        public bool HavePermissions(UserType userType)
        {
            if (!IsLogged || Logged.Type < (short)userType)
                return false;
                

            return true;
        }
    }
}
