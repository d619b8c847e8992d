/*
 * Entry point that wires up the configuration run. It takes the INI path from the first argument,
 * loads drafting_configuration.xml from the executable's folder, builds the mapper, preference
 * store, machine config and task factory, and runs DAConfigurationManager when both files are
 * present. Exceptions are caught and logged, and the finally block prints any collected errors and
 * then the log path to the console.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Reflection;
using System.Xml.Linq;
using Minerex.West.DraftingAssistant.ConfigurationManager.Abstractions;
using Minerex.West.DraftingAssistant.ConfigurationManager.Configuration;
using Minerex.West.DraftingAssistant.ConfigurationManager.Logging;
using Minerex.West.DraftingAssistant.ConfigurationManager.Parser;
using Minerex.West.Welvolia.Configuration;

namespace Minerex.West.DraftingAssistant.ConfigurationManager
{
    public class Program
    {
        private const string ConfigurationFilename = "drafting_configuration.xml";

        [ExcludeFromCodeCoverage]
        [STAThread]
        private static void Main(string[] args)
        {
            try
            {
                // With no arguments this throws IndexOutOfRangeException, which is caught below
                // and logged as "No arguments provided."
                var iniFilename = args[0];
                IFileSystem fileSystem = new SystemFileWrapper();
                var executionDirectory = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
                // A null directory falls back to an empty string, which makes the name relative to
                // the working directory.
                var configurationFilename = Path.Combine(executionDirectory ?? "", ConfigurationFilename);
                XDocument xml = XDocument.Load(configurationFilename);
                // The same accessor feeds both the app settings and the mapper.
                IXmlFileAccessor xmlFileAccessor = new XDocumentFileAccessor(xml, configurationFilename);
                IAppSettings appSettings = new AppSettings(xmlFileAccessor);
                IConfigurationMapper configurationMapper = new DAConfigurationMapper(xmlFileAccessor, appSettings);
                IPreferenceStore preferenceStore = PreferencesXmlStore.GetXmlStore("DraftingAssistant");
                IWsfConfig wsfConfig = new WsfMachineConfig();
                IConfigurationTaskFactory taskFactory = new ConfigurationTaskFactory(configurationMapper, preferenceStore
                    , wsfConfig);

                // The reader is disposed when this block ends, after Start has consumed it.
                using (var iniFileStream = new StreamReader(iniFilename))
                {
                    IConfigurationParser parser = new INIParser(iniFileStream);

                    var configMangager = new DAConfigurationManager(fileSystem, taskFactory, parser, iniFilename, configurationFilename);

                    // IsReady logs which file is missing; the run then stops and only the summary
                    // in finally is printed.
                    if (!configMangager.IsReady) return;

                    Log.Info("Configuration Started.");
                    Console.WriteLine("Starting..");
                    configMangager.Start();
                }
            }
            catch (IndexOutOfRangeException)
            {
                Log.Error("No arguments provided.");
            }
            catch (Exception systemException)
            {
                Log.Error(systemException);
            }
            finally
            {
                //console out
                ILogger logger = Log.Logger;
                // Log.Logger creates the default logger here if nothing was logged earlier, so
                // there is a LogTarget to print.
                if (logger.Errors.Count > 0)
                {
                    List<string> errors = Log.Logger.Errors;
                    Console.WriteLine("{0} errors have been detected.", errors.Count);
                    foreach (var error in errors)
                        Console.WriteLine(error);
                }
                Console.WriteLine("The results of the configuration have been logged to {0}", logger.LogTarget);
            }
        }
    }
}
