/*
 * Data-access class for Payrequest rows; all of its behavior comes from AbstractDAO.
 */
using PhantomDb.Entidades;

namespace Privotor.Data.DAO
{
	public class PayrequestDAO : EasyPhantom.DAO.AbstractDAO<Privotor.Entities.Payrequest>
	{
	 }
}
