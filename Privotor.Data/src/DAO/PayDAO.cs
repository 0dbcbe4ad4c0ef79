/*
 * Data-access class for Transferto rows, the same entity that TransferToDAO handles.
 */
using PhantomDb.Entidades;

namespace Privotor.Data.DAO
{
	public class PayDAO : EasyPhantom.DAO.AbstractDAO<Privotor.Entities.Transferto>
	{
	 }
}
