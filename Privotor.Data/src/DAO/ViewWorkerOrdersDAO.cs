using PhantomDb.Entidades;

namespace Privotor.Data.DAO
{
    /// <summary>
    /// Data access for the Viewworkerorders entity, using only the inherited AbstractDAO
    /// operations.
    /// </summary>
    public class ViewWorkerOrdersDAO : EasyPhantom.DAO.AbstractDAO<Privotor.Entities.Viewworkerorders>
    {
    }
}
