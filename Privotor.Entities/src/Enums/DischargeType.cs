using System;

namespace Privotor.Entities.Enums
{
	/// <summary>
	/// Int16 constants rather than an enum, so codes assign to Int16 fields without a cast; they
	/// are stored, so never renumber them.
	/// </summary>
	public class DischargeType
	{
		/// <summary>
		/// Descarga de tipo pedido.
		/// </summary>
		public const Int16 Order = 0;

		/// <summary>
		/// Descarga de tipo libre asignada por el contador.
		/// </summary>
		public const Int16 Other = 1;

		/// <summary>
		/// Cuando un cliente quiere usar un módulo de ERP y se le descargan los créditos.
		/// </summary>
		public const Int16 Erp = 2;

		/// <summary>
		/// Devolución de dinero al cliente.
		/// </summary>
		public const Int16 RefoundMoney = 3;
	}
}
