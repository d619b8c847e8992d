/*
 * Drives a configuration run. IsReady confirms that both the INI file and the configuration XML
 * exist. Start parses the INI's configuration section, the task factory turns each key into a
 * task, and ExecuteTasks applies each task with its value. Keys the factory returns as NoOp tasks
 * are logged and dropped rather than executed. Each task runs in its own try block, so a failing
 * task is logged and the rest still run, and values of encrypted preference tasks are masked in
 * the lines ExecuteTasks logs.
 */
using System.Collections.Generic;
using System.Linq;
using Minerex.West.DraftingAssistant.ConfigurationManager.Configuration;
using Minerex.West.DraftingAssistant.ConfigurationManager.Exceptions;
using Minerex.West.DraftingAssistant.ConfigurationManager.Logging;
using Minerex.West.DraftingAssistant.ConfigurationManager.Parser;
using Minerex.West.DraftingAssistant.ConfigurationManager.ResultModels;
using Minerex.West.DraftingAssistant.ConfigurationManager.UseCaseTasks;
using IFileSystem = Minerex.West.DraftingAssistant.ConfigurationManager.Abstractions.IFileSystem;

namespace Minerex.West.DraftingAssistant.ConfigurationManager
{
    public class DAConfigurationManager
    {
        private const string Invalid_INI_File = "Configuration aborted - INI filename {0} provided was missing or invalid.";
        private const string Missing_Config_File = "Configuration aborted - missing configuration file.";
        private const string HiddenValue = "********";

        private readonly string _configurationFullFilename;
        private readonly IFileSystem _fileSystem;
        private readonly string _iniFilename;
        private readonly IConfigurationParser _iniParser;
        private readonly IConfigurationTaskFactory _configurationTaskFactory;

        public DAConfigurationManager(IFileSystem fileSystem, IConfigurationTaskFactory configTaskFactory,
            IConfigurationParser iniParser, string iniFilename, string configFilename)
        {
            _fileSystem = fileSystem;
            _configurationTaskFactory = configTaskFactory;
            _iniParser = iniParser;
            _iniFilename = iniFilename;
            _configurationFullFilename = configFilename;
        }

        /// <summary>
        /// Sets only the task factory; the file system, parser and filenames stay null, so only
        /// GetConfigurationTasks and ExecuteTasks have what they need.
        /// </summary>
        public DAConfigurationManager(IConfigurationTaskFactory configTaskFactory)
        {
            _configurationTaskFactory = configTaskFactory;
        }

        public bool IsReady
        {
            get { return CheckFileState(); }
        }

        /// <summary>
        /// Asks the factory for one task per key and logs the total, invalid ones included. It logs
        /// each NoOp task's Reason as an error and returns the remaining tasks in key order; an
        /// empty key list yields an empty list.
        /// </summary>
        public IList<ConfigurationTask> GetConfigurationTasks(IList<string> keys)
        {
            var configTasks = keys.Select(key => _configurationTaskFactory.GetConfigurationTask(key)).ToList();

            Log.Info("Found " + configTasks.Count + " keys in ini file.");

            //warn upon invalid data
            var invalidTasks = configTasks.Where(task => (task is NoOpConfigurationTask)).ToList();
            if (invalidTasks.Count > 0)
            {
                Log.Info("Found " + invalidTasks.Count + " invalid keys in ini file:");
                foreach (NoOpConfigurationTask invalidTask in invalidTasks)
                {
                    Log.Error(invalidTask.Reason);
                }
            }
            //filter out the noOps
            return configTasks.Where(task => !(task is NoOpConfigurationTask)).ToList();
        }

        public void Start()
        {
            Log.Info("Parsing " + _iniFilename);
            // When the section is absent, Data stays the empty dictionary ParseResult starts with,
            // so no tasks are created.
            ParseResult parseResult = _iniParser.Parse();

            Log.Info("Generating configuration taks..");
            IList<ConfigurationTask> configurationTasks = GetConfigurationTasks(parseResult.Data.Keys.ToList());

            ExecuteTasks(configurationTasks, parseResult.Data);
        }

        private bool CheckFileState()
        {
            // Tests both files before returning, so each missing file gets its own error line.
            var badState = false;
            if (!_fileSystem.Exists(_iniFilename))
            {
                Log.Error(string.Format(Invalid_INI_File, _iniFilename));
                badState = true;
            }
            if (!_fileSystem.Exists(_configurationFullFilename))
            {
                Log.Error(Missing_Config_File);
                badState = true;
            }
            return !badState;
        }

        private static string DisplayValue(ConfigurationTask task, string value)
        {
            var preferencesTask = task as PreferencesConfigurationTask;
            // Example: an encrypted preference set to "abc" is logged as "********", while every
            // other task logs its real value.
            return preferencesTask != null && preferencesTask.ShouldEncrypt ? HiddenValue : value;
        }

        public void ExecuteTasks(IEnumerable<ConfigurationTask> configTasks, IDictionary<string, string> data)
        {
            foreach (var task in configTasks)
            {
                // Each task has its own try, so one failure is logged and the loop goes on. The
                // two known exception types log their message; any other exception logs its whole
                // inner-exception chain through Log.Error.
                try
                {
                    Log.Info(string.Format("Configuring {0} to {1} ...", task.DataKey, DisplayValue(task, data[task.DataKey])));
                    task.Execute(data[task.DataKey]);
                }
                catch (RegistryKeyNotFoundException ex)
                {
                    Log.Error(string.Format("Configuring {0} to {1} Failed, {2}", task.DataKey, DisplayValue(task, data[task.DataKey]),
                        ex.Message));
                }
                catch (AttributeNotFoundException ex)
                {
                    Log.Error(string.Format("Configuring {0} to {1} Failed, {2}", task.DataKey, DisplayValue(task, data[task.DataKey]),
                        ex.Message));
                }
                catch (System.Exception systemException)
                {
                    Log.Error(string.Format("Configuring {0} to {1} Failed.", task.DataKey, DisplayValue(task, data[task.DataKey])));
                    Log.Error(systemException);
                }
            }
        }
    }
}
