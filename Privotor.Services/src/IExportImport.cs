/*
 * Contract for writing a DataTable to a CSV file at the given path.
 */
using System.Data;

namespace Privotor.Services
{
    public interface IExportImport
    {
        void ExportToCsv(string file, DataTable table);
    }
}
