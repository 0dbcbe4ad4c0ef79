using PhantomDb.Entidades;

namespace Privotor.Data.DAO
{
    /// <summary>
    /// Data access for the Viewworkerestimatedend entity, using only the inherited AbstractDAO
    /// operations.
    /// </summary>
    public class ViewWorkerEstimatedEndDAO : EasyPhantom.DAO.AbstractDAO<Privotor.Entities.Viewworkerestimatedend>
    {
    }
}
