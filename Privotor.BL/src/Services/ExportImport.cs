using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.IO;
using Privotor.Services;
using System.Data;

namespace Privotor.BL.Services
{
    public class ExportImport:IExportImport
    {
        public ExportImport()
        { }

        /// <summary>
        /// Writes a semicolon-separated file in the system default code page and overwrites any
        /// existing file. Every caption and cell is wrapped in double quotes, with its own quotes
        /// doubled, and DBNull cells become empty strings.
        /// </summary>
        public void ExportToCsv(string file, DataTable table)
        {
            using (StreamWriter sw = new StreamWriter(file, false, System.Text.Encoding.Default))
            {
                List<string> list = new List<string>(table.Columns.Count);

                for (int i = 0; i < table.Columns.Count; ++i)
                {
                    list.Add("\"" + table.Columns[i].Caption.Replace("\"", "\"\"") + "\"");
                }

                // Write columns
                sw.WriteLine(string.Join(";", list.ToArray()));

                // Write data
                for (int i = 0; i < table.Rows.Count; i++)
                {
                    // The list is reused for each row, so it must be cleared first or the previous
                    // row's cells would be written again.
                    list.Clear();
                    for (int j = 0; j < table.Columns.Count; ++j)
                    {
                        list.Add("\"" + table.Rows[i].ItemArray[j].ToString().Replace("\"", "\"\"") + "\"");
                    }
                    sw.WriteLine(string.Join(";", list.ToArray()));
                }
                sw.Close();
            }
        }
    }
}
