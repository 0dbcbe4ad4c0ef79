using PhantomDb.Entidades;

namespace Privotor.Data.DAO
{
    /// <summary>
    /// Data access for the Viewworkerrealprogress entity, using only the inherited AbstractDAO
    /// operations.
    /// </summary>
    public class ViewWorkerRealProgressDAO : EasyPhantom.DAO.AbstractDAO<Privotor.Entities.Viewworkerrealprogress>
    {
    }
}
