using System;
using System.Configuration;
using System.IO;
using Minerex.West.Ffc.FfcUtilities;

namespace Minerex.West.FileConverter.Configuration
{
   public class SgmTag
   {
      private SuppressedFfcTags _suppressedFfcTags;
        
      private TextWriter mySgm;

      private OutputFormatType outputFileType;

      public SgmTag(SuppressedFfcTags suppressedFfcTags)
      {
         _suppressedFfcTags = suppressedFfcTags;
      }

      public SgmTag(SuppressedFfcTags suppressedFfcTags, OutputFormatType outType)
      {
         _suppressedFfcTags = suppressedFfcTags;
         outputFileType = outType;
      }

      public OutputFormatType outFileType
	    { 
		    get{return outputFileType; }
	    }

      public bool this[string theTagName]
      {
         get 
         {
            bool b = true;
            
            for(int i=0; i<_suppressedFfcTags.Count; ++i)
            {
               SuppressedFfcTag stag = _suppressedFfcTags[i];

               // Suppress inquiry by tag eg tag="p"
               if(stag.Name.ToLower().Equals(theTagName) )
               {
                  b = false;  break;
               }
            }
    
            return b;
          }
      }
      
      public TextWriter SgmWriter
      {
         get{ return mySgm; }
         set{ mySgm = value; }
      }

      //#########################################################################
      #region Public Method -Write
      public bool Write(bool theIsOpen, string theTagName, string theValue)
      {
         if (!this[theTagName]) 
            return false;

         WriteForce(theIsOpen, theTagName, theValue);

         return true;
      }

      public void WriteForce(bool theIsOpen, string theTagName, string theValue)
      {
         mySgm.Write('<' +(theIsOpen ? theTagName : '/'+theTagName) +  (theValue==null ? "": '=' + theValue) +'>');
      }



      public void WriteForce(bool theIsOpen, string theTagName)
      {
         WriteForce(theIsOpen, theTagName, null);
      }

      public void WriteForce(string theTagName)
      {
         WriteForce(true, theTagName, null);
      }

      public void WriteForce(string theTagName, string theValue)
      {
         WriteForce(true, theTagName, theValue);
      }


      public bool Write(bool theIsOpen, string theTagName)
      {
         return Write(theIsOpen, theTagName, null);
      }

      public bool Write(string theTagName)
      {
         return Write(true, theTagName, null);
      }

      public bool Write(string theTagName, string theValue)
      {
         return Write(true, theTagName, theValue);
      }

      #endregion
      //#########################################################################







}

}
