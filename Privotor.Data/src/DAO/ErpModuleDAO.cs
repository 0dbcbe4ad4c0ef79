/*
 * Data-access class for Erp_module rows; all of its behavior comes from AbstractDAO.
 */
using PhantomDb.Entidades;

namespace Privotor.Data.DAO
{
    public class ErpModuleDAO : EasyPhantom.DAO.AbstractDAO<Privotor.Entities.Erp_module>
    {
    }
}
