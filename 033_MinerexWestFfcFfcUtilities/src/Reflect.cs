/*
 * Reflection helpers that report where the executing assembly lives and run another assembly's
 * Main as if it were a program. Each CallExe overload packs its string arguments into an array and
 * forwards to the array overload. That overload loads the assembly by path, finds the class's
 * Main, invokes it and turns the return value into an int exit code.
 */
#region Using Directives

using System;
using System.IO;
using System.Reflection;

#endregion

namespace Minerex.West.Ffc.FfcUtilities
{
    #region Using Directives

    #endregion

    /// <summary>Utility class including functions for reflection in .NET.</summary>
    public class Reflect
    {
        public static string AssemblyPath
        {
            // This is the assembly containing this code, not the entry assembly, and Location is
            // its full file path.
            get { return Assembly.GetExecutingAssembly().Location; }
        }

        public static string AssemblyDir
        {
            get { return Path.GetDirectoryName(AssemblyPath); }
        }

        public static int CallExe(string theAssemplyName, string theClassName)
        {
            return CallExe(theAssemplyName, theClassName, new string[0]);
        }

        public static int CallExe(string theAssemplyName, string theClassName, string theParam1)
        {
            return CallExe(theAssemplyName, theClassName, new[] {theParam1});
        }

        public static int CallExe(string theAssemplyName, string theClassName, string theParam1,
                                  string theParam2)
        {
            return CallExe(theAssemplyName, theClassName, new[] {theParam1, theParam2});
        }

        public static int CallExe(string theAssemplyName, string theClassName, string theParam1,
                                  string theParam2, string theParam3)
        {
            return CallExe(theAssemplyName, theClassName, new[] {theParam1, theParam2, theParam3});
        }

        public static int CallExe(string theAssemplyName, string theClassName, string[] theParam)
        {
            // LoadFrom takes a file path, and GetType returns null when the class name is not
            // found in that assembly.
            Assembly assembly = Assembly.LoadFrom(theAssemplyName);
            Type type = assembly.GetType(theClassName);
            // Looks for a public or non-public method named "Main"; the class must exist in the
            // assembly and Main must take a single string[] argument.
            MethodInfo methodInfo = type.GetMethod("Main",
                                                   BindingFlags.Public | BindingFlags.NonPublic |
                                                   BindingFlags.Static | BindingFlags.Instance);
            object oRet;
            // Instance Main methods are rejected because Invoke below is given no target object.
            if (methodInfo.IsStatic != true)
            {
                throw new Exception("Mehtod " + theClassName + ".Main in " + theAssemplyName +
                                    " is not static.");
            }
            // A null argument list reaches Main as an empty array.
            if (theParam == null)
            {
                theParam = new string[0];
            }
            // The arguments are wrapped in an object array so the whole string[] becomes Main's
            // single parameter rather than being spread across several.
            oRet = methodInfo.Invoke(null, new object[] {theParam});
            // ReSharper disable PossibleNullReferenceException
            string s = oRet == null ? "void" : oRet.GetType().FullName;

            // Only an int result is passed back; a void Main, or one returning any other type,
            // yields 0.
            switch (s)
            {
                case "System.Int32":
                    return (int)oRet;
            }
            return 0;

            // ReSharper restore PossibleNullReferenceException
        }
    }
}
