using System;
using System.Collections.Generic;
using System.Reflection;
using Minerex.West.Ffc.FfcUtilities;

namespace Minerex.West.FileConverter.WordPerfectConverter
{
    /// <summary>
    /// Repository for commonly used static methods.
    /// </summary>
    static class Util
    {
        /// <summary>
        /// Number of bits in each byte
        /// </summary>
        const int BIT_SIZE = 8;

        /// <summary>
        /// Returns an array of files matching the given wildcard, starting with the starting directory and 
        /// searching all subdirectories.
        /// </summary>
        /// <param name="dirStart">directory to start in, ie., "c:\\TEMP"</param>
        /// <param name="wildcard">filename wildcard, ie., "*.*"</param>
        /// <returns>array of full paths to all files that match wildcard.  Length of array is 0 if no matches are found.</returns>
        public static string[] GetFileListing(string dirStart, string wildcard)
        {

            // Files at each level are listed before that level's subfolders, depth first.
            List<string> fileList = new List<string>();
            // a list is used to obviate the need to instantiate arrays of differing sizes

            System.IO.DirectoryInfo di = new System.IO.DirectoryInfo(dirStart);
            System.IO.FileInfo[] fileInfos = di.GetFiles(wildcard);

            foreach (System.IO.FileInfo file in fileInfos)
            {
                fileList.Add(file.FullName);
            }

            System.IO.DirectoryInfo[] dirInfos = di.GetDirectories();

            foreach (System.IO.DirectoryInfo dir in dirInfos)
            {
                AddRecursive(dir, wildcard, ref fileList);
            }

            string[] retVal = new string[fileList.Count];
            fileList.CopyTo(retVal);

            return retVal;

        }

        private static void AddRecursive(System.IO.DirectoryInfo parent, string wildcard, ref List<string> fileList)
        {
            System.IO.FileInfo[] fileInfos = parent.GetFiles(wildcard);

            foreach (System.IO.FileInfo file in fileInfos)
            {
                fileList.Add(file.FullName);
            }

            System.IO.DirectoryInfo[] dirInfos = parent.GetDirectories();

            foreach (System.IO.DirectoryInfo dir in dirInfos)
            {
                AddRecursive(dir, wildcard, ref fileList);
            }

        }

        /// <summary>
        /// Retrieves an array of values stored in a given constants class
        /// </summary>
        /// <param name="theConstantsClass">A Type object representing a constants class (ie., typeof(KeywordPrefixesConstants))</param>
        /// <returns>an Array containing all the constant values in theConstantsClass</returns>
        public static Array GetConstants(Type theConstantsClass)
        {
            FieldInfo[] fieldInfos = theConstantsClass.GetFields(BindingFlags.Public | BindingFlags.Static);

            // The array is typed string, so every public static field must hold a string or
            // SetValue throws.
            Array constants = Array.CreateInstance(typeof(System.String), fieldInfos.Length);

            int i = 0;

            //can't create constants for an enumeration at compile time, so have to get the enumeration items here and then
            //create the array at runtime
            foreach (FieldInfo info in fieldInfos)
            {

                constants.SetValue(info.GetValue(null), i);

                i++;

            }

            return constants;

        }

        public static PropertyInfo[] GetWriteMethodProperties(object theInstance)
        {
            PropertyInfo[] infos = theInstance.GetType().GetProperties();
            return infos;
        }

        public static PropertyInfo[] GetReadAttributeProperties(object theInstance)
        {
            // Returns every public property; callers must filter out those without ReadAttribute.
            PropertyInfo[] infos = theInstance.GetType().GetProperties();
            return infos;
        }

        /// <summary>
        /// Checks for absence of attribute
        /// </summary>
        /// <param name="attrib">and allows you to chain some of these calls in a Visual Basic - whatever it is - If() statement.
        /// </param>
        /// <returns></returns>
        public static bool IsNullAttribute(EntityAttribute attrib)
        {
            return (attrib == null);
        }

        public static WriteMethodAttribute GetWriteMethodAttribute(PropertyInfo info)
        {
            return (WriteMethodAttribute)Attribute.GetCustomAttribute(info, typeof(WriteMethodAttribute));
        }

        public static WriteMethodAttribute GetWriteMethodAttribute(FieldInfo info)
        {
            return (WriteMethodAttribute)Attribute.GetCustomAttribute(info, typeof(WriteMethodAttribute));
        }

        public static ReadAttribute GetReadAtribute(PropertyInfo info)
        {
            return (ReadAttribute)Attribute.GetCustomAttribute(info, typeof(ReadAttribute));
        }

