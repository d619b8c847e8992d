// Stand-in for the maker's framework logging service ("WelvoliaLog"): plain text log files, one per tracer,
// in LogPath ($WELVOLIA_CONFIG_DIR/Logs when set, else the user's local application data).
using System;
using System.Collections.Generic;
using System.IO;
using Minerex.West.Welvolia.Configuration;

namespace Minerex.West.Welvolia
{
    public interface IWelvoliaLog
    {
        string LogPath { get; }
        void AddNewFileTracer(string name, string[] sources);
        void LogInformation(string source, string message, int id);
        void LogError(string source, string message, int id);
        void LogEntry(string source, string message, params object[] parameters);
        void LogExit(string source, string message, params object[] parameters);
        void LogGeneral(string source, string message);
    }

    [WWSIService("WelvoliaLog")]
    public class WelvoliaLog : IWelvoliaLog
    {
        private static readonly Dictionary<string, string> Tracers = new Dictionary<string, string>();

        public string LogPath
        {
            get
            {
                var root = Environment.GetEnvironmentVariable("WELVOLIA_CONFIG_DIR");
                var dir = string.IsNullOrEmpty(root)
                    ? Path.Combine(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "Minerex West"), "Logs")
                    : Path.Combine(root, "Logs");
                Directory.CreateDirectory(dir);
                return dir;
            }
        }

        public void AddNewFileTracer(string name, string[] sources)
        {
            lock (Tracers) foreach (var s in sources) Tracers[s] = name;
        }

        private void Write(string source, string level, string message)
        {
            lock (Tracers)
            {
                string name;
                if (!Tracers.TryGetValue(source ?? "", out name)) name = "Welvolia";
                File.AppendAllText(Path.Combine(LogPath, name + ".log"),
                    string.Format("{0:yyyy-MM-dd HH:mm:ss} {1} [{2}] {3}{4}", DateTime.Now, level, source, message, Environment.NewLine));
            }
        }

        private static string With(string message, object[] parameters)
        {
            return parameters == null || parameters.Length == 0 ? message : message + " (" + string.Join(", ", parameters) + ")";
        }

        public void LogInformation(string source, string message, int id) { Write(source, "INFO", message); }
        public void LogError(string source, string message, int id) { Write(source, "ERROR", message); }
        public void LogEntry(string source, string message, params object[] parameters) { Write(source, "ENTER", With(message, parameters)); }
        public void LogExit(string source, string message, params object[] parameters) { Write(source, "EXIT", With(message, parameters)); }
        public void LogGeneral(string source, string message) { Write(source, "GENERAL", message); }
    }
}
