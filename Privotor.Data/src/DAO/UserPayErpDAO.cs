using PhantomDb.Entidades;

namespace Privotor.Data.DAO
{
    /// <summary>
    /// Data access for User_pay_erp rows, using only the inherited AbstractDAO operations.
    /// </summary>
    public class UserPayErpDAO : EasyPhantom.DAO.AbstractDAO<Privotor.Entities.User_pay_erp>
    {
    }
}
