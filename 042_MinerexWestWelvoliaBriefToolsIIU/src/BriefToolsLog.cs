using System;
using System.Collections;
using System.IO;
using Minerex.West.Welvolia.Configuration;

namespace Minerex.West.Welvolia.BriefToolsII.Utilities.Common
{
	/// <summary>
	/// This adds an extra layer of logging that is specific to Brief Tools, but this keeps the 
	/// underlying logging mechanism hidden from the developers, so that in theory if the logging
	/// mechanism changes under the hood, none of the logging code has to change.
	/// </summary>
	public class BriefToolsLog 
	{
        /// <summary>
        /// Source name passed with every write; the constructor attaches the product trace file to
        /// this same name, so changing it alone cuts entries off from that file.
        /// </summary>
        const string BT_APP_NAME = "Brief Tools";
        private IWelvoliaLog _log;
        string formattedDateToKeep;
        string fileCreationDate;
        Int32 intformattedDateToKeep;
        Int32 intfileCreationDate;
        /// <summary>
        /// Instance field that is never cleared, so a second call to CheckOfOldFiles on the same
        /// object returns earlier matches again as well as new ones.
        /// </summary>
        ArrayList listOfFiles = new ArrayList();
        /// <summary>
        /// Static, so every BriefToolsLog instance shares the last list of files found for
        /// deletion.
        /// </summary>
        public static object[] olderLogFiles;
        public static DateTime cachedDateToKeep;

		public string LogPath
		{
			get { return _log.LogPath; }
		}
		#region Constructor(s)

		public BriefToolsLog()
		{
            ServiceLocator serviceLoc = ServiceLocator.Create();
            _log = (IWelvoliaLog)serviceLoc.LocateService("WelvoliaLog", null);            
             // The tracer is registered for the source name used by every method below; building a
             // second instance registers it again.
             _log.AddNewFileTracer("West_BriefTools", new[] {BT_APP_NAME});
		}
		#endregion

		#region Public Methods

        /// <summary>
        /// performs a LogInformaion
        /// </summary>
        /// <param name="message"></param>
        public void LogInformation(string message)
        {
            _log.LogInformation(BT_APP_NAME, message, 0);
            
        }
        /// <summary>
        /// performs a LogInformaion
        /// </summary>
        /// <param name="message"></param>
        public void LogInformation(string message, int number)
        {
            _log.LogInformation(BT_APP_NAME, message, number);
        }
        /// <summary>
        /// performs a LogError
        /// </summary>
        /// <param name="message"></param>
        public void LogError(string message)
        {
            _log.LogError(BT_APP_NAME, message, 0);
        }

        /// <summary>
        /// performs a LogError with exception information
        /// </summary>
        /// <param name="message"> message</param>
        /// <param name="e"> exception</param>
        public void LogError(string message, Exception e)
        {
                _log.LogError(BT_APP_NAME, message + ": " + e.ToString(), 0);
        }

        /// <summary>
        /// log an exception
        /// </summary>
        /// <param name="e">exception</param>
        public void LogError(Exception e)
        {
                _log.LogError(BT_APP_NAME, e.ToString(), 0);
        }

        /// <summary>
        /// logs an entry
        /// </summary>
        /// <param name="message"> message</param>
        /// <param name="parameters"> object</param>
        public void LogEntry(string message, params object[] parameters)
        {
                _log.LogEntry(BT_APP_NAME, message, parameters);
        }

        /// <summary>
        /// logs an entry
        /// </summary>
        /// <param name="message"> message</param>
        public void LogEntry(string message)
        {
                _log.LogEntry(BT_APP_NAME, message);
        }

        /// <summary>
        /// logs an exit
        /// </summary>
        /// <param name="message">message</param>
        /// <param name="parameters">object</param>
        public void LogExit(string message, params object[] parameters)
        {
                _log.LogExit(BT_APP_NAME, message, parameters);           
        }

        /// <summary>
        /// logs an exit
        /// </summary>
        /// <param name="message">message</param>
        public void LogExit(string message)
        {
                _log.LogExit(BT_APP_NAME, message);           
        }

        /// <summary>
        /// performs a LogGeneral
        /// </summary>
        /// <param name="message"></param>
        public void LogGeneral(string message)
        {
                _log.LogGeneral(BT_APP_NAME, message);
        }

