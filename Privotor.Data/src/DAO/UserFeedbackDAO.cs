using PhantomDb.Entidades;

namespace Privotor.Data.DAO
{
    /// <summary>
    /// Data access for User_feedback rows, using only the inherited AbstractDAO operations.
    /// </summary>
    public class UserFeedbackDAO : EasyPhantom.DAO.AbstractDAO<Privotor.Entities.User_feedback>
    {
    }
}
