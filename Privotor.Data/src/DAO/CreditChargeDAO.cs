/*
 * Credit charge data access with an optional date-range filter on Chargedate.
 */
using System;
using System.Collections.Generic;
using PhantomDb.Entidades;

namespace Privotor.Data.DAO
{
    public class CreditChargeDAO : EasyPhantom.DAO.AbstractDAO<Privotor.Entities.Creditcharge>
    {
        /// <summary>
        /// Builds one condition for each date that is supplied, using only its yyyy-MM-dd part.
        /// Both bounds are inclusive. With both dates, the conditions are joined as
        /// "Chargedate&gt;='from' AND Chargedate&lt;='to'".
        /// </summary>
        public IEnumerable<Entities.Creditcharge> List(DateTime? minDate, DateTime? maxDate)
        {
            List<string> wheres = new List<string>();
            if (minDate.HasValue)
            {
                wheres.Add(
                    String.Format("{0}>='{1:yyyy-MM-dd}' ", Privotor.Entities.Creditcharge.T.Chargedate, minDate));
            }
            if (maxDate.HasValue)
            {
                wheres.Add(
                    String.Format("{0}<='{1:yyyy-MM-dd}' ", Privotor.Entities.Creditcharge.T.Chargedate, maxDate));
            }
            // With neither date supplied, the unfiltered List() returns every charge.
            if (wheres.Count == 0)
            {
                return List();
            }
            else
            {
                return List(string.Join(" AND ", wheres.ToArray()));
            }
        }
    }
}