        /// <summary>
        /// This method will loop through Log directory examining each log file's date and
        /// collects the files that are older than the number of days that we are hanging
        /// on to.
        /// </summary>
        private object[] CheckOfOldFiles()
        {
            Config config = new Config();
            int intDaysToKeep = config.DaystoLog;
            // Negated so AddDays goes backwards: with DaystoLog 30 and today 15 March, the cutoff
            // is 14 February.
            intDaysToKeep = intDaysToKeep * -1;
            DateTime dateToKeep = DateTime.Now.AddDays(intDaysToKeep);
            //convert date to a string and back to int to make it easier
            //to place in a variable and compare the dates
            formattedDateToKeep = FormatDateForFilename(dateToKeep);
            // A yyyyMMdd string read as an integer orders the same way as the date, e.g. 20240214
            // < 20240301, so plain integer comparison gives calendar order.
            intformattedDateToKeep = Convert.ToInt32(formattedDateToKeep);
          

            // Every file in the log folder is checked, not only trace files, and the comparison is
            // on creation time rather than any date in the file name.
            string[] files = Directory.GetFiles(this.LogPath);
            for (int index = 0; index < files.Length; index++)
            {
                //get the trace file's extended properties
                FileInfo fileInfo = new FileInfo(files[index]);
                //convert file date to a string and back to int to make it easier
                //to place in a variable and compare the dates
                fileCreationDate = FormatDateForFilename(fileInfo.CreationTime);
                intfileCreationDate = Convert.ToInt32(fileCreationDate);
                //check to see if the file is older than the date to keep and add them
                //to the arraylist
                if (intformattedDateToKeep > intfileCreationDate)
                    listOfFiles.Add(files[index]);

            }//end for
            // Returns the accumulated list, which includes files found by any earlier call on this
            // instance.
            return listOfFiles.ToArray();
        }//end CheckOfOldFiles

        /// <summary>
        /// This method accepts a date and formats it in a YYYYMMDD format so
        /// we can compare the dates numerically to determine the age of the file
        /// </summary>
        /// <param name="theDate"></param>
        /// <returns></returns>
        private string FormatDateForFilename(DateTime theDate)
        {
            // Pads month and day to two digits so every result is eight characters, e.g. 5 March
            // 2024 gives "20240305"; without padding 20241 and 202412 would not compare in date
            // order.
            string formattedDate = "";
            string strMonth, strDay, strYear;

            strMonth = theDate.Month.ToString();
            strDay = theDate.Day.ToString();
            strYear = theDate.Year.ToString();
            if (strMonth.Length == 1)
            {
                strMonth = "0" + strMonth;
            }
            if (strDay.Length == 1)
            {
                strDay = "0" + strDay;
            }
            formattedDate = strYear + strMonth + strDay;
            return formattedDate;
        }//end FormatDateForFilename

        /// <summary>
        /// This method calls CheckOfOldFiles and gets the contents of an array with found
        /// older LOG files.  It loops through the array and deletes the files.
        /// </summary>
        public void DeleteOldFiles()
        {
            Config config = new Config();
            // This first call already adds matches to listOfFiles, so the second call below
            // returns each old file twice; the second Delete on a removed file is swallowed by the
            // empty catch.
            CheckOfOldFiles();
            try
            {
                //Retrieve how many days to keep
                int intDaysToKeep = config.DaystoLog;
                intDaysToKeep = intDaysToKeep * -1;
                DateTime dateToKeep = DateTime.Now.AddDays(intDaysToKeep);
                formattedDateToKeep = FormatDateForFilename(dateToKeep);
                intformattedDateToKeep = Convert.ToInt32(formattedDateToKeep);
                // Stored in a static before the loop, so cachedDateToKeep equals dateToKeep and
                // the first branch below only fires if another thread changes the static.
                cachedDateToKeep = dateToKeep;

                //call the method to get the older log files
                olderLogFiles = CheckOfOldFiles();
                for (int counter = 0; counter < olderLogFiles.Length; counter++)//loop and delete
                {
                    FileInfo fileInfo = new FileInfo(Convert.ToString(olderLogFiles[counter]));
                    try
                    {                        
                            // CompareTo returns -1 only when the stored cutoff is earlier than the
                            // one just computed.
                            if (cachedDateToKeep.CompareTo(dateToKeep) == -1)
                            {
                                fileInfo.Delete();
                                cachedDateToKeep = dateToKeep;                            
                            }
                            else if (fileInfo.CreationTime <= dateToKeep)
                                fileInfo.Delete();                       
                    }
                    catch
                    {
                    }                    
                }
                // Records the cutoff used for this run in the IndexAdmin settings.
                config.LastDateTimeCheck = cachedDateToKeep;
            }
            catch (Exception ex)
            {
                // Rethrowing with throw ex resets the stack trace to this method.
                throw ex;
            }
        } //end DeleteOldFiles

		#endregion

	}
}
