/*
 * Data-access class for Job_has_ordertemplate rows; all of its behavior comes from AbstractDAO.
 */
using PhantomDb.Entidades;

namespace Privotor.Data.DAO
{
    public class TemplateItemDAO : EasyPhantom.DAO.AbstractDAO<Privotor.Entities.Job_has_ordertemplate>
    {
    }
}
