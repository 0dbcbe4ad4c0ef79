/*
 * Data-access class for Options rows; all of its behavior comes from AbstractDAO.
 */
using PhantomDb.Entidades;

namespace Privotor.Data.DAO
{
    public class OptionsDAO : EasyPhantom.DAO.AbstractDAO<Privotor.Entities.Options>
    {
    }
}
