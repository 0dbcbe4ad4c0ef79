using PhantomDb.Entidades;

namespace Privotor.Data.DAO
{
    /// <summary>
    /// Data access for Worker rows; ColaboratorDAO targets the same entity.
    /// </summary>
    public class WorkerDAO : EasyPhantom.DAO.AbstractDAO<Privotor.Entities.Worker>
    {
    }
}
