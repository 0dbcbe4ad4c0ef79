/*
 * Data-access class for Ordertemplate rows; all of its behavior comes from AbstractDAO.
 */
using PhantomDb.Entidades;

namespace Privotor.Data.DAO
{
	public class TemplateDAO : EasyPhantom.DAO.AbstractDAO<Privotor.Entities.Ordertemplate>
	{
	 }
}
