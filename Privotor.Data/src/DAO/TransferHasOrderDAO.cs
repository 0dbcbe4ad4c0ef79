/*
 * Data-access class for Transferto_has_order rows; all of its behavior comes from AbstractDAO.
 */
using PhantomDb.Entidades;

namespace Privotor.Data.DAO
{
    public class TransferHasOrderDAO : EasyPhantom.DAO.AbstractDAO<Privotor.Entities.Transferto_has_order>
    {
    }
}
