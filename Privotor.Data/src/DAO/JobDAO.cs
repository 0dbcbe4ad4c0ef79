/*
 * Data-access class for Job rows; all of its behavior comes from AbstractDAO.
 */
using PhantomDb.Entidades;

namespace Privotor.Data.DAO
{
    public class JobDAO : EasyPhantom.DAO.AbstractDAO<Privotor.Entities.Job>
    {
    }
}
