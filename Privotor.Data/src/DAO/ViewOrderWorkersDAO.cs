using PhantomDb.Entidades;

namespace Privotor.Data.DAO
{
    /// <summary>
    /// Data access for the Vieworderworkers entity, using only the inherited AbstractDAO
    /// operations.
    /// </summary>
    public class ViewOrderWorkersDAO : EasyPhantom.DAO.AbstractDAO<Privotor.Entities.Vieworderworkers>
    {
    }
}
