/*
 * Converts objects to and from bytes, JSON text and XML files. BinaryFormatter handles byte
 * arrays, DataContractJsonSerializer handles JSON, and XmlSerializer handles component collections
 * and DataSets stored on disk. Each method builds its own serializer and stream and disposes the
 * stream before returning, so calls share no state. Streams are opened through STIOHelper, while
 * existence checks use File.Exists. The read methods return null, or leave the DataSet untouched,
 * when the file is missing.
 */
using System.Linq;
using System.Text;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using System.Xml.Serialization;
using ConfigurationManager.Framework.SharedTypes.FileHandles;
using System.Data.SqlClient;
using System.Runtime.Serialization.Json;
using System.Security;
using ConfigurationManager.Framework.SharedTypes.Classes.ConfigurationModel;

namespace ConfigurationManager.Product.Business.Utilities
{
    public class SerializationHelper
    {
        /// <summary>
        /// Writes the whole object graph into an in-memory stream and returns a copy of its buffer.
        /// Every type in the graph must be serializable or Serialize throws. DeserializeObject
        /// reverses it.
        /// </summary>
        public static byte[] SerializeObject(object objectToSerialize)
        {
            BinaryFormatter bf = new BinaryFormatter();
            byte[] data = null;
            using (MemoryStream memStr = new MemoryStream())
            {
                bf.Serialize(memStr, objectToSerialize);
                data = memStr.ToArray();
            }

            return data;
        }

        public static object DeserializeObject(byte[] bytesToDeserialize)
        {
            BinaryFormatter bf = new BinaryFormatter();  
            object obj = null;
            // Wraps the caller's array without making it writable and rebuilds the graph from
            // those bytes; the caller casts the returned object.
            using (MemoryStream memStr = new MemoryStream(bytesToDeserialize, false))
            {
                obj = bf.Deserialize(memStr);
            }
            return obj;       
        }

        public static string SerializeToJson(object value)
        {
            if (value == null)
            {
                return "";
            }

            string serJSON;
            using (MemoryStream memoryStream = new MemoryStream())
            {
                // The serializer is created for the runtime type of value, not the declared type,
                // so a derived object is written with its own data contract.
                new DataContractJsonSerializer(value.GetType()).WriteObject(memoryStream, value);
                // WriteObject leaves the position at the end of the stream; without this rewind
                // ReadToEnd would return nothing.
                memoryStream.Position = 0;
                using (StreamReader rdr = new StreamReader(memoryStream))
                {
                    serJSON = rdr.ReadToEnd();
                }
            }

            return serJSON;
        }

        public static T DeserializeFromJson<T>(string value)
        {
            // Only null short-circuits; any other string, including an empty one, is handed to the
            // serializer.
            if (value == null)
            {
                return default(T);
            }
            T sc;
            // The text is encoded as UTF-16 (Encoding.Unicode) bytes for the serializer to read.
            using (MemoryStream memoryStream = new MemoryStream(Encoding.Unicode.GetBytes(value.ToString())))
            {
                sc = (T)new DataContractJsonSerializer(typeof(T)).ReadObject(memoryStream);
            }

            return sc;
        }
        /// <summary>
        /// Returns null when the file does not exist, so callers must check for null rather than
        /// expect an empty collection.
        /// </summary>
        public static ComponentCollection<Component> DeSerializeConfiguration(string fileName) 
        {
            ComponentCollection<Component> collection = null;

            if (File.Exists(fileName))
            {

                var xmlSerializer = new XmlSerializer(typeof(ComponentCollection<Component>));

                using (StreamReader sReader = STIOHelper.GetStreamReader(fileName))
                {

                    collection = (ComponentCollection<Component>)xmlSerializer.Deserialize(sReader);
                }
            }

            return collection;
        }

        /// <summary>
        /// Writes the collection as XML through the stream STIOHelper returns, using the same
        /// serializer type that DeSerializeConfiguration reads with, so the file round-trips.
        /// </summary>
        public static void SerializeConfiguration(ComponentCollection<Component> collection, string fileName)
        {
            using (FileStream fs = STIOHelper.GetFileStream(fileName))
            {

                var xmlSerializer = new XmlSerializer(typeof(ComponentCollection<Component>));

                xmlSerializer.Serialize(fs, collection);
            }
        }

        public static void SerializeDataSetConfiguration(System.Data.DataSet ds, string fileName)
        {
            using (FileStream fs = STIOHelper.GetFileStream(fileName))
            {
                var xmlSerializer = new XmlSerializer(typeof(System.Data.DataSet));
                xmlSerializer.Serialize(fs, ds);
            }
        }

        /// <summary>
        /// Fills the caller's existing DataSet instead of returning a new one, and does nothing
        /// when the file is missing. Tables are matched by position, not by name: table i in the
        /// file feeds table i in ds. Both sets must therefore list their tables in the same order,
        /// and the file must hold at least ds.Tables.Count tables.
        /// </summary>
        public static void DeSerializeDataSetConfiguration(string fileName, System.Data.DataSet ds)
        {
            if (File.Exists(fileName))
            {
                var xmlSerializer = new XmlSerializer(typeof(System.Data.DataSet));

                using (StreamReader sReader = STIOHelper.GetStreamReader(fileName))
                {
                    System.Data.DataSet dSet = (System.Data.DataSet)xmlSerializer.Deserialize(sReader);

                    for (int i = 0; i < ds.Tables.Count; i++)
                    {
                        // Load reads the deserialized table through a data reader into the
                        // existing table, keeping the target's schema and merging with any rows it
                        // already holds.
                        ds.Tables[i].Load(dSet.Tables[i].CreateDataReader());
                    }

                }
            }
        }
    }
}
