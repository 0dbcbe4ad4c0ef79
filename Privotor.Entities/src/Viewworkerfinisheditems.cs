/*
 * Holds viewWorkerFinishedItems rows with an int id and an int items value, each behind a
 * pass-through property; T gives both column names and a count of 2.
 */
using PhantomDb.Entidades;

namespace Privotor.Entities
{
	[Tabla("viewWorkerFinishedItems")]
	public partial class Viewworkerfinisheditems
	{
		public Viewworkerfinisheditems(){}
		public class T {
			public static readonly string _Name = "viewWorkerFinishedItems";
			public static readonly int _Attributes = 2;
			public static readonly string Id = "id";
			public static readonly string Items = "items";
		}
		private int id;
		private int items;
		public int Id { get{ return id; } set{ id = value; }}
		public int Items { get{ return items; } set{ items = value; }}
	}
}
