/*
 * Drives the order workflow through the admin, client, supervisor, collaborator and user services.
 * OrderTestBase prepares an admin, a client user who is also the Contador of a contributor client
 * record, two collaborators, and a supervisor with a row in the supervisor table, plus two priced
 * jobs. CreateOrder then makes a two-item order as whoever logs in. The tests cover creating,
 * editing, repricing and finding orders, closing on finished items, supervision with rejection and
 * sending to the client, reprocess, and worker progress and ratings, and they check the
 * notifications and mails each step leaves.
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
    /// <summary>
    /// Users, a contributor and two jobs, and a helper that creates an order with two items.
    /// </summary>
    public abstract class OrderTestBase : DbTest
    {
        protected readonly AdminService admin = new AdminService();
        protected readonly ClientService client = new ClientService();
        protected readonly SupervisorService supervisor = new SupervisorService();
        protected readonly ColaboratorService colab = new ColaboratorService();
        protected readonly NotificationService notif = new NotificationService();
        protected readonly UserService users;
        /// <summary>
        /// These hold the generated keys of the contributor client record and of the two jobs,
        /// which CreateOrder and the tests read.
        /// </summary>
        protected readonly int contrib, job1, job2;

        protected OrderTestBase()
        {
            users = new UserService(notif);
            NewUser("adm", UserType.Admin);
            NewUser("cli", UserType.Client);
            NewUser("colab", UserType.Colaborator);
            NewUser("colab2", UserType.Colaborator);
            NewUser("sup", UserType.Supervisor);
            new SupervisorDAO().Insert(new Supervisor { User_iduser = "sup" });
            new ContadorDAO().Insert(new Contador { User_iduser = "cli", Folder = "Carla" });
            contrib = new ClientDAO().Insert(new Client { Name = "Acme", Contador = "cli", Folder = "Acme" }).Idclient;
            job1 = new JobDAO().Insert(new Job { Name = "Balance", Codigo = "B1", Amount = 10, Fixamount = 2, Cuantificable = true }).Idjob;
            job2 = new JobDAO().Insert(new Job { Name = "IVA", Codigo = "I1", Amount = 5 }).Idjob;
        }

        protected Order CreateOrder(string user)
        {
            // Item a comes to 10 + 3 × 2 = 16 and item b to 5 + 1 × 0 = 5, the subtotals the tests
            // expect.
            var items = new Dictionary<string, Orderitem>
            {
                { "a", new Orderitem { Job_idjob = job1, Quantity = 3, Amount = 10, Fixamount = 2, Statuss = (short)OrderItemStatus.Unstarted } },
                { "b", new Orderitem { Job_idjob = job2, Quantity = 1, Amount = 5, Statuss = (short)OrderItemStatus.Unstarted } }
            };
            // The order is created as the logged-in user, with an estimated date five days out
            // that each item takes over.
            return admin.CreateOrder(Login(user), new Order
            {
                Client_idclient = contrib, Creationdate = DateTime.Now, Perioddate = new DateTime(2026, 3, 1),
                Estimateddate = DateTime.Today.AddDays(5), Modulevalue = 10, Modulevalue2 = 15
            }, items);
        }

        protected List<Orderitem> Items(Order order)
        {
            // Rereads the order's items, so tests see the stored values rather than the objects
            // they built.
            return client.ListPPSItems(order);
        }
    }

    // Orders, supervision, reprocess, ratings.
    public class OrderTests : OrderTestBase
    {
        [Fact]
        public void CreateEditAndFindOrders()
        {
            Order order = CreateOrder("cli");
            Assert.True(order.Idorder > 0);
            List<Orderitem> items = Items(order);
            Assert.Equal(new[] { 16f, 5f }, items.Select(i => i.Subtotal));
            Assert.All(items, i => Assert.Equal(DateTime.Today.AddDays(5), i.Estimateddate));
            // An order created by the client notifies the admin with an OrderCreated notice naming
            // the client record; one created by the admin adds no notice.
            Notification created = new NotificationDAO().List().Single();
            Assert.Equal("adm", created.User_iduser);
            Assert.Equal((short)NotificationType.OrderCreated, created.Type);
            Assert.Contains("Acme", created.Message);
            CreateOrder("adm");
            Assert.Single(new NotificationDAO().List());

            // The first item stays with a new quantity, the second is dropped and a third is added.
            items[0].Quantity = 5;
            // Item a is kept with quantity 5, giving 10 + 5 × 2 = 20. Item b is left out and so
            // removed. New item c, quantity 2 at amount 5 with no fixamount, totals 5 and starts
            // Unstarted.
            var kept = new Dictionary<string, Orderitem> { { "a", items[0] }, { "c", new Orderitem { Job_idjob = job2, Quantity = 2, Amount = 5 } } };
            client.SaveOrder(users.GetUser("adm"), order, kept);
            items = Items(order);
            Assert.Equal(new[] { 20f, 5f }, items.Select(i => i.Subtotal));
            Assert.Equal((short)OrderItemStatus.Unstarted, items[1].Statuss);
            Assert.Equal(new[] { "B1", "I1" }, items.Select(i => client.GetJobCode(i.Job_idjob)));

            // After job2's price rises to 7, UpdatePrice gives item c 7 + 2 × 0 = 7, and the
            // reread shows the new subtotal was saved.
            new JobDAO().ExecuteQuery("UPDATE job SET amount=7 WHERE idjob=" + job2);
            Assert.Equal(7f, client.UpdatePrice(items[1]).Subtotal);
            Assert.Equal(7f, Items(order)[1].Subtotal);

            supervisor.AssignColaboratorToOrderItem(items[0].Idorderitem, "colab", DateTime.Today);
            // A collaborator sees only orders holding an item assigned to him, while the admin
            // sees both open orders.
            Assert.Equal(new[] { order.Idorder }, users.GetPPSsToSelect(users.GetUser("colab")).Select(o => o.Idorder));
            Assert.Equal(2, users.GetPPSsToSelect(users.GetUser("adm"), OrderStatus.Openned).Count);
            // The list has one id per item, with null where no collaborator is assigned.
            Assert.Equal(new[] { "colab", null }, client.ListColaboratorsIdFromOrder(order));
            List<Order> all = users.GetPPSsToSelect(users.GetUser("adm"));
            // FilterOrders matches the order id as text and the period as year-month; both orders
            // share a period, and another month matches none.
            Assert.Equal(order.Idorder, users.FilterOrders(all, order.Idorder.ToString()).First().Idorder);
            Assert.Equal(2, users.FilterOrders(all, "2026-03").Count);
            Assert.Empty(users.FilterOrders(all, "2025-01"));
            Assert.Equal(order.Idorder, users.GetPPS(order.Idorder).Idorder);
            Assert.Equal(2, users.ListPPSItems().Count);
        }

        [Fact]
        public void SaveOrderClosesAnOrderWhoseItemsAreAllFinished()
        {
            Order order = CreateOrder("adm");
            var items = Items(order);
            // Each item is marked Finished and saved before SaveOrder, which then sets the order
            // to Closed.
            items.ForEach(i => { i.Statuss = (short)OrderItemStatus.Finished; colab.SaveJobStatus(i); });
            client.SaveOrder(users.GetUser("adm"), order, items.ToDictionary(i => i.Idorderitem.ToString()));
            Assert.Equal((short)OrderStatus.Closed, users.GetPPS(order.Idorder).Statuss);
        }

        [Fact]
        public void SupervisionWorkflow()
        {
            string pickup = NewFolder("mail");
            MailService mail = Mail(pickup);
            // The supervisor service gets the mail service and the shared notification service,
            // which carry the assignment and rejection notices checked further on.
            supervisor.Init(mail, notif);
            Order order = CreateOrder("adm");
            User sup = users.GetUser("sup");

            // Assigning creates the OrderAssignedToSupervisor notice and the PPS Asignada mail to
            // sup checked below.
            supervisor.AssignPPSToSupervisor(sup, order);
            Assert.True(supervisor.IsPPSAssigned("sup", order.Idorder));
            Assert.False(supervisor.IsPPSAssigned("adm", order.Idorder));
            Assert.Single(supervisor.FilterOnlyAssignedOrders("sup", users.GetPPSsToSelect(users.GetUser("adm"))));
            // The info text counts assigned orders; the admin, with none, gets 0.
            Assert.Equal("PPSs asignadas: 1", supervisor.GetSupervisorInfo(sup));
            Assert.Equal("PPSs asignadas: 0", supervisor.GetSupervisorInfo(users.GetUser("adm")));
            Assert.Equal("Nsup Lsup", supervisor.GetSupervisorName("sup"));
            Assert.Equal(new[] { "sup" }, supervisor.ListSupervisors().Select(u => u.Iduser));
            Assert.Equal(new[] { "colab", "colab2" }, supervisor.ListCollaborators().Select(u => u.Iduser));
            Assert.Equal(new[] { "colab2" }, supervisor.FindCollaborators("colab2").Select(u => u.Iduser));
            Assert.Equal(new[] { "cli" }, supervisor.ListEnabledClients().Select(u => u.Iduser));
            Assert.Equal(contrib, supervisor.ListPPSsIdAndClient().Single().Client_idclient);
            Assert.Equal((short)NotificationType.OrderAssignedToSupervisor, new NotificationDAO().Get("user_iduser='sup'").Type);

            List<Orderitem> items = supervisor.GetJobsFromOrder(order.Idorder);
            // Worker is empty until a collaborator is assigned.
            Assert.Null(items[0].Worker);
            supervisor.AssignColaboratorToOrderItem(items[0].Idorderitem, "colab", DateTime.Today.AddDays(2));
            supervisor.AssignColaboratorToOrderItem(items[1].Idorderitem, "colab2", DateTime.Today.AddDays(2));
            Assert.Equal("colab", supervisor.GetJobsFromOrder(order.Idorder)[0].Worker);
            // The collaborator's view of the order lists only that collaborator's item.
            Assert.Equal(items[0].Idorderitem, colab.GetJobsFromOrder(order.Idorder, "colab").Single().Idorderitem);
            Assert.True(colab.IsWorkingOnOrder("colab", order.Idorder));
            Assert.Equal(new[] { "colab", "colab2" }, supervisor.ListColabIdsFromPPS(order.Idorder).OrderBy(s => s));
            Assert.Equal(2, supervisor.ListColabsInfoFromPPS(order.Idorder).Count);
            Assert.Equal(1, supervisor.CountOrders("colab"));
            Assert.Equal("B1", supervisor.ListPPSJobAndItems(order.Idorder)[0].Job.Codigo);
            // WorkerName joins the collaborator's name and last name as NewUser set them.
            Assert.Equal("Ncolab Lcolab", supervisor.ListPPSJobAndItemsReprocess(Login("sup"), users, order.Idorder)[0].WorkerName);

            // Rejecting sets the order to Rejected and stores the message as reject details. It
            // also writes two RejectPPS notices dated today and mails the client and the admin.
            supervisor.RejectPPS(sup, order, "Faltan datos");
            Assert.Equal((short)OrderStatus.Rejected, users.GetPPS(order.Idorder).Statuss);
            Assert.True(supervisor.ExistsReject(order));
            Assert.Equal("Faltan datos", client.GetRejectDetails(order).Message);
            List<Order> all = new OrderDAO().List();
            // With the last flag false the rejected order is filtered out; true keeps it.
            Assert.Empty(users.FilterOrders(all, "", false, true, false));
            Assert.Single(users.FilterOrders(all, "", false, true, true));
            List<Notification> rejects = new NotificationDAO().List("type=" + (short)NotificationType.RejectPPS);
            Assert.Equal(2, rejects.Count);
            Assert.All(rejects, n => Assert.Equal(DateTime.Today, n.Notifdate.Date));

            // Sending to the client after the rejection sets Accepted, stamps Accepteddate with
            // the current time and notifies cli.
            supervisor.SendPPSToClient(order);
            Order sent = new OrderDAO().Get(new Order { Idorder = order.Idorder });
            Assert.Equal((short)OrderStatus.Accepted, sent.Statuss);
            Assert.True(sent.Accepteddate > DateTime.Now.AddMinutes(-1));
            Assert.Equal("cli", new NotificationDAO().Get("type=" + (short)NotificationType.OrderSentToClient).User_iduser);

            // The pickup folder is read after the mail service stops.
            mail.Stop();
            string[] mails = Directory.GetFiles(pickup).Select(File.ReadAllText).ToArray();
            Assert.Single(mails, m => m.Contains("Subject: PPS Asignada") && m.Contains("sup@example.com"));
            Assert.Single(mails, m => m.Contains("Subject: PPS Rechazada") && m.Contains("cli@example.com"));
            Assert.Single(mails, m => m.Contains("Subject: PPS Rechazada") && m.Contains("adm@example.com"));
        }

        [Fact]
        public void ReprocessSendsItemsBackAndNotifiesEachWorkerOnce()
        {
            Order order = CreateOrder("adm");
            List<Orderitem> items = Items(order);
            foreach (var i in items)
            {
                // Each item is assigned to colab and saved as Finished before the reprocess.
                supervisor.AssignColaboratorToOrderItem(i.Idorderitem, "colab", DateTime.Today);
                i.Worker = "colab";
                i.Statuss = (short)OrderItemStatus.Finished;
                colab.SaveJobStatus(i);
            }
            Assert.False(supervisor.HasReprocess(order.Idorder));
            // Reprocessing stores one reprocess in state Created with a link row per item and sets
            // every item back to Unstarted. Since both items belong to colab, it sends a single
            // Reprocess notification.
            supervisor.ReprocessPPS(order.Idorder, items, "Revisar");
            Reprocess r = supervisor.GetReprocessFromPPS(order.Idorder);
            Assert.Equal("Revisar", r.Description);
            Assert.Equal((short)ReprocessState.Created, r.Statuss);
            Assert.Equal(2, new ReprocessHasOrderItemDAO().List().Count);
            Assert.All(Items(order), i => Assert.Equal((short)OrderItemStatus.Unstarted, i.Statuss));
            Assert.Equal((short)NotificationType.Reprocess, new NotificationDAO().List().Single().Type);
            Assert.True(supervisor.HasReprocess(order.Idorder));
            // Only a collaborator with an item in the reprocess sees it.
            Assert.True(colab.HasReprocess("colab", order.Idorder));
            Assert.False(colab.HasReprocess("colab2", order.Idorder));
            Assert.Equal(r.Idreprocess, colab.GetReprocessFromPPS(users.GetUser("colab"), order.Idorder).Idreprocess);
            Assert.Equal("Revisar", colab.GetReprocess(r.Idreprocess).Description);
        }

        [Fact]
        public void WorkerProgressAndRatings()
        {
            Order order = CreateOrder("adm");
            List<Orderitem> items = Items(order);
            items.ForEach(i => supervisor.AssignColaboratorToOrderItem(i.Idorderitem, "colab", DateTime.Today.AddDays(1)));
            items[0].Statuss = (short)OrderItemStatus.Finished;
            colab.SaveJobStatus(items[0]);
            var progress = supervisor.GetWorkerProgress("colab");
            // colab has one order with two items, one of them finished, so real progress is 1 of 2
            // = 50 percent; the estimate stays below that.
            Assert.Equal(1, progress.Orders);
            Assert.Equal(2, progress.Items);
            Assert.Equal(50f, progress.RealProgress);
            Assert.True(progress.EstimatedProgress < 50);
            // A collaborator with no assigned items reports zero items.
            Assert.Equal(0, supervisor.GetWorkerProgress("colab2").Items);

            supervisor.QualifyColaborator("sup", "colab", order.Idorder, 4, "Bien");
            // A second rating by the same supervisor for the same collaborator and order replaces
            // the first.
            supervisor.QualifyColaborator("sup", "colab", order.Idorder, 5, "Muy bien");
            // A 300-character note is rejected with an Excepcion, and the stored rating stays 5.
            Assert.Throws<Excepcion>(() => supervisor.QualifyColaborator("sup", "colab", order.Idorder, 3, new string('x', 300)));
            var rating = supervisor.GetCalification("sup", "colab", order.Idorder);
            Assert.Equal(5, rating.Calification);
            Assert.Equal("Muy bien", rating.Note);
            // A pair that was never rated gives null.
            Assert.Null(supervisor.GetCalification("sup", "colab2", order.Idorder));
        }
    }
}
