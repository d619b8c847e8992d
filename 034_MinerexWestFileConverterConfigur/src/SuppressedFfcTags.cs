using System.Configuration;
using Minerex.West.Ffc.FfcUtilities;

namespace Minerex.West.FileConverter.Configuration
{
   public class SuppressedFfcTags : ConfigurationElementCollection 
   {

      public SuppressedFfcTag this[int index]
      {
         get { return BaseGet(index) as SuppressedFfcTag;  }
         
         set{  if(BaseGet(index) != null) { BaseRemoveAt(index); }
         
               BaseAdd(index, value); }
      }


      protected override ConfigurationElement CreateNewElement()
      {
         return new SuppressedFfcTag();      
      }

      protected override object GetElementKey(ConfigurationElement element)
      { 
         return ((SuppressedFfcTag)element).Name; 
      }
   }
}
