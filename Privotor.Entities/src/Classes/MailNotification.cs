namespace Privotor.Entities.Classes
{
	/// <summary>
	/// Notificación que se envía por mail; el título es el asunto del mail.
	/// </summary>
	public class MailNotification : Notification
	{
		public string Title { get; set; }

		public MailNotification(string asubject, string amessage)
		{
			Title = asubject;
			Message = amessage;
			Notifdate = System.DateTime.Now;
		}
	}
}
