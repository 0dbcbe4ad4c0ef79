using System;

namespace Privotor.Entities.Enums
{
	/// <summary>
	/// Codes are sparse (12, 21, 22, 30) and stored as Int16; add new ones without reusing a
	/// number.
	/// </summary>
	public class UserHistoryType
    {
		/// <summary>
		/// Se eliminó a un usuario
		/// </summary>
		public const Int16 UserDelete = 12;

		/// <summary>
		/// Se editó un traslado real
		/// </summary>
		public	const Int16 EditTranster = 21;

		/// <summary>
		/// Se eliminó un traslado real
		/// </summary>
		public const Int16 DeleteTransfer = 22;

		/// <summary>
		/// Corresponde al pago a un colaborador que se genera automáticamente.
		/// </summary>
		public const Int16 ColabPay = 30;
	}
}
