/*
 * Message data access with a bulk update that marks messages as seen by their receiver.
 */
using System.Text;
using PhantomDb.Entidades;
using Privotor.Entities.Enums;

namespace Privotor.Data.DAO
{
    public class MessageDAO : EasyPhantom.DAO.AbstractDAO<Privotor.Entities.Message>
    {
        /// <summary>
        /// Sets State to MessageState.ReceptorView on every row that matches where. The where text
        /// is placed after WHERE exactly as given, so the caller must supply a complete condition.
        /// </summary>
        public void ReadChatMessages(string where)
        {
            StringBuilder sb = new StringBuilder();
            sb.AppendFormat(@"UPDATE {0} SET {1}={2} WHERE {3}", Entities.Message.T._Name,
                Entities.Message.T.State, (short)MessageState.ReceptorView, where);
            ExecuteQuery( sb.ToString() );
        }
    }
}
