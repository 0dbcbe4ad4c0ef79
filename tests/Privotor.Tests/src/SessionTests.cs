/*
 * Tests signing in and role checks. The first test logs a supervisor in and checks its roles and
 * permission levels. It then forces the connection-status worker path and checks that logout
 * clears the session and the stored Connected flag. The second test checks the messages for empty
 * fields and a wrong password, and that a guest has no collaborator rights.
 */
using System;
using System.Reflection;
using System.Threading;
using Common.Exceptions;
using Privotor.BL.Services;
using Privotor.Data.DAO;
using Privotor.Entities;
using Privotor.Entities.Enums;
using Xunit;

namespace Privotor.Tests
{
    // Sign in and roles.
    public class SessionTests : DbTest
    {
        [Fact]
        public void LoginRolesConnectionAndLogout()
        {
            NewUser("sup", UserType.Supervisor);
            SessionManager session = Login("sup");
            Assert.Equal("sup", session.UserId);
            Assert.True(session.IsSupervisor);
            Assert.False(session.IsAdmin || session.IsClient || session.IsColaborator);
            // A supervisor passes the collaborator level but not the admin level.
            Assert.True(session.HavePermissions(UserType.Colaborator));
            Assert.False(session.HavePermissions(UserType.Admin));
            // Assert.Throws matches the exact type, so ValidatePermissions must throw a plain
            // Exception and not Excepcion.
            Assert.Throws<Exception>(() => session.ValidatePermissions(UserType.Admin));

            // A worker whose write failed has stopped without clearing its reference.
            var failed = new Thread(() => { });
            failed.Start();
            failed.Join();
            // Puts the dead thread into the private connectionUpdater field.
            // UpdateConnectionStatus then has to start a new write instead of treating the old
            // reference as busy.
            typeof(SessionManager).GetField("connectionUpdater", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(session, failed);
            session.UpdateConnectionStatus(true);
            // The status is written in the background, so the test polls the database until
            // Connected turns true.
            WaitFor(() => new UserDAO().Get(new User { Iduser = "sup" }).Connected);
            Assert.True(new UserService(null).IsConnected("sup"));

            session.Logout();
            Assert.False(session.IsLogged);
            // After logout UserId is an empty string, not null.
            Assert.Equal("", session.UserId);
            Assert.False(new UserDAO().Get(new User { Iduser = "sup" }).Connected);
        }

        [Fact]
        public void EmptyFieldsAndWrongPasswordAreRefused()
        {
            NewUser("ana", UserType.Client);
            var session = new SessionManager();
            Assert.Contains("Nombre de usuario", Assert.Throws<Excepcion>(() => session.Login("", Pass)).Message);
            Assert.Contains("Contraseña", Assert.Throws<Excepcion>(() => session.Login("ana", "")).Message);
            // A wrong password gets the same combined message as an unknown user, naming neither
            // field.
            Assert.Equal("Nombre de usuario o contraseña incorrecta.", Assert.Throws<Excepcion>(() => session.Login("ana", "otra")).Message);
            Assert.False(session.IsLogged);
            session.GuestLogin();
            Assert.Equal("guest", session.UserId);
            Assert.False(session.HavePermissions(UserType.Colaborator));
        }
    }
}
