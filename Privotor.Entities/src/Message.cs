using System;
using PhantomDb.Entidades;
using Privotor.Entities.Enums;
namespace Privotor.Entities
{
	[Tabla( "message" )]
	public class Message
    	{
		private int idmessage;

		private string text;

		private DateTime send_date;

		private Int16 state;

		private string sender;

		private string receiver;

		[Identificador(Autogenerado = true, Nombre = "idmessage")]
		public int Idmessage
		{
			get { return idmessage; }
			set { idmessage = value; }
		}

		public string Text
		{
			get { return text; }
			set { text = value; }
		}

		public DateTime Send_date
		{
			get { return send_date; }
			set { send_date = value; }
		}

		public Int16 State
		{
			get { return state; }
			set { state = value; }
		}

		public string Sender
		{
			get { return sender; }
			set { sender = value; }
		}

		public string Receiver
		{
			get { return receiver; }
			set { receiver = value; }
		}
		
		/// <summary>
		/// Indica si el mensaje ya fue visto o no. Devuelve true si el mensaje ya fue marcado
		/// como leido.
		/// </summary>
		[IgnorarAtributo]
		public bool IsViewed
		{
			// Reads only the ReceptorView bit, so the delete bits do not affect it.
			get { return ((state & (short)MessageState.ReceptorView) != 0); }
		}

		/// <summary>
		/// Marca un mensaje como leído
		/// </summary>
		public void SetViewed()
		{
			// Bitwise or yields int, so the result is converted back to Int16; setting a bit
			// already set changes nothing, and none of these setters clears a bit.
			state = Convert.ToInt16(state | (short)MessageState.ReceptorView);
		}
				
		/// <summary>
		/// Marca un mensaje como eliminado por el emisor
		/// </summary>
		public void SetSenderDeleted()
		{
			// SenderDelete marks the sender's deletion and ReceptorDelete the receiver's; e.g. state
			// 1 becomes 5 here.
			state = Convert.ToInt16(state | (short)MessageState.SenderDelete);
		}

		/// <summary>
		/// Marca un mensaje como eliminado por el receptor
		/// </summary>
		public void SetReceiverDeleted()
		{
			state = Convert.ToInt16(state | (short)MessageState.ReceptorDelete);
		}

		public class T
		{
			public T()
			{ }

			public static readonly string _Name = "message";
			public static readonly int _Attributes = 6;
			public static readonly string Idmessage = "idmessage";
			public static readonly string Text = "text";
			public static readonly string Send_date = "send_date";
			public static readonly string State = "state";
			public static readonly string Sender = "sender";
			public static readonly string Receiver = "receiver";
		}
	}
}
