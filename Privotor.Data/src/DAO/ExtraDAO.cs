/*
 * Data-access class for Extra rows; all of its behavior comes from AbstractDAO.
 */
using PhantomDb.Entidades;

namespace Privotor.Data.DAO
{
    public class ExtraDAO : EasyPhantom.DAO.AbstractDAO<Privotor.Entities.Extra>
    {
    }
}
