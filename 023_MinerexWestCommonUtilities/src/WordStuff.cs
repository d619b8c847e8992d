/*
 * Declares the location types used by the utilities and finds an open Word document by its path.
 * EnumLocationType numbers its main members 0 to 35 in order, then adds uppercase aliases that
 * reuse those numbers.
 */
using System;
using System.Runtime.InteropServices;

using Word = Minerex.West.Welvolia.Interop.Word;

namespace Minerex.West.Common.Utilities
{
    /// <summary>
    /// Order matters because GetBmLocationType turns a base-36 character into these positions.
    /// Inserting or reordering a member changes which type each character maps to.
    /// </summary>
    public enum EnumLocationType
    {		    
        Null,
        WhiteSpace,
        DefinedTerm,
        Definition,
        Date,
        SectionRef,
        Attachment,
        PunctuationFlag,
        MasterPhrase,
        ConformingPhrase,
        Provision,
        Number,
        Parens,
        Quotes,
        Caps,
        UnknownElement,
        Jargon,
        Doc,
        Instrument,
        SubInstrument,
        Incompletion,
        ProvRef,
        AttachRef,
        XdocRef,
        Label,
        DocAttRef,
        NonConformingPhrase,
        LawRef,
        UserFlag,
        ProductName,
        NumerationTextError,
        Citation,
        TextualSecRef,
        BuiltTerm,
        CaseRef,
        FlexElement,
        /// <summary>
        /// Aliases add no new values, so a switch can have a case for only one name of each pair.
        /// </summary>
        DEFINITION = Definition,
        DEFTERM = DefinedTerm,
        NONCONFORMINGPHRASE = NonConformingPhrase,
        NUMERATION = NumerationTextError,
        OPENISSUE = Incompletion,
        PHRASE = ConformingPhrase,
        PUNCTUATION = PunctuationFlag,
        REFCASE = CaseRef,
        REFDOC = XdocRef,
        REFLAW = LawRef,
        REFSECONDARY = Citation,
        REFSECTION = ProvRef,
        SECTION = Label
    };

    public static class WordStuff
	{
	    public static Word.Document GetWordDoc(string sFullPathDocWwsi)
		{
		    //--------------------------------------------
			// Attach directly to the running Word
			// instance and search its open documents
			// for the one with the given full path.
		    //--------------------------------------------
		    Word.Document wordDoc = null;
		    // Throws COMException when no Word instance is running, before the not-found exception
		    // below is ever reached.
		    var wordApp = (Word.Application)Marshal.GetActiveObject("Word.Application");
		    Word.Documents documents = wordApp.Documents;
		    for (int i = 0; i < documents.Count; i++)
		    {
		        // Word collections are 1-based and Item takes its index by ref as an object, hence
		        // the boxed i+1.
		        object count = i+1;
				Word.Document loopDoc = documents.Item(ref count);
		        // Case is ignored, so C:\Docs\A.docx matches c:\docs\a.docx.
		        if (loopDoc.FullName.ToUpper() == sFullPathDocWwsi.ToUpper())
		        {		                
		            wordDoc = loopDoc;
		            break;
		        }
		    }

		    if (wordDoc == null)
		    {
		        throw new Exception("Could not find document in word collection: " + sFullPathDocWwsi);
			}

			return wordDoc;
		}
	}
}
