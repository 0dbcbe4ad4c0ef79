/*
 * Data-access class for Worker rows, the same entity that WorkerDAO handles.
 */
using PhantomDb.Entidades;

namespace Privotor.Data.DAO
{
    public class ColaboratorDAO : EasyPhantom.DAO.AbstractDAO<Privotor.Entities.Worker>
    {
    }
}
