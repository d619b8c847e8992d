using System.Configuration;

namespace Minerex.West.FileConverter.Configuration
{
   public class FfcConfigurationSection : ConfigurationSection
   {
      public FfcConfigurationSection(){}
     
      [ConfigurationProperty("suppressedFfcTags")]
      public SuppressedFfcTags SuppressedFfcTags
      {
         get{ return this["suppressedFfcTags"] as SuppressedFfcTags; }
      }
   }

}
