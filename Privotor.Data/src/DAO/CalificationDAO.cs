/*
 * Data-access class for Supervisor_califica_worker rows; all of its behavior comes from
 * AbstractDAO.
 */
using PhantomDb.Entidades;

namespace Privotor.Data.DAO
{
    public class CalificationDAO : EasyPhantom.DAO.AbstractDAO<Privotor.Entities.Supervisor_califica_worker>
    {
    }
}
