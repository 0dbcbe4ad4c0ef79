/*
 * Tests currency handling and the life of a client's pay alert. The constructor seeds two admins,
 * a client with a Contador row, two USD rates (yesterday 900, today 1000) and one older EUR rate.
 * One test checks which rate is treated as current and how amounts convert to pesos and modules.
 * The others send an alert and follow it through its validation, storage, admin notifications and
 * mail, then its acceptance, which credits the client, or its rejection, which notifies the client
 * instead.
 */
using System;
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
    // Pay alerts and currencies.
    public class PayTests : DbTest
    {
        private readonly NotificationService notif = new NotificationService();
        private readonly UserService users;
        private readonly ClientService client = new ClientService();
        private readonly AdminService admin = new AdminService();

        public PayTests()
        {
            // UserService gets the same NotificationService that the tests later pass to
            // SendPayAlert, so notifications from both paths go through one instance.
            users = new UserService(notif);
            NewUser("adm", UserType.Admin);
            NewUser("adm2", UserType.Admin);
            NewUser("cli", UserType.Client);
            new ContadorDAO().Insert(new Contador { User_iduser = "cli" });
            var money = new MoneyDAO();
            money.Insert(new Money { Idmoney = "USD", Name = "Dólar", Symbol = "U$S", Modules = 900, Updated = DateTime.Today.AddDays(-1) });
            // The two USD rows share an Idmoney and differ only in Updated, so GetMoney("USD") at
            // 44 must pick today's row with 1000 modules.
            money.Insert(new Money { Idmoney = "USD", Name = "Dólar", Symbol = "U$S", Modules = 1000, Updated = DateTime.Today });
            money.Insert(new Money { Idmoney = "EUR", Name = "Euro", Symbol = "€", Modules = 1100, Updated = DateTime.Today.AddDays(-2) });
        }

        private void Alert(float amount, string code)
        {
            // Passes no mail service, so the alert is validated, stored and notified without
            // sending mail; the currency, method and note are fixed and only the amount and bank
            // code vary.
            client.SendPayAlert(users, notif, null, users.GetUser("cli"), DateTime.Today, amount, "USD", "Transferencia", code, "pago");
        }

        [Fact]
        public void CurrenciesAndModules()
        {
            // One value per currency, the newest row's. Ordering by Idmoney puts EUR first, giving
            // 1100 then 1000.
            Assert.Equal(new[] { 1100f, 1000f }, users.ListLastestMoneys().OrderBy(m => m.Idmoney).Select(m => m.Modules));
            Money usd = users.GetMoney("USD");
            Assert.Equal(DateTime.Today, usd.Updated);
            // 2.5 units at today's USD rate of 1000 give 2500 pesos.
            Assert.Equal(2500f, users.ToPesos(usd, 2.5f));
            var options = new OptionsService();
            Assert.Equal(15f, users.GetModExt(options));
            Assert.Equal(10f, users.GetModInt(options));
            // Agrees with 10 × 1000 / 15 (the external modifier) = 666.7, rounded to 667.
            Assert.Equal(667, users.CalculateModules(options, usd, 10));
        }

        [Fact]
        public void AlertIsValidatedStoredAndAccepted()
        {
            Assert.Contains("Banco o usuario de paypal", Assert.Throws<Excepcion>(() => Alert(10, "")).Message);
            Assert.Contains("Monto", Assert.Throws<Excepcion>(() => Alert(0, "Galicia")).Message);
            // Neither refused alert leaves a stored row.
            Assert.Empty(admin.ListUnresolvedPayAlerts());

            string pickup = NewFolder("mail");
            MailService mail = Mail(pickup);
            client.SendPayAlert(users, notif, mail, users.GetUser("cli"), DateTime.Today, 10, "USD", "Transferencia", "Galicia", "pago");
            mail.Stop();
            Payrequest alert = admin.ListUnresolvedPayAlerts().Single();
            // The alert keeps the date of the rate it used, which is today's USD row and not
            // yesterday's.
            Assert.Equal(DateTime.Today, alert.Money_updated);
            Assert.Equal("Galicia", client.GetAlert(alert.Idpayrequest).Methodcode);
            var notifications = new NotificationDAO().List();
            // Each admin gets one notification, and each notification's Other field carries the
            // alert id.
            Assert.Equal(new[] { "adm", "adm2" }, notifications.Select(n => n.User_iduser).OrderBy(s => s));
            Assert.All(notifications, n => Assert.Equal(alert.Idpayrequest.ToString(), n.Other));
            // Two mail files, the same as the number of admins notified.
            Assert.Equal(2, Directory.GetFiles(pickup).Length);

            admin.AcceptAndResolvePay(users, users.GetUser("adm"), alert);
            // 10 USD at 1000 becomes a 10000-peso balance.
            Assert.Equal(10000f, client.GetCurrentMoney("cli"));
            Payrequest resolved = admin.ListResolvedPayAlerts().Single();
            Assert.Equal("adm", resolved.User_resolver);
            // The resolved alert points to the single credit charge that acceptance created.
            Assert.Equal(new CreditChargeDAO().List().Single().Idcreditcharge, resolved.Charge);
            // Accepting marks every notification, including the admins' alert notices, as viewed.
            Assert.All(new NotificationDAO().List(), n => Assert.Equal(1, n.Viewed));
        }

        [Fact]
        public void RejectedAlertNotifiesTheClient()
        {
            Alert(10, "Galicia");
            Payrequest alert = admin.ListUnresolvedPayAlerts().Single();
            admin.RejectPay(users, users.GetUser("adm"), alert, "No se acreditó");
            Payrequest resolved = client.GetAlert(alert.Idpayrequest);
            Assert.True(resolved.Resolved);
            Assert.Equal("No se acreditó", resolved.Resolvenote);
            Assert.Equal(0, resolved.Charge);
            Notification n = new NotificationDAO().Get("user_iduser='cli'");
            Assert.Equal((short)NotificationType.PayRejected, n.Type);
            // The client's rejection notice starts unviewed.
            Assert.Equal(0, n.Viewed);
            Assert.Equal(0f, client.GetCurrentMoney("cli"));
        }
    }
}
