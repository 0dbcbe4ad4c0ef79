/*
 * Gives database tests a common base: a run-wide temporary folder and a Logs folder made once, and
 * an emptied database and empty caches before every test. Its helpers add confirmed users who all
 * share one password, log them in, make unique folders, start a mail service that writes to a
 * folder, and poll for background results.
 */
using System;
using System.IO;
using System.Net.Mail;
using System.Threading;
using Privotor.BL.Modules;
using Privotor.BL.Services;
using Privotor.Data.DAO;
using Privotor.Entities;
using Privotor.Entities.Enums;

namespace Privotor.Tests
{
    /// <summary>
    /// Base of the tests that use the database: each test starts from empty tables and caches, in
    /// a working folder with the host's Logs folder; test.runsettings puts HOME in a temporary folder.
    /// </summary>
    public abstract class DbTest
    {
        protected const string Pass = "secreto1";
        /// <summary>
        /// There is one folder per test run, so leftovers from earlier runs never mix in; NewFolder
        /// makes unique subfolders under it.
        /// </summary>
        protected static readonly string Temp = Path.Combine(Path.GetTempPath(), "privotor-tests-" + Guid.NewGuid().ToString("N"));

        static DbTest()
        {
            Directory.CreateDirectory(Temp);
            // Logs is made relative to the current directory, not inside Temp.
            Directory.CreateDirectory("Logs");
        }

        protected DbTest()
        {
            // With foreign key checks off, the tables can be truncated in any order. Option rows
            // whose id starts with pps.modvalue survive, and every other option is deleted. xUnit
            // builds a new instance per test, so this runs before each one.
            new UserDAO().ExecuteQuery("SET FOREIGN_KEY_CHECKS=0;" +
                string.Concat(Array.ConvertAll(("user admin supervisor bank worker contador client user_history user_feedback " +
                "extra job orderTemplate job_has_orderTemplate notification message `order` orderItem rejectedorder reprocess " +
                "reprocess_has_orderItem supervisor_califica_worker orderattach_has_worker creditCharge creditDischarge " +
                "transferTo transferTo_has_order money payrequest").Split(' '), t => "TRUNCATE TABLE " + t + ";")) +
                "SET FOREIGN_KEY_CHECKS=1; DELETE FROM options WHERE idoption NOT LIKE 'pps.modvalue%';");
            // A predicate that is true for every key empties all four caches.
            foreach (CacheModule c in new[] { CacheModule.Long, CacheModule.Medium, CacheModule.Short, CacheModule.Min })
                c.Remove(k => true);
        }

        protected static User NewUser(string id, UserType type)
        {
            // Name is N plus the id and last name is L plus the id, so for ana the full name is
            // Nana Lana.
            return new UserDAO().Insert(new User
            {
                Iduser = id, Password = Pass, Name = "N" + id, Lname = "L" + id, Mail = id + "@example.com",
                Type = (short)type, Status = (short)UserState.Confirmed, Registerdate = DateTime.Now
            });
        }

        protected static SessionManager Login(string id)
        {
            var session = new SessionManager();
            session.Login(id, Pass);
            return session;
        }

        protected static string NewFolder(string name)
        {
            string dir = Path.Combine(Temp, name + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            return dir;
        }

        /// <summary>
        /// A started mail service whose server writes each mail as an .eml file into dir.
        /// </summary>
        protected static MailService Mail(string dir)
        {
            var mail = new MailService();
            mail.Inicialize();
            mail.RegisterServer("main", new SmtpClient
            {
                DeliveryMethod = SmtpDeliveryMethod.SpecifiedPickupDirectory,
                PickupDirectoryLocation = dir
            }, "privotor@example.com");
            mail.Start();
            return mail;
        }

        protected static void WaitFor(Func<bool> condition)
        {
            // Makes up to 100 checks 100 ms apart, about ten seconds in all. On timeout it returns
            // quietly, and the caller's next assertion fails instead.
            for (int i = 0; i < 100 && !condition(); i++)
                Thread.Sleep(100);
        }
    }
}
