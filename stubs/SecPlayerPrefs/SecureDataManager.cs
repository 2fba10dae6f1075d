// Replacement for SecPlayerPrefs.SecureDataManager<T>: stores an object as XML under a key in SecurePlayerPrefs.
using System.IO;
using System.Xml.Serialization;

namespace SecPlayerPrefs
{
    public class SecureDataManager<T> where T : new()
    {
        private readonly string key;

        public SecureDataManager(string key)
        {
            this.key = key;
        }

        public void Save(T value)
        {
            using (StringWriter writer = new StringWriter())
            {
                new XmlSerializer(typeof(T)).Serialize(writer, value);
                SecurePlayerPrefs.SetString(key, writer.ToString());
            }
        }

        public T Get()
        {
            if (!SecurePlayerPrefs.HasKey(key))
            {
                return new T();
            }
            using (StringReader reader = new StringReader(SecurePlayerPrefs.GetString(key)))
            {
                return (T)new XmlSerializer(typeof(T)).Deserialize(reader);
            }
        }
    }
}
