using System.Collections.Generic;

namespace Privotor.Services
{
    /// <summary>
    /// Settings kept on this machine for each user.
    /// </summary>
    public interface ILocalOptionsService
    {
        void Connect(string userId);
        void Disconnect();
        T Get<T>(string name);
        T Get<T>(string name, T def);
        void Set(string name, object value);
        IEnumerable<KeyValuePair<string, object>> List();
    }
}
