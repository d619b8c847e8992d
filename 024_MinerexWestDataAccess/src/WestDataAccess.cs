/*
 * Provides a string-valued attribute that maps properties to database column names, and generic
 * JSON helpers built on DataContractJsonSerializer. GetPropertyDBNameInfo reads the attribute
 * back. The helpers serialize an object to a UTF-8 string or to a file, and deserialize from a
 * file path or a string. The receiver of the reading methods only selects T, so default(T) works
 * as a receiver.
 */
using System;
using System.Text;
using System.Data;
using System.Runtime.Serialization.Json;
using System.IO;

namespace Minerex.West.DataAccess
{
    /// <summary>
    /// Wraps attribute class
    /// </summary>
    [AttributeUsage(AttributeTargets.All)]
    public class DBColumnNameAttribute : Attribute
    {
        protected string _description;

        /// <summary>
        /// Stores the column name exactly as given; GetPropertyDBNameInfo leaves out properties
        /// whose value is null or empty.
        /// </summary>
        public DBColumnNameAttribute(string Description_in)
        {
            this._description = Description_in;
        }

        public string Description
        {
            get { return this._description; }
        }
    }

    public static class WestJsonExtensions
    {
        /// <summary>
        /// Serializes by the runtime type, so a derived object is written with its own contract; a
        /// null input throws NullReferenceException at GetType.
        /// </summary>
        public static string ToJsonString<T>(this T input)
        {
            string output;
            DataContractJsonSerializer json = new DataContractJsonSerializer(input.GetType());
            using (MemoryStream ms = new MemoryStream())
            {
                json.WriteObject(ms, input);
                // The serializer writes UTF-8, so the bytes are decoded as UTF-8.
                output = Encoding.UTF8.GetString(ms.ToArray());
            }
            return output;
        }

        /// <summary>
        /// Reads the whole file as JSON for type T; a missing file surfaces as
        /// FileNotFoundException from File.OpenRead.
        /// </summary>
        public static T ToJsonObject<T>(this T type, string JsonFilePath)
        {
            DataContractJsonSerializer deserializer = new DataContractJsonSerializer(typeof(T));

            T instance = default(T);
            using (FileStream fs = File.OpenRead(JsonFilePath))
            {
                instance = (T)deserializer.ReadObject(fs);
            }
            return instance;
        }

        public static T ToJsonObjectFromString<T>(this T type, string JsonString)
        {
            DataContractJsonSerializer deserializer = new DataContractJsonSerializer(typeof(T));
            T instance = default(T);
            using (Stream stream = new MemoryStream(Encoding.UTF8.GetBytes(JsonString)))
            {
                instance = (T)deserializer.ReadObject(stream);
            }
            return instance;
        }

        /// <summary>
        /// Writes the receiver itself, and FileMode.Create replaces any existing file; it returns
        /// true or throws, because failures propagate out of the using block.
        /// </summary>
        public static bool ToJsonFile<T>(this T type, string JsonFilePath)
        {
            bool wasSuccessful = false;

            DataContractJsonSerializer deserializer = new DataContractJsonSerializer(typeof(T));

            using (FileStream fs = File.Open(JsonFilePath, FileMode.Create))
            {
                deserializer.WriteObject(fs, type);
                wasSuccessful = true;
            }

            return wasSuccessful;
        }        
    }
}
