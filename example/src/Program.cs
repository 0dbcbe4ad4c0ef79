// Stands in for the host program (Privotor.UI), which is not part of this project: it starts the
// services as the host does, signs in, shows the user's orders and new notifications, plays the
// notification sound and signs out.
using System;
using System.IO;
using Common.Exceptions;
using Privotor.BL.Services;
using Privotor.Entities;
using Privotor.Entities.Enums;
using Privotor.Services;

namespace Privotor.UI
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            if (args.Length != 2)
            {
                Console.WriteLine("Uso: Privotor.UI.exe usuario contraseña");
                return 2;
            }
            Directory.CreateDirectory("Logs");

            var session = new SessionManager();
            try
            {
                session.Login(args[0], args[1]);
            }
            catch (Excepcion e)
            {
                Console.WriteLine(e.Message);
                return 1;
            }

            var notifications = new NotificationService();
            var users = new UserService(notifications);
            session.UpdateConnectionStatus(true);
            notifications.Init(session.UserId, users.ConnectionInterval * 1000);

            Console.WriteLine("Sesión iniciada: {0} ({1})", users.GetUserFullname(session.Logged), session.UserId);
            var orders = users.GetPPSsToSelect(session.Logged);
            Console.WriteLine("PPS: {0}", orders.Count);
            foreach (Order o in orders)
                Console.WriteLine("  PPS {0}  período {1:yyyy-MM}  {2}", o.Idorder, o.Perioddate, StatusOrder.ToString((OrderStatus)o.Statuss));
            var news = notifications.GetNewNotifications();
            Console.WriteLine("Notificaciones nuevas: {0}", news.Count);
            foreach (Notification n in news)
                Console.WriteLine("  {0}", n.Message);

            ISoundService sound = new SoundService();
            sound.Init();
            sound.Play(SoundAction.Notification);
            // Play returns at once; the sound is let finish before its stream is disposed.
            System.Threading.Thread.Sleep(1000);
            sound.Dispose();

            notifications.Dispose();
            session.Logout();
            Console.WriteLine("Sesión cerrada.");
            return 0;
        }
    }
}
