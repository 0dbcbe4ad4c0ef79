/*
 * Tests the collaborator's side of orders and the money that follows. It builds on OrderTestBase,
 * whose orders have two items, and on its users adm, colab, colab2 and cli. The tests cover what
 * an assigned collaborator can see and save, and how archiving a finished order charges the
 * client's credit and how reopening refunds it. They also cover paying a collaborator for archived
 * orders and then editing or deleting that transfer. Amounts trace back to 21 modules per order at
 * the internal rate of 10 and the external rate of 15.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Common.Exceptions;
using Privotor.Data.DAO;
using Privotor.Entities;
using Privotor.Entities.Enums;
using Privotor.Services.Results;
using Xunit;

namespace Privotor.Tests
{
    // The collaborator's work, conforming orders and client credit, paying collaborators.
    public class WorkTests : OrderTestBase
    {
        /// <summary>
        /// An order whose two items (subtotals 16 and 5) are assigned to colab and finished.
        /// </summary>
        private Order FinishedOrder()
        {
            // Each item is assigned to colab and saved as finished through the collaborator
            // service before the whole order is saved.
            Order order = CreateOrder("adm");
            foreach (Orderitem i in Items(order))
            {
                supervisor.AssignColaboratorToOrderItem(i.Idorderitem, "colab", DateTime.Today);
                i.Statuss = (short)OrderItemStatus.Finished;
                colab.SaveJobStatus(i);
            }
            // SaveOrder takes the items keyed by their id as a string.
            client.SaveOrder(users.GetUser("adm"), users.GetPPS(order.Idorder), Items(order).ToDictionary(i => i.Idorderitem.ToString()));
            // The order is reloaded because saving changes its stored status, which callers check
            // as Closed.
            return new OrderDAO().Get(new Order { Idorder = order.Idorder });
        }

        [Fact]
        public void CollaboratorSeesAndFinishesTheirWork()
        {
            Order order = CreateOrder("adm");
            // A second, unassigned order shows that the lists below return only orders with
            // colab's items.
            CreateOrder("adm");
            Orderitem item = Items(order)[0];
            supervisor.AssignColaboratorToOrderItem(item.Idorderitem, "colab", DateTime.Today);
            Assert.Equal(new[] { order.Idorder }, colab.ListAssignedPPSs("colab").Select(o => o.Idorder));
            Assert.Equal(new[] { order.Idorder }, colab.ListOrders("colab").Select(o => o.Idorder));
            Assert.Single(colab.FilterOnlyAssignedOrders("colab", new OrderDAO().List()));
            Assert.True(colab.HasPPSAssigned("colab", order.Idorder));
            Assert.False(colab.HasPPSAssigned("colab2", order.Idorder));
            Assert.Equal(new[] { "B1" }, colab.ListPPSItems(order.Idorder, "colab").Select(j => j.Codigo));
            // Items are filtered by collaborator, so colab2 sees none. Passing null to
            // ListOrderItems at 472 returns both items.
            Assert.Empty(colab.ListPPSItems(order.Idorder, "colab2"));
            Assert.Equal(2, colab.ListOrderItems(order.Idorder, null).Count);
            Assert.Equal(new[] { "Carla/Acme" }, colab.GetEnabledFtpFolders("colab"));

            item = colab.GetOrderItem(item.Idorderitem);
            item.Statuss = (short)OrderItemStatus.Finished;
            item.Enddate = DateTime.Today;
            item.Quantity = 99;
            colab.SaveJobStatus(item);
            item = colab.GetOrderItem(item.Idorderitem);
            Assert.Equal((short)OrderItemStatus.Finished, item.Statuss);
            Assert.Equal(DateTime.Today, item.Enddate);
            // SaveJobStatus stores the status and end date but not the quantity, which stays 3
            // despite being set to 99.
            Assert.Equal(3, item.Quantity);

            new OrderAttachHasWorkerDAO().Insert(new Orderattach_has_worker { Orderattach_file = "a.pdf", Orderattach_order_idorder = order.Idorder, Worker_user_iduser = "colab" });
            // An attachment linked to colab counts as not yet downloaded for that order, but only
            // for colab.
            Assert.True(colab.HasUndownloadedFiles("colab", order.Idorder));
            Assert.False(colab.HasUndownloadedFiles("colab2", order.Idorder));

            // Viewing writes three Extra rows per collaborator and order: _viewed set to "1",
            // _viewed_dt kept from the first view, and _access refreshed on every view.
            colab.ViewPPS("colab", order.Idorder);
            var extras = new ExtraDAO();
            string first = extras.Get(new Extra { Idextra = "wf_pps_" + order.Idorder + "_viewed_dt", User_iduser = "colab" }).Value;
            string access = extras.Get(new Extra { Idextra = "wf_pps_" + order.Idorder + "_access", User_iduser = "colab" }).Value;
            // The 20 ms pause lets the second view's access time differ from the first.
            System.Threading.Thread.Sleep(20);
            colab.ViewPPS("colab", order.Idorder);
            Assert.Equal(3, extras.List().Count);
            Assert.Equal("1", extras.Get(new Extra { Idextra = "wf_pps_" + order.Idorder + "_viewed", User_iduser = "colab" }).Value);
            Assert.Equal(first, extras.Get(new Extra { Idextra = "wf_pps_" + order.Idorder + "_viewed_dt", User_iduser = "colab" }).Value);
            Assert.NotEqual(access, extras.Get(new Extra { Idextra = "wf_pps_" + order.Idorder + "_access", User_iduser = "colab" }).Value);

            int bank = new BankDAO().Insert(new Bank { Name = "Galicia", Enabled = true }).Idbank;
            new WorkerDAO().Insert(new Worker { User_iduser = "colab", Bank_idbank = bank, Cbu = "123" });
            Assert.Equal("Galicia", colab.GetBankName(colab.GetColaborator("colab").Bank_idbank));
        }

        [Fact]
        public void ConformingChargesTheClientAndReopeningGivesItBack()
        {
            admin.ChargeMoneyToClient("adm", "cli", 1000, null);
            // A zero charge is refused, and the balance stays at the first charge of 1000.
            Assert.Throws<Excepcion>(() => admin.ChargeMoneyToClient("adm", "cli", 0, null));
            Assert.Equal(1000f, client.GetCurrentMoney("cli"));

            Order open = CreateOrder("adm");
            Assert.Throws<Excepcion>(() => client.ArchiveOrder(open));
            Order order = FinishedOrder();
            Assert.Equal((short)OrderStatus.Closed, order.Statuss);
            // Forces the open order's status through raw SQL; archiving still fails because its
            // items are not finished.
            new OrderDAO().ExecuteQuery("UPDATE `order` SET statuss=1 WHERE idorder=" + open.Idorder);
            Assert.Contains("no está finalizado", Assert.Throws<Excepcion>(() => client.ArchiveOrder(open)).Message);

            // Init gives the client service the notification service, so archiving notifies the
            // client (checked at 525).
            client.Init(null, notif);
            client.ArchiveOrder(order);
            Order archived = new OrderDAO().Get(new Order { Idorder = order.Idorder });
            Assert.Equal((short)OrderStatus.Archived, archived.Statuss);
            Assert.Equal(21f, archived.Conformedvalue);
            // Archiving records 21 modules (subtotals 16 + 5) and charges 21 × 15 = 315, leaving
            // 685.
            Assert.Equal(1000f - 21 * 15, client.GetCurrentMoney("cli"));
            Assert.Equal("cli", new NotificationDAO().List().Single().User_iduser);

            List<ClientCCItem> cc = client.GenerateClientCC("cli", users);
            Assert.Equal(2, cc.Count);
            Assert.Equal(1000f, cc[0].Debe);
            Assert.Equal(0f, cc[0].Haber);
            // The current account lists the 1000 credit in Debe, then the 315 archive charge in
            // Haber.
            Assert.Equal(315f, cc[1].Haber);
            Assert.Equal("Acme", cc[1].Contribuyente);
            Assert.Equal("Ncli Lcli", cc[1].Cliente);
            Assert.Single(admin.ListCreditCharges(DateTime.Today, DateTime.Today));
            // A null start date with an end of yesterday excludes today's charge.
            Assert.Empty(admin.ListCreditCharges(null, DateTime.Today.AddDays(-1)));
            Assert.Single(admin.ListCreditDischarges());

            // Reopening deletes the discharge, restores the 1000 balance and sets the order back
            // to Openned.
            admin.ReopenArchivedPPS(archived);
            Assert.Empty(admin.ListCreditDischarges());
            Assert.Equal(1000f, client.GetCurrentMoney("cli"));
            Assert.Equal((short)OrderStatus.Openned, users.GetPPS(order.Idorder).Statuss);
        }

        [Fact]
        public void PayingCollaborators()
        {
            Order order = FinishedOrder();
            // 21 modules cost 210 at the internal rate of 10 and 315 at the external rate of 15.
            // Only colab, who did the items, is owed the 210.
            Assert.Equal(210f, users.GetPPSIntCost(order.Idorder));
            Assert.Equal(315f, users.GetPPSExtCost(order.Idorder));
            Assert.Equal(21f, users.GetPPSModCost(order.Idorder));
            Assert.Equal(210f, colab.GetPPSCostToPay(order.Idorder, "colab"));
            Assert.Equal(0f, colab.GetPPSCostToPay(order.Idorder, "colab2"));
            Assert.False(admin.PPSNotPayed(order));
            client.ArchiveOrder(order);
            // An order counts as unpaid only once archived.
            Assert.True(admin.PPSNotPayed(order));
            Assert.Equal(new[] { "colab" }, admin.ListNotPayedColaborators().Select(u => u.Iduser));
            Assert.False(colab.IsPPSPayed("colab", order.Idorder));

            // Each order passed to PayToColaborator carries its amount in Tag, here the full 210.
            order.Tag = 210f;
            admin.PayToColaborator(Login("adm"), "colab", new List<Order> { order }, "", 210, "pago.pdf");
            Assert.False(admin.PPSNotPayed(order));
            Assert.Empty(admin.ListNotPayedColaborators());
            Assert.True(colab.IsPPSPayed("colab", order.Idorder));
            Assert.Equal(UserHistoryType.ColabPay, new UserHistoryDAO().List().Single().M_type);

            List<CCItem> cc = colab.ListCCItems("colab", true);
            // The payment line comes before the order line, with the order id in both
            // descriptions.
            Assert.Equal(new[] { "Pago PPS(s): " + order.Idorder, "PPS " + order.Idorder }, cc.Select(c => c.Description));
            Assert.Equal(210f, cc[1].Debe);
            Assert.Equal(210f, cc[0].Haber);
            Assert.Equal(210f, colab.ListCCItems("colab", false)[1].Haber);
            // The grid shows amounts as strings with two decimals.
            Assert.Equal("210.00", colab.ListCCGridItems("colab", true)[1].Debe);

            Transferto transfer = admin.ListTransfersTo("colab").Single();
            Assert.Equal("pago.pdf", colab.GetTransferUrl(transfer.Idtransfer));
            Assert.Single(admin.ListTransfers(DateTime.Today, DateTime.Today));
            admin.CorrectPay(Login("adm"), "colab", transfer, true, 200, "");
            // The list is reset before it is read again, so the corrected amount of 200 shows.
            colab.ResetCCItemsList();
            Assert.Equal(200f, colab.ListCCItems("colab", true)[0].Haber);
            // Passing false deletes the transfer, leaving the order unpaid again.
            admin.CorrectPay(Login("adm"), "colab", transfer, false, 200, "");
            Assert.Empty(admin.ListTransfersTo("colab"));
            Assert.True(admin.PPSNotPayed(order));
            // Each pay action adds one history row: the payment, the edit and the deletion, in
            // that order.
            Assert.Equal(new short[] { UserHistoryType.ColabPay, UserHistoryType.EditTranster, UserHistoryType.DeleteTransfer },
                new UserHistoryDAO().List().Select(h => h.M_type));
        }
    }
}
