/*
 * Data-access class for Rejectedorder rows; all of its behavior comes from AbstractDAO.
 */
using PhantomDb.Entidades;

namespace Privotor.Data.DAO
{
    public class RejectedOrderDAO : EasyPhantom.DAO.AbstractDAO<Privotor.Entities.Rejectedorder>
    {
    }
}
