using PhantomDb.Entidades;

namespace Privotor.Data.DAO
{
    /// <summary>
    /// Data access for the Viewccitems entity, using only the inherited AbstractDAO operations.
    /// </summary>
    public class ViewCCItemsDAO : EasyPhantom.DAO.AbstractDAO<Privotor.Entities.Viewccitems>
    {
    }
}
