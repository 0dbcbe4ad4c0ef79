/*
 * Money data access that can look up when a money record was last updated.
 */
using System;
using PhantomDb.Entidades;

namespace Privotor.Data.DAO
{
    public class MoneyDAO : EasyPhantom.DAO.AbstractDAO<Privotor.Entities.Money>
    {
        /// <summary>
        /// Fetches only the Updated column for the id and orders by Updated descending. Because of
        /// that ordering, when several rows share the id, the newest timestamp is returned.
        /// </summary>
        public DateTime GetMoneyDate( string moneyId )
        {
            Privotor.Entities.Money money = Get( Entities.Money.T.Idmoney + "='" + QueryHelper.EscapeString(moneyId) + "' ORDER BY " + Entities.Money.T.Updated + " DESC", Entities.Money.T.Updated);
            return money.Updated;
        }
    }
}
