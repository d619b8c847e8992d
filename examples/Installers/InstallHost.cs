// The installer's part (Mono's installutil refuses /key=value arguments, sets no Context, and its /u calls Install): builds the InstallContext from the command
// line (as Windows Installer does: "/key=value" becomes key "key" and the value stays as written; Mono's
// InstallContext keeps the slash and lower-cases the value), sets it on each [RunInstaller(true)] class of the assembly and calls one step with a state dictionary.
// Usage: InstallHost.exe <custom action assembly> install|commit|uninstall [/key=value ...]
using System;
using System.Collections;
using System.ComponentModel;
using System.Configuration.Install;
using System.Linq;
using System.Reflection;

namespace InstallHost
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            if (args.Length < 2)
            {
                Console.Error.WriteLine("usage: InstallHost.exe <assembly> install|commit|uninstall [/key=value ...]");
                return 1;
            }
            Run(Assembly.LoadFrom(args[0]), args[1], args.Skip(2).ToArray());
            return 0;
        }

        public static void Run(Assembly assembly, string step, string[] parameters)
        {
            foreach (Type type in assembly.GetTypes().Where(t => typeof(Installer).IsAssignableFrom(t)
                && t.GetCustomAttributes(typeof(RunInstallerAttribute), false).Cast<RunInstallerAttribute>().Any(a => a.RunInstaller)))
            {
                Installer installer = (Installer)Activator.CreateInstance(type);
                installer.Context = new InstallContext();
                foreach (string p in parameters)
                {
                    string[] pair = p.TrimStart('/', '-').Split(new[] { '=' }, 2);
                    installer.Context.Parameters[pair[0]] = pair.Length > 1 ? pair[1] : "true";
                }
                IDictionary state = new Hashtable();
                switch (step.ToLowerInvariant())
                {
                    case "install": installer.Install(state); break;
                    case "commit": installer.Commit(state); break;
                    case "uninstall": installer.Uninstall(state); break;
                    default: throw new ArgumentException("unknown step " + step);
                }
                Console.WriteLine(type.Name + ": " + step + " done");
            }
        }
    }
}
