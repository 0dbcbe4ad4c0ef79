/*
 * Data-access class for Bank rows; all of its behavior comes from the generic AbstractDAO base.
 */
using PhantomDb.Entidades;

namespace Privotor.Data.DAO
{
    public class BankDAO : EasyPhantom.DAO.AbstractDAO<Privotor.Entities.Bank>
    {
    }
}
