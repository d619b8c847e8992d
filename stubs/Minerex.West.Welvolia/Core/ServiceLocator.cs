// Stand-in for the maker's framework Minerex.West.Welvolia.Configuration (service locator and global data cache):
// a service is the class (or static factory method) marked [WWSIService("name")] in a loaded assembly or one beside the program.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace Minerex.West.Welvolia.Configuration
{
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Method, AllowMultiple = true)]
    public class WWSIServiceAttribute : Attribute
    {
        public WWSIServiceAttribute(string name) { Name = name; }

        public string Name { get; private set; }
    }

    public class ServiceLocator
    {
        private static readonly Dictionary<string, MemberInfo> Found = new Dictionary<string, MemberInfo>();

        public static ServiceLocator Create() { return new ServiceLocator(); }

        public object LocateService(string name, object[] args)
        {
            MemberInfo member;
            lock (Found) Found.TryGetValue(name, out member);
            if (member == null) member = Find(name, AppDomain.CurrentDomain.GetAssemblies());
            if (member == null)
            {
                var dir = AppDomain.CurrentDomain.BaseDirectory;
                var loaded = new HashSet<string>(AppDomain.CurrentDomain.GetAssemblies().Where(a => !a.IsDynamic).Select(a => a.GetName().Name), StringComparer.OrdinalIgnoreCase);
                var others = Directory.GetFiles(dir, "*.dll").Concat(Directory.GetFiles(dir, "*.exe"))
                    .Where(f => !loaded.Contains(Path.GetFileNameWithoutExtension(f))).Select(Load).Where(a => a != null);
                member = Find(name, others);
            }
            if (member == null) throw new InvalidOperationException("No service registered as " + name + ".");
            lock (Found) Found[name] = member;
            var factory = member as MethodInfo;
            return factory != null ? factory.Invoke(null, args) : Activator.CreateInstance((Type)member, args);
        }

        private static Assembly Load(string file)
        {
            try { return Assembly.LoadFrom(file); } catch (Exception) { return null; }
        }

        private static bool Marked(MemberInfo member, string name)
        {
            return member.GetCustomAttributes(typeof(WWSIServiceAttribute), false).Cast<WWSIServiceAttribute>().Any(a => a.Name == name);
        }

        private static MemberInfo Find(string name, IEnumerable<Assembly> assemblies)
        {
            foreach (var assembly in assemblies.Where(a => !a.IsDynamic && !a.GlobalAssemblyCache))
            {
                Type[] types;
                try { types = assembly.GetTypes(); }
                catch (ReflectionTypeLoadException e) { types = e.Types.Where(t => t != null).ToArray(); }
                catch (Exception) { continue; }
                foreach (var type in types)
                {
                    try
                    {
                        if (!type.IsAbstract && Marked(type, name)) return type;
                        var factory = type.GetMethods(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Static).FirstOrDefault(m => Marked(m, name));
                        if (factory != null) return factory;
                    }
                    catch (Exception) { }
                }
            }
            return null;
        }
    }

    public interface IDataCache
    {
        object Get(string key);
        void Set(string key, object value);
    }

    public interface IDataCacheHelper
    {
        IDataCache GetGlobalCache();
    }

    /// <summary>The process-wide cache the framework's parts share (e.g. the session token).</summary>
    [WWSIService("GlobalCache")]
    public class DataCache : IDataCache
    {
        private static readonly Dictionary<string, object> Items = new Dictionary<string, object>();

        public object Get(string key)
        {
            lock (Items) { object value; return Items.TryGetValue(key, out value) ? value : null; }
        }

        public void Set(string key, object value)
        {
            lock (Items) Items[key] = value;
        }
    }

    public class DataCacheHelper : IDataCacheHelper
    {
        public IDataCache GetGlobalCache() { return (IDataCache)ServiceLocator.Create().LocateService("GlobalCache", null); }
    }
}
