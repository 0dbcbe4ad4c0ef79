/*
 * Data-access class for Creditdischarge rows; all of its behavior comes from AbstractDAO.
 */
using PhantomDb.Entidades;

namespace Privotor.Data.DAO
{
	public class CreditDischargeDAO : EasyPhantom.DAO.AbstractDAO<Privotor.Entities.Creditdischarge>
	{
	 }
}
