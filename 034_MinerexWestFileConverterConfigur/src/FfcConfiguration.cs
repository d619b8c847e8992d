using System;
using System.Configuration;
using Minerex.West.Ffc.FfcUtilities;



namespace Minerex.West.FileConverter.Configuration
{
   public class FfcConfiguration
   {
      private const string FFC_WORD_DELAY = "ffcMsWordRetryDelay";

      private const string FFC_ANALYZE_FOOTNTES = "AnalyzeFootnotes";
              
      private SuppressedFfcTags m_suppressedTags;
      
      public FfcConfiguration()
      {               
         // Load SuppressedFfcTags
         try
         {
            FfcConfigurationSection config = (FfcConfigurationSection) ConfigurationManager.GetSection("fileConverterConfigSection");
            m_suppressedTags = config.SuppressedFfcTags;
         }
         catch(Exception ex)
         {
            // Log error - halt
            Logger.Write(LogLevel.ERROR, "Error reading FFc configuration section. Status: " + ex.Message);
            throw new SystemException("fileConverterConfigSection SuppressedFfcTags App.config missing or invalid");
         }
      }

 
      public SuppressedFfcTags SuppressedFfcTags
      {
         get{ return m_suppressedTags; }
      }

      /// <summary>
      /// Get the Word macro retry delay value form config file. 
      /// The value will be used to pause for suppplied number
      /// of milliseconds between MS Word macro retry attempts
      /// </summary>
      public static int FfcMsWordRetryDelay
      {
         get{ 
            int delayValue;
            int defaultValue = 500;

            try{
               delayValue = Convert.ToInt32(ConfigurationManager.AppSettings[FFC_WORD_DELAY]);

               // User did not supply a retry delay value. Fall in with default
               if(delayValue == 0)
               { 
                  delayValue = defaultValue;
               }
            }
            catch(FormatException)
            {
               delayValue = defaultValue;
            }

            return delayValue;
         }
      }//property FfcMsWordRetryDelay


    
      /// <summary>
      /// Get the Analyze Footnotes setting from the config file. Return
      /// true if footnotes should be analyzed
      /// </summary>
      public static bool AnalyzeFootnotes
      {
         get
         {
            string flag = ConfigurationManager.AppSettings[FFC_ANALYZE_FOOTNTES];

            if(flag == null || flag == "" || flag[0] == 'y' || flag[0] == 'Y' || flag[0] == 't' || flag[0] == 'T' )
            {
               return true;
            }

            return false;
         }
      }//property AnalyzeFootnotes

   }//class FfcConfiguration

}
