/*
 * Data-access class for Log rows; all of its behavior comes from AbstractDAO.
 */
using PhantomDb.Entidades;

namespace Privotor.Data.DAO
{
    public class LogDAO : EasyPhantom.DAO.AbstractDAO<Privotor.Entities.Log>
    {
    }
}
