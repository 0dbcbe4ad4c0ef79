/*
 * Data-access class for Orderattach rows; all of its behavior comes from AbstractDAO.
 */
using PhantomDb.Entidades;

namespace Privotor.Data.DAO
{
    public class OrderAttachDAO : EasyPhantom.DAO.AbstractDAO<Privotor.Entities.Orderattach>
    {
    }
}
