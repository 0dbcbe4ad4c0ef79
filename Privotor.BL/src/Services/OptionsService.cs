/*
 * Reads and writes named settings, stored as text rows through OptionsDAO, and converts values to
 * the requested type with SConverter. Get without a default throws when the option is missing. Get
 * with a default inserts the option first as def.ToString(). Set updates the value when the row
 * exists and inserts it otherwise.
 */
using System;
using System.Collections.Generic;
using Privotor.Services;
using Privotor.Data; 
using Privotor.Data.DAO; 
using Privotor.Entities; 
using PhantomDb.Entidades;
using Common.Helpers;

namespace Privotor.BL.Services
{
    public class OptionsService : IOptionsService
    {
        public T Get<T>(string name)
        {
            OptionsDAO dao = new OptionsDAO();
            Options options = dao.Get(new Options() { Idoption = name },
                new GetValue(Options.T.Valor));

            if (options == null)
            {
                // Thrown as NullReferenceException, so callers must catch that type to handle a
                // missing option.
                throw new NullReferenceException("No se ha encontrado la opción");
            }

            return SConverter.Convert<T>(options.Valor);
        }

        public T Get<T>(string name, T def)
        {
            OptionsDAO dao = new OptionsDAO();
            Options options = dao.Get(new Options() { Idoption = name });

            if (options == null)
            {
                // The default is saved as text and then converted back like any stored value; def
                // must be non-null because ToString is called on it.
                dao.Insert(options = new Options()
                {
                    Idoption = name,
                    Valor = def.ToString(),
                    Description = ""
                });
            }

            return SConverter.Convert<T>(options.Valor);
        }

        public void Set(string name, object value)
        {
            OptionsDAO dao = new OptionsDAO();
            // The value is stored as value.ToString(), and an inserted row gets no Description
            // here.
            Options options = new Options() { Idoption = name, Valor = value.ToString() };

            if (dao.Exists(options))
            {
                dao.Update(options, new EditValue(Options.T.Valor));
            }
            else
            {
                dao.Insert(options);
            }
        }

        public List<Options> List()
        {
            OptionsDAO dao = new OptionsDAO();
            return dao.List();
        }
    }
}