        public static object GetValueFromBuf(PropertyInfo info, byte[] buf)
        {
            //create a default object of the propety type, then flip the buffer if necessary.  FlippableBufferHolder class is required because memory
            //structures are sometimes made to represent integers that are stored backwards in WP.  So, basically
            //if you call WordPerfect's getCounter() it'll always return the right number; in actual fact, the internal value is 
            //often backwards and WP is always flipping it to get meaningful return values.  So, put your buffers into a structure that
            //implements IFlippableBufferHolder and everything should be OK.
            var defaultType = Activator.CreateInstance(info.PropertyType);


            if (info.PropertyType.IsValueType)
            {
                IFlippableBufferHolder holder = null;
                foreach (Attribute attr in Attribute.GetCustomAttributes(info))
                {
                    if (attr is IFlippableBufferHolder) holder = (IFlippableBufferHolder) attr;
                }
                if (holder != null)
                {

                    if (holder.IsByteFlipped)
                    {
                        // Swaps each pair of bytes, for example 12 34 becomes 34 12; an odd-length
                        // buffer runs past the end on the last pair.
                        for (int i = 0; i < buf.Length; i = i + 2)
                        {
                            byte tempByte = buf[i];

                            buf[i] = buf[i + 1];

                            buf[i + 1] = tempByte;

                        }
                    }
                }

                object theVal = null;

                //item 1-3 are required because you can't convert short to long, long to short, int to short, etc. but you can convert short to int, etc.
                if (info.PropertyType == typeof(Int16))
                {
                    theVal = BitConverter.ToInt16(buf, 0);

                }
                else if (info.PropertyType == typeof(uint))
                {
                    theVal = BitConverter.ToUInt32(buf, 0);

                }
                else if (info.PropertyType == typeof(UInt16))
                {
                    theVal = BitConverter.ToUInt16(buf, 0);
                }
                else if (info.PropertyType == typeof(int))
                {
                    theVal = BitConverter.ToInt32(buf, 0);
                }
                else if (info.PropertyType == typeof(byte))
                {
                    theVal = buf[0];
                }
                else if (info.PropertyType == typeof(List<int>))
                {
                    var result = new List<int>();
                    // Reads four bytes per item, so 10 bytes give 2 values and the last 2 bytes
                    // are ignored.
                    for (int i = 0; i < buf.Length / 4; i++)
                    {
                        result.Add(BitConverter.ToInt32(buf, i * 4));
                    }
                    theVal = result;

                }
                else if (info.PropertyType.IsEnum)
                {
                    // Enums are built from the first byte only, so values above 255 cannot be
                    // read.
                    theVal = Enum.ToObject(info.PropertyType, buf[0]);

                }
                else
                {
                    // Other value types must have a static non-public ConvertToObject(byte[],
                    // int), or GetMethod returns null.
                    theVal = defaultType.GetType().GetMethod("ConvertToObject", BindingFlags.Static | BindingFlags.NonPublic).Invoke


                        (null, new object[] { buf, 0 });

                    return theVal;

                }

                return theVal;
            }
            else
            {
                // Reference types are never filled from the buffer and come back null.
                return null;
            }
        }

        /// <summary>
        /// Gets an array of GZAttributes for specified PropertyInfo
        /// </summary>
        /// <param name="info"></param>
        /// <returns></returns>
        public static GZAttribute[] GetGZAttributes(PropertyInfo info)
        {
            return (GZAttribute[])Attribute.GetCustomAttributes(info, typeof(GZAttribute));
        }

        /// <summary>
        /// Converts GZ attribute byte to set bit numbers for use with WpgzFlags.
        /// 
        /// </summary>
        /// <param name="bits">A single byte from the GZ data</param>
        /// <returns></returns>
        public static int[] GetSetGZAttributeBits(byte bits)
        {

            List<int> setBits = new List<int>();

            // Bits are listed from low to high: 0x05 gives {0, 2}.
            for (int i = 0; i < BIT_SIZE; i = i + 1)
            {
                if ((Convert.ToInt32(bits) & (1 << i)) != 0)
                {
                    setBits.Add(i);
                }
            }

            return setBits.ToArray();
        }


        /// <summary>
        /// Gets an array of bits from an input byte.
        /// </summary>
        /// <param name="input">The byte you need bits from</param>
        /// <returns>A List of integers that represent bit flags that have been set (ie., having a value of '1' within theInput)</returns>
        public static int[] GetByteFlags(int input)
        {

            List<int> theFlags = new List<int>();

            // Only the low eight bits are checked; 0x105 gives {0, 2}.
            for (int i = 0; i < BIT_SIZE; i++)
            {
                if ((input & (1 << i)) != 0)
                {
                    theFlags.Add(i);
                }
            }

            return theFlags.ToArray();

        }
    }
}
