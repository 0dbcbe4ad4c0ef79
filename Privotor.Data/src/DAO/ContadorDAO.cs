/*
 * Contador data access that fills in each row's display Name from the linked User record. Both
 * List overloads call the base query first, then replace every row with its enriched copy. This
 * costs one extra user lookup per row.
 */
using System;
using System.Collections.Generic;
using PhantomDb.Entidades;

namespace Privotor.Data.DAO
{
    public class ContadorDAO : EasyPhantom.DAO.AbstractDAO<Privotor.Entities.Contador>
    {
        /// <summary>
        /// Runs the base List with the caller's filter, then enriches each row in place. An empty
        /// result returns an empty list with no user lookups.
        /// </summary>
        public override List<Entities.Contador> List(string where)
        {
            List<Entities.Contador> contadors = base.List(where);
            for (int i = 0; i < contadors.Count; i++)
                contadors[i] = AssignExtraData(contadors[i]);
            return contadors;
        }

        public override List<Entities.Contador> List()
        {
            List<Entities.Contador> contadors = base.List();
            for (int i = 0; i < contadors.Count; i++)
                contadors[i] = AssignExtraData(contadors[i]);
            return contadors;
        }

        /// <summary>
        /// Loads only Name and Lname of the user referenced by User_iduser and stores them in Name
        /// as "Name Lname". It changes the passed object and returns that same object.
        /// </summary>
        public Entities.Contador AssignExtraData(Entities.Contador preTable)
        {
            UserDAO udao = new UserDAO();
            Entities.User user = udao.Get(new Entities.User { Iduser = preTable.User_iduser },
                new GetValue(Entities.User.T.Name), new GetValue(Entities.User.T.Lname));
            preTable.Name = String.Format("{0} {1}", user.Name, user.Lname);

            return preTable;
        }
    }
}
