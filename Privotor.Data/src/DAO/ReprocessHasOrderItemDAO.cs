/*
 * Data-access class for Reprocess_has_orderitem rows; all of its behavior comes from AbstractDAO.
 */
using PhantomDb.Entidades;

namespace Privotor.Data.DAO
{
    public class ReprocessHasOrderItemDAO : EasyPhantom.DAO.AbstractDAO<Privotor.Entities.Reprocess_has_orderitem>
    {
    }
}
