using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Minerex.West.Ffc.FfcUtilities;
using System.Runtime.InteropServices.ComTypes;
using System.Runtime.InteropServices;

namespace Minerex.West.FileConverter.WordPerfectConverter
{
    /// <summary>
    /// Utlities.
    /// </summary>
    public static class Util
    {
        /// <summary>
        /// returns the length of all the readable attributes of the given object in bytes
        /// </summary>
        /// <param name="docObject"></param>
        /// <returns></returns>
        public static int GetReadablePropertiesLength(object docObject)
        {
            // The total is the byte size of one serialized record, the sum of FieldLength over
            // attributed properties.
            int length = 0;
            var properties = GetReadAttributeProperties(docObject);
            foreach (var readableProperty in properties)
            {
                var attribute = GetReadAtribute(readableProperty);
                if (attribute != null) length += (int)attribute.FieldLength;
            }

            return length;
        }

        /// <summary>
        /// returns the offset (in bytes) of the given property of the given object in its data array
        /// </summary>
        /// <param name="docObject"></param>
        /// <param name="PropertyName"></param>
        /// <returns></returns>
        public static int GetReadablePropertyOffset(object docObject, string PropertyName)
        {
            int length = 0;
            var properties = GetReadAttributeProperties(docObject);
            foreach (var readableProperty in properties)
            {
                var attribute = GetReadAtribute(readableProperty);
                if (attribute != null)
                {
                    // A property without ReadAttribute, or a name not found, yields 0, the same as
                    // the first field.
                    if(readableProperty.Name == PropertyName) return length;
                    length += (int)attribute.FieldLength;
                }
            }

            return 0;
        }

        /// <summary>
        /// returns an enumeration of readable attributes;
        /// a readable attribute is a property with ReadAttribute and with getter
        /// </summary>
        /// <param name="docObject"></param>
        /// <returns></returns>
        public static PropertyInfo[] GetReadAttributeProperties(object docObject)
        {
            var properties = 
                docObject.GetType().GetProperties(BindingFlags.Public | BindingFlags.Instance).Where(
                    property => HasReadAtribute(property)).ToArray();

            // if the class has some enumerations, then the IEnumerable above can be unsorted, so
            // let's sort it now for sure
            Array.Sort(properties, ArrayAttributeComparison);

            return properties;
        }

        /// <summary>
        /// returns whether the given property has a ReadAttribute
        /// </summary>
        /// <param name="property"></param>
        /// <returns></returns>
        public static bool HasReadAtribute(PropertyInfo propertyInfo)
        {
            object[] attributes = propertyInfo.GetCustomAttributes(true);
            foreach (Attribute attr in attributes)
            {
                if (attr is ReadAttribute) return true;
            }

            return false;
        }

        /// <summary>
        /// returns the ReadAttribute of the given property, if any
        /// </summary>
        /// <param name="property"></param>
        /// <returns></returns>
        public static ReadAttribute GetReadAtribute(PropertyInfo propertyInfo)
        {
            object[] attributes = propertyInfo.GetCustomAttributes(true);
            foreach (Attribute attr in attributes)
            {
                if (attr is ReadAttribute) return (ReadAttribute)attr;
            }

            return null;
        }

        /// <summary>
        /// convert the given byte array into a value of the given type
        /// the length of the buffer should be appropriate
        /// </summary>
        /// <param name="propertyINfo"></param>
        /// <param name="buffer"></param>
        /// <returns></returns>
        public static object GetValueFromBuf(PropertyInfo propertyInfo, byte[] buffer) // not very generic but handy
        {
            // Reads little-endian on the usual platforms; the buffer must hold at least the type's
            // size from index 0, and other types give null.
            if (propertyInfo.PropertyType == typeof(int)) return BitConverter.ToInt32(buffer, 0);
            if (propertyInfo.PropertyType == typeof(byte)) return buffer[0];
            if (propertyInfo.PropertyType == typeof(short)) return BitConverter.ToInt16(buffer, 0);
            // Signed reads are cast to unsigned, keeping the same bit pattern, so 0xFFFF gives
            // 65535.
            if (propertyInfo.PropertyType == typeof(ushort)) return (ushort)BitConverter.ToInt16(buffer, 0);
            if (propertyInfo.PropertyType == typeof(uint)) return (uint)BitConverter.ToInt32(buffer, 0);

            return null;
        }

        /// <summary>
        /// returns the bytes of the given value based on the given property
        /// </summary>
        /// <param name="value"></param>
        /// <param name="propertyInfo"></param>
        /// <returns></returns>
        public static byte[] GetBufFromValue(object value, PropertyInfo propertyInfo)
        {
            if (propertyInfo.PropertyType == typeof(int)) return BitConverter.GetBytes((int)value);
            if(propertyInfo.PropertyType == typeof(byte))
            {
                byte[] buffer = new byte[] { (byte)value };
                return buffer;
            }
            if (propertyInfo.PropertyType == typeof(short)) return BitConverter.GetBytes((short)value);
            if (propertyInfo.PropertyType == typeof(ushort)) return BitConverter.GetBytes((ushort)value);
            if (propertyInfo.PropertyType == typeof(uint)) return BitConverter.GetBytes((uint)value);

            return null;
        }

