using System.Configuration;

namespace Minerex.West.FileConverter.Configuration
{
   /// <summary>
   /// One &lt;add name="tag"/&gt; entry of suppressedFfcTags: an SGM tag the converter must not write.
   /// </summary>
   public class SuppressedFfcTag : ConfigurationElement
   {
      [ConfigurationProperty("name", IsKey = true, IsRequired = true)]
      public string Name
      {
         get { return (string)this["name"]; }
         set { this["name"] = value; }
      }
   }
}
