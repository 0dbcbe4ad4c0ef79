using System;
using System.Collections.Generic;
using System.Linq;

namespace Privotor.BL.Modules
{
    /// <summary>
    /// Cachés en memoria compartidas por los servicios, de vida larga a mínima. Get devuelve el
    /// valor guardado mientras no haya vencido y, si no, lo carga con el delegado y lo guarda. Los
    /// valores nulos no se guardan.
    /// </summary>
    public class CacheModule
    {
        public static readonly CacheModule Long = new CacheModule(TimeSpan.FromHours(1));
        public static readonly CacheModule Medium = new CacheModule(TimeSpan.FromMinutes(10));
        public static readonly CacheModule Short = new CacheModule(TimeSpan.FromMinutes(1));
        public static readonly CacheModule Min = new CacheModule(TimeSpan.FromSeconds(10));

        private readonly TimeSpan lifetime;
        private readonly Dictionary<string, KeyValuePair<DateTime, object>> entries = new Dictionary<string, KeyValuePair<DateTime, object>>();

        private CacheModule(TimeSpan lifetime)
        {
            this.lifetime = lifetime;
        }

        public T Get<T>(string key, Func<T> load)
        {
            return (T)GetOrLoad(key, () => load());
        }

        private object GetOrLoad(string key, Func<object> load)
        {
            KeyValuePair<DateTime, object> entry;
            lock (entries)
            {
                if (entries.TryGetValue(key, out entry) && entry.Key > DateTime.Now)
                    return entry.Value;
            }
            object value = load();
            if (value != null)
            {
                lock (entries)
                {
                    entries[key] = new KeyValuePair<DateTime, object>(DateTime.Now + lifetime, value);
                }
            }
            return value;
        }

        public void Remove(string key)
        {
            lock (entries)
            {
                entries.Remove(key);
            }
        }

        public void Remove(Func<string, bool> match)
        {
            lock (entries)
            {
                foreach (string key in entries.Keys.Where(match).ToList())
                    entries.Remove(key);
            }
        }
    }
}
