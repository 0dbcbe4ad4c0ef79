/*
 * Data-access class for Orderattach_has_worker rows; all of its behavior comes from AbstractDAO.
 */
using PhantomDb.Entidades;

namespace Privotor.Data.DAO
{
    public class OrderAttachHasWorkerDAO : EasyPhantom.DAO.AbstractDAO<Privotor.Entities.Orderattach_has_worker>
    {
    }
}
