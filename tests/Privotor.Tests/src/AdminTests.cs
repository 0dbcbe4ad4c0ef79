/*
 * Drives the administration services against the database and a cloud folder root. It covers
 * creating each kind of user and refusing repeated or invalid data, deleting users with history
 * records, and registering a client, which notifies the admins and mails them. It also covers
 * numbering contributor folders and rebuilding them from the database, and the job catalogue with
 * order templates. Users, logins, mail and folders come from the DbTest helpers.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Common.Exceptions;
using Privotor.BL.Services;
using Privotor.Data.DAO;
using Privotor.Entities;
using Privotor.Entities.Enums;
using Xunit;

namespace Privotor.Tests
{
    // Users, contributors and folders, job catalogue and templates.
    public class AdminTests : DbTest
    {
        /// <summary>
        /// xUnit creates a new instance of the class for each fact, so every fact gets new
        /// services.
        /// </summary>
        private readonly AdminService admin = new AdminService();
        private readonly FolderCloudService cloud = new FolderCloudService();

        /// <summary>
        /// Every argument but the id, mail and CBU is fixed and valid, including a CUIT whose check
        /// digit is right. Each refusal test can therefore change a single field.
        /// </summary>
        private void Colaborator(string id, string mail, string cbu)
        {
            admin.CreateColaborator(id, Pass, "Juan", "Pérez", "1", "2", mail, "sk", "20-12345678-6", 1, cbu, "CA", "123", "desc", "Juan", "1", "Centro");
        }

        [Fact]
        public void CreateUsersOfEachKind()
        {
            int bank = new BankDAO().Insert(new Bank { Name = "Nación", Enabled = true }).Idbank;
            // A disabled bank is added so that the assertion at 861 shows ListBanks returns only
            // the enabled one.
            new BankDAO().Insert(new Bank { Name = "Cerrado", Enabled = false });
            Colaborator("colab", "colab@example.com", "0110");
            admin.CreateSupervisor("sup", Pass, "Sara", "Gómez", "1", "2", "sup@example.com", "sk");
            admin.CreateClient("cli", Pass, "Carla", "Ruiz", "1", "2", "cli@example.com", "sk", "20-12345678-6", new DateTime(1980, 1, 2), cloud.RootFolder, cloud);

            Assert.Equal((short)UserType.Colaborator, new UserDAO().Get(new User { Iduser = "colab" }).Type);
            Assert.Equal("0110", admin.GetColaborator("colab").Cbu);
            Assert.True(new SupervisorDAO().Exists(new Supervisor { User_iduser = "sup" }));
            Contador cont = new ContadorDAO().Get(new Contador { User_iduser = "cli" });
            // The client's folder name is built as "id - last name, first name", and the check at
            // 860 shows it is created under the root.
            Assert.Equal("cli - Ruiz, Carla", cont.Folder);
            Assert.True(Directory.Exists(Path.Combine(cloud.RootFolder, cont.Folder)));
            Assert.Equal(new[] { "Nación" }, admin.ListBanks().Select(b => b.Name));
            Assert.Equal(new[] { "colab" }, admin.ListColaborators().Select(u => u.Iduser));
            // The three users created in this fact: colaborator, supervisor and client.
            Assert.Equal(3, admin.ListUsersToDelete().Count);
            // A lowercase part of the supervisor's first name is enough to select them.
            Assert.Equal(new[] { "sup" }, admin.FilterUsers(admin.ListUsersToDelete(), "sara").Select(u => u.Iduser));
            Assert.True(admin.CheckDatabase());

            // The id of the enabled bank inserted at 849 is passed, and the new locality is read
            // back through the worker row.
            admin.ChangeColabPayInfo(null, admin.GetColaborator("colab"), "20-12345678-6", "Otro", "CC", "999", "1", "d", "2", "Norte", bank);
            Assert.Equal("Norte", new WorkerDAO().Get(new Worker { User_iduser = "colab" }).Localidad);
        }

        [Fact]
        public void InvalidOrRepeatedUsersAreRefused()
        {
            Colaborator("colab", "colab@example.com", "0110");
            // In turn these refuse a repeated id, a mail already in use, a malformed mail and a
            // CBU of 25 digits. Then 879 checks that none of the refused calls stored the user.
            Assert.Equal("El usuario 'colab' ya existe.", Assert.Throws<Excepcion>(() => Colaborator("colab", "x@example.com", "1")).Message);
            Assert.Contains("colab@example.com", Assert.Throws<Excepcion>(() => Colaborator("otro", "colab@example.com", "1")).Message);
            Assert.Contains("mail", Assert.Throws<Excepcion>(() => Colaborator("otro", "no-es-mail", "1")).Message);
            Assert.Contains("Cbu", Assert.Throws<Excepcion>(() => Colaborator("otro", "o@example.com", new string('1', 25))).Message);
            Assert.False(new UserDAO().Exists(new User { Iduser = "otro" }));
        }

        [Fact]
        public void DeleteUserSuspendsOrDeletesWithHistory()
        {
            NewUser("adm", UserType.Admin);
            NewUser("a", UserType.Client);
            NewUser("b", UserType.Client);
            var session = Login("adm");
            // true suspends the user. false deactivates them and keeps the reason, as 892 to 894
            // check.
            admin.DeleteUser(session, new User { Iduser = "a" }, true, "moroso");
            admin.DeleteUser(session, new User { Iduser = "b" }, false, "baja");
            var dao = new UserDAO();
            Assert.Equal((short)UserState.Suspended, dao.Get(new User { Iduser = "a" }).Status);
            Assert.Equal("baja", dao.Get(new User { Iduser = "b" }).Motivoeliminado);
            Assert.Equal((short)UserState.Deactivated, dao.Get(new User { Iduser = "b" }).Status);
            List<User_history> history = new UserHistoryDAO().List();
            // One history record per deletion, in call order, with the user id as its data.
            Assert.Equal(new[] { "a", "b" }, history.Select(h => h.Data));
            Assert.All(history, h => Assert.Equal(UserHistoryType.UserDelete, h.M_type));
            // A suspended user still counts as active, and a deactivated one does not.
            Assert.True(new UserService(null).IsUserActive("a"));
            Assert.False(new UserService(null).IsUserActive("b"));
        }

        [Fact]
        public void RegisterClientNotifiesAndMailsAdmins()
        {
            NewUser("adm1", UserType.Admin);
            NewUser("adm2", UserType.Admin);
            string pickup = NewFolder("mail");
            MailService mail = Mail(pickup);
            var notif = new NotificationService();
            admin.Init(mail, notif);
            admin.RegisterClient("cli", Pass, "Carla", "Ruiz", "1", "2", "cli@example.com", "sk", "20-12345678-6", DateTime.Today, cloud.RootFolder, cloud, notif);
            // Stop is called before the pickup folder is read, and two mail files are expected
            // there after it, one per admin.
            mail.Stop();
            List<Notification> notifs = new NotificationDAO().List();
            // The notifications are sorted before comparing, since the order they are stored in is
            // not pinned.
            Assert.Equal(new[] { "adm1", "adm2" }, notifs.Select(n => n.User_iduser).OrderBy(s => s));
            Assert.All(notifs, n => Assert.Equal((short)NotificationType.NewUser, n.Type));
            string[] mails = Directory.GetFiles(pickup).Select(File.ReadAllText).ToArray();
            Assert.Equal(2, mails.Length);
            Assert.All(mails, m => Assert.Contains("Subject: Nuevo cliente", m));
        }

        [Fact]
        public void ContributorsNumberTheirFoldersAndFoldersAreFixed()
        {
            NewUser("cli", UserType.Client);
            new ContadorDAO().Insert(new Contador { User_iduser = "cli", Folder = "Carla" });
            var client = new User { Iduser = "cli" };
            // The ## in the folder pattern becomes a two-digit number in creation order, giving 01
            // then 02 (933).
            admin.CreateContrib(client, "Acme", "Empresa ##", cloud);
            admin.CreateContrib(client, "Beta", "Empresa ##", cloud);
            Assert.Equal("El cliente Acme ya existe.", Assert.Throws<Excepcion>(() => admin.CreateContrib(client, "Acme", "x", cloud)).Message);
            // An empty name is refused as well as a repeated one.
            Assert.Throws<Excepcion>(() => admin.CreateContrib(client, "", "x", cloud));
            var clients = new ClientService();
            List<Client> contribs = clients.ListAccountantContribs("cli");
            Assert.Equal(new[] { "Empresa 01", "Empresa 02" }, contribs.Select(c => c.Folder));
            string root = Path.Combine(cloud.RootFolder, "Carla");
            Assert.True(Directory.Exists(Path.Combine(root, "Empresa 02")));

            // The list follows the folder numbers, so index 1 is the second contributor created.
            int beta = contribs[1].Idclient;
            Assert.Equal("Beta", clients.GetContribName(beta));
            Assert.Equal("cli", clients.GetAccountantIdFromContrib(beta));
            Assert.Equal("cli@example.com", clients.GetAccountantMail(beta));
            Assert.Equal("Ncli Lcli", clients.GetAccountantFromContrib(beta).Name);
            Assert.True(clients.IsContrib(beta, "cli"));
            Assert.Equal("Ncli Lcli", clients.GetUserFromContrib(beta).Name + " " + clients.GetUserFromContrib(beta).Lname);
            Assert.Equal("Carla", clients.ListPPSAccountants(Login("cli")).Single().Folder);
            Assert.Equal(2, clients.ListReportContribs().Count);
            Assert.False(clients.IsContrib(beta, "otro"));

            new FolderService().CreatePeriodFolder(cloud, beta, new DateTime(2026, 3, 1));
            // The period folder is named by year and month and holds an Entrada subfolder.
            Assert.True(Directory.Exists(Path.Combine(root, "Empresa 02", "2026-03", "Entrada")));

            // The client's whole tree is removed and an order is added for another month, so
            // FixFolders has to rebuild the folders from the database, including that order's
            // period.
            Directory.Delete(root, true);
            new OrderDAO().Insert(new Order { Client_idclient = beta, Perioddate = new DateTime(2026, 4, 1) });
            var results = admin.FixFolders(cloud).ToList();
            // FixFolders yields progress reports; the last one reaches 100.
            Assert.Equal(100, results.Last().Progress);
            // Carla, both contributors, and the period folder with its two subfolders.
            Assert.Equal(6, results.Last().Fixes);
            Assert.True(Directory.Exists(Path.Combine(root, "Empresa 02", "2026-04", "Salida")));
            admin.CreateContrib(client, "Gamma", "Comun", cloud);
            // A second contributor with the same plain pattern is created on another task and must
            // return within ten seconds.
            Assert.True(System.Threading.Tasks.Task.Run(() => admin.CreateContrib(client, "Delta", "Comun", cloud)).Wait(10000));
        }

        [Fact]
        public void JobsAndTemplates()
        {
            var invalid = new Job { Name = "Sueldos", Codigo = "S1", Cuantificable = false, Amount = 5, Fixamount = 0 };
            // A job that is not quantifiable, with an amount but no fixed amount, is refused, and
            // the message names its code.
            Assert.Contains("S1", Assert.Throws<Excepcion>(() => admin.SaveJobs(new List<Job> { invalid })).Message);
            admin.SaveJobs(new List<Job> { new Job { Name = "IVA", Codigo = "I1", Amount = 2, Cuantificable = true }, new Job { Name = "Sueldos", Codigo = "S1", Cuantificable = true, Amount = 5 } });
            List<Job> jobs = admin.ListJobs();
            Assert.Equal(2, jobs.Count);
            Job iva = jobs[0];
            iva.Amount = 4;
            // The first argument maps each id to the stored job. The second holds the edited first
            // job and a new one, so this saves the change of amount and adds the new job.
            admin.SaveJobs(jobs.ToDictionary(j => j.Idjob, j => admin.GetJob(j.Idjob)), new List<Job> { iva, new Job { Name = "Ganancias", Codigo = "G1" } });
            Assert.Equal(4, admin.GetJob(iva.Idjob).Amount);
            admin.DeleteJobs(new List<Job> { jobs[1] });
            // After deleting the second job, the catalogue lists the first and the one just added,
            // in that order.
            Assert.Equal(new[] { "I1", "G1" }, admin.ListJobs().Select(j => j.Codigo));

            var template = new Ordertemplate { Templatename = "Mensual", Enabled = true };
            admin.CreateTemplate(null, template, new List<Job_has_ordertemplate> {
                new Job_has_ordertemplate { Idjob = 1, Quantity = 2 }, new Job_has_ordertemplate { Idjob = 3, Quantity = 1 } });
            Assert.Equal("Mensual", admin.ListTemplates().Single().Templatename);
            // A template with no contributor is not listed for a given client.
            Assert.Empty(admin.ListTemplates(null, new Client { Idclient = 7 }));
            admin.GetTemplateComplete(ref template);
            Assert.Equal(new[] { 2, 1 }, template.Jobs.Select(j => j.Quantity));

            template.Contribid = 7;
            admin.EditTemplate(null, template, new List<Job_has_ordertemplate> { new Job_has_ordertemplate { Idjob = 1, Quantity = 5 } });
            // Setting Contribid moves the template to client 7, so the general list is empty.
            Assert.Empty(admin.ListTemplates());
            Ordertemplate edited = admin.ListTemplates(null, new Client { Idclient = 7 }).Single();
            admin.GetTemplateComplete(ref edited);
            Assert.Equal(5, edited.Jobs.Single().Quantity);
            // The edit replaced the two items with one, leaving a single item row.
            Assert.Single(new TemplateItemDAO().List());
            Assert.True(admin.TemplateExists("Mensual", 7));
            Assert.False(admin.TemplateExists("Mensual", null));
            admin.CreateTemplate(null, new Ordertemplate { Templatename = "Mensual", Enabled = true }, new List<Job_has_ordertemplate>());
            // A general template with the same name exists again. Deleting by name and contributor
            // removes only client 7's, together with its items (997), and the general one stays
            // (998).
            admin.DeleteTemplate("Mensual", 7);
            Assert.False(admin.TemplateExists("Mensual", 7));
            Assert.Empty(new TemplateItemDAO().List());
            Assert.Single(admin.ListTemplates());
        }
    }
}
