/*
 * Keeps each user's options as a key/value dictionary saved to Settings/<userId>.dat under the
 * current directory. Connect loads or creates that file through Settings.GetSettings. Every Set
 * writes the whole Settings object back at once, including the default stored by Get with a
 * fallback. Every call other than Connect needs a connected user, since it reads the settings
 * field.
 */
using System;
using System.Collections.Generic;
using Privotor.Services;
using Common.Helpers;
using System.IO;

namespace Privotor.BL.Services
{
    [Serializable]
    public class Settings
    {
        private string userFile;
        public string UserFile
        {
            get { return userFile; }
            protected set { userFile = value; }
        }

        private Dictionary<string, object> keys;
        public Dictionary<string, object> Keys
        {
            get { return keys; }
            set { keys = value; }
        }


        public Settings()
        {
            keys = new Dictionary<string, object>();
        }

        public Settings(string file)
        {
            keys = new Dictionary<string, object>();
            userFile = file;
        }

        
        public static Settings GetSettings(string userId)
        {
            // A null or empty id gives null, and Connect then leaves settings null, so later Get,
            // Set or List calls throw NullReferenceException.
            if (string.IsNullOrEmpty(userId))
            {
                return null;
            }
            string file = Path.Combine(Environment.CurrentDirectory, Path.Combine("Settings", userId + ".dat"));
            FileInfo fi = new FileInfo(file);
            if (!fi.Directory.Exists)
            {
                fi.Directory.Create();
            }

            Settings settings;
            // On first use an empty settings file is written, so the file exists afterwards.
            if (!fi.Exists)
            {
                settings = new Settings(file);
                Serializer.Serialize(file, settings);
            }
            else
            {
                settings = Serializer.Deserialize<Settings>(file);
            }

            return settings;
        }
        
    }

    public class LocalOptionsService : ILocalOptionsService
    {
        private Settings settings;

        public void Connect(string userId)
        {
            this.settings = Settings.GetSettings(userId);
        }

        public void Disconnect()
        {
            this.settings = null;
        }

        public T Get<T>(string name)
        {
            // A missing name throws KeyNotFoundException, and a stored value of another type
            // throws InvalidCastException.
            return (T)settings.Keys[name];
        }

        public T Get<T>(string name, T def)
        {
            object value;
            if (!settings.Keys.TryGetValue(name, out value))
            {
                // A missing name stores the default and saves the file before returning it.
                Set(name, def);
                return def;
            }
            return (T)value;
        }

        public void Set(string name, object value)
        {
            settings.Keys[name] = value;
            Serializer.Serialize(settings.UserFile, settings);
        }

        /// <summary>
        /// Key, value
        /// </summary>
        /// <returns></returns>
        public IEnumerable<KeyValuePair<string, object>> List()
        {
            // The dictionary is read lazily, so a Set during the enumeration makes it throw
            // InvalidOperationException.
            foreach (var item in settings.Keys)
            {
                yield return item;
            }
        }
    }
}