        /// <summary>
        /// write the object into the bytes
        /// </summary>
        /// <param name="docObject"></param>
        /// <returns></returns>
        public static byte[] WriteObjectToBuf(object docObject)
        {
            var listBytes = new List<byte>();
            var properties = GetReadAttributeProperties(docObject);
            foreach (var property in properties)
            {
                if (property.CanRead)
                {
                    var value = property.GetValue(docObject, null);
                    // An unsupported property type returns null here, and AddRange then throws.
                    listBytes.AddRange(GetBufFromValue(value, property));
                }
            }

            return listBytes.ToArray();
        }

        /// <summary>
        /// splits the array of bytes into a list of items of a given type
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="array"></param>
        /// <param name="bitConverter"></param>
        /// <returns></returns>
        public static List<T> ToListOf<T>(this byte[] array, Func<byte[], int, T> bitConverter)
        {
            // Trailing bytes that do not fill a whole item are dropped; for example, 10 bytes with
            // int items give 2 items.
            int size = Marshal.SizeOf(typeof(T));
            return
                Enumerable.Range(0, array.Length / size).Select(
                i => bitConverter(array, i * size)).ToList();
        }

        /// <summary>
        /// Convert an array to a list of bytes
        /// </summary>
        /// <typeparam name="T">the type of array items</typeparam>
        public static byte[] ToByteArray<T>(List<T> list)
        {
            int sizeOfEntry = Marshal.SizeOf(typeof(T));
            T[] temp = list.ToArray();
            byte[] retVal = new byte[temp.Length * sizeOfEntry];

            // BlockCopy accepts only primitive element types, so T must be primitive.
            Buffer.BlockCopy(temp, 0, retVal, 0, temp.Length * sizeOfEntry);

            return retVal;
        }

        /// <summary>
        /// returns the subarray of a given array, given array index and array length
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="data"></param>
        /// <param name="index"></param>
        /// <param name="length"></param>
        /// <returns></returns>
        public static T[] SubArray<T>(this T[] data, int index, int length)
        {
            T[] arr = new T[length];
            Array.Copy(data, index, arr, 0, length);
            return arr;
        }

        /// <summary>
        /// convert WPUs to twips
        /// 
        /// </summary>
        /// <param name="val"></param>
        /// <returns></returns>
        public static int ToTwips(int val)
        {
            // The factor is 144/120, or 1.2; for example, 1200 WPU becomes 1440 twips.
            int twips = MulDiv(val, 144, 120);

            Logger.Write(LogLevel.Debug, "{0} WPU is {1} Twips", val, twips);

            return twips;
        }

        /// <summary>
        /// multiply two values and divide them by the third one
        /// </summary>
        /// <param name="number"></param>
        /// <param name="numerator"></param>
        /// <param name="denominator"></param>
        /// <returns></returns>
        public static int MulDiv(int number, int numerator, int denominator)
        {
            // Double arithmetic avoids int overflow in the product before dividing.
            var result = (double)number * numerator / denominator;

            // Math.Round uses banker's rounding, so 2.5 rounds to 2.
            return (int)Math.Round(result);
        }

        public static string GetEnumLiteral<T>(object value)
        {
            return Enum.GetName(typeof(T), value);
        }

        public static string GetEnumLiteral(Enum value)
        {
            return Enum.GetName(value.GetType(), value);
        }

        /// <summary>
        /// determines whether the given file is a WordPerfect document
        /// </summary>
        /// <param name="fullPathDoc"></param>
        /// <returns></returns>
        public static bool IsWordPerfectDocument(string fullPathDoc)
        {
            var isWPDoc = false;
            var WPSig = new byte[4] { 0xFF, 0x57, 0x50, 0x43 };
            try
            {
                using (var fs = new FileStream(fullPathDoc, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
                {
                    // Find If file contains 0xFF 0x57 0x50 0x43 (WPC magic cookie) 
                    var WPC = new byte[4];
                    var count = fs.Read(WPC, 0, WPC.Length);
                    if (count == 4 && WPSig.SequenceEqual(WPC))
                    {
                        // Ensure file contains the bytes 0x01(version) 0x0A(product type)
                        // 0x02(file type) within the next 8 bytes after the magic cookie
                        var type = new byte[8];
                        count = fs.Read(type, 0, type.Length);
                        // Index 4 of the following block is file offset 8, so the checked bytes
                        // sit at offsets 8, 9 and 10.
                        if (count == 8 && type[4] == 0x01 && type[5] == 0x0A && type[6] == 0x02)
                        {
                            isWPDoc = true;
                        }
                    }
                }
            }
                // ignore Exceptions and return false as default
            catch (Exception) { return isWPDoc; }
            return isWPDoc;
        }

        private static int ArrayAttributeComparison(PropertyInfo x, PropertyInfo y)
        {
            ReadAttribute attrX = GetReadAtribute(x);
            ReadAttribute attrY = GetReadAtribute(y);
            if (null == attrX || null == attrY) return 0;
            // A property without ReadAttribute compares as equal to any other, so its position is
            // unspecified.
            return (int)(attrX.FieldOrder - attrY.FieldOrder);
        }
    }
}
