using System;
using Minerex.West.FileConverter.Configuration;
using Minerex.West.FileConverter.DpChar;

namespace Minerex.West.FileConverter.GDFWriters
{
	/// <summary>
	/// Receives a converted document as tags and characters with their source positions.
	/// </summary>
	public interface IGDFWriter : IDisposable
	{
		bool WriteTag(bool bIsOpen, string sTagName, string sValue);
		bool WriteChar(char c, int nPos);
		void BeginParag(int nPos);
		void EndParag(int nPos);
		DpFontWrapper FontHandler { set; }
		void FreezeCounting();
		void UnfreezeCounting(int nCount);
	}

	/// <summary>
	/// A writer that passes everything on to the writers registered with it.
	/// </summary>
	public interface IGDFWriterContainer : IGDFWriter
	{
		void Init(SgmTag sgmTag);
		void RegisterGDFWriter(IGDFWriter writer);
	}
}
