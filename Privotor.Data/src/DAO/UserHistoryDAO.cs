using PhantomDb.Entidades;

namespace Privotor.Data.DAO
{
    /// <summary>
    /// Data access for User_history rows, using only the inherited AbstractDAO operations.
    /// </summary>
    public class UserHistoryDAO : EasyPhantom.DAO.AbstractDAO<Privotor.Entities.User_history>
    {
    }
}
