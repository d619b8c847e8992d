using System.Collections;
using Minerex.West.FileConverter.DpChar;
using Minerex.West.FileConverter.Configuration;

namespace Minerex.West.FileConverter.GDFWriters
{
	/// <summary>
	/// This is the GDF writer used to combine several GDF writers.
	/// It implements the GDF writer interface by passing all calls
	/// to all the registered GDF writers.
	/// This works only for SGML-like files, for stuff like RTF
	/// we would have to do something smarter.
	/// One instance is enough for all conversions of Windows file.
	/// </summary>
	public class GDFWriterContainer : IGDFWriterContainer
	{
		#region Data Attributes
		/// <summary>
		/// Calls go out in registration order; a writer is never registered twice.
		/// </summary>
		protected ArrayList m_GDFWriters = new ArrayList();
		protected SgmTag m_sgmTag;
		#endregion Data Attributes

		#region Methods
		public void Init(SgmTag sgmTag)
		{
			m_sgmTag = sgmTag;
		}

		public virtual void RegisterGDFWriter(IGDFWriter writer)
		{
			if(!m_GDFWriters.Contains(writer))
				m_GDFWriters.Add(writer);
		}

		public virtual void UnregisterGDFWriter(IGDFWriter writer)
		{
			if(m_GDFWriters.Contains(writer))
				m_GDFWriters.Remove(writer);
		}
		#endregion

		#region IGDFWriter Members
		public bool WriteTag(bool bIsOpen, string sTagName, string sValue)
		{
			// Tags turned off in the configuration reach no writer; the WriteTagForce overloads
			// skip this check. Init must run first or m_sgmTag is null.
			if(!m_sgmTag[sTagName])
				return false;
			WriteTagForce(bIsOpen, sTagName, sValue);
			return true;
		}
		public void WriteTagForce(bool bIsOpen, string sTagName)
		{
			WriteTagForce(bIsOpen, sTagName, null);
		}
		public void WriteTagForce(string sTagName)
		{
			WriteTagForce(true, sTagName, null);
		}
		public void WriteTagForce(string sTagName, string sValue)
		{
			WriteTagForce(true, sTagName, sValue);
		}
		public bool WriteTag(bool bIsOpen, string sTagName)
		{
			return WriteTag(bIsOpen, sTagName, null);
		}
		public bool WriteTag(string sTagName)
		{
			return WriteTag( true, sTagName, null);
		}
		public bool WriteTag(string sTagName, string sValue)
		{
			return WriteTag( true, sTagName, sValue);
		}
		public virtual void WriteTagForce(bool bIsOpen, string sTagName, string sValue)
		{
			foreach(IGDFWriter writer in m_GDFWriters)
				writer.WriteTag(bIsOpen, sTagName, sValue);
		}
		public virtual bool WriteChar(char c, int nPos)
		{
			// Every writer is called even after one fails; the result is false if any writer did
			// not write the character.
			bool bRet = true;
			foreach(IGDFWriter writer in m_GDFWriters)
				if(!writer.WriteChar(c, nPos))
					bRet = false;
			return bRet;
		}
		public void BeginParag(int nPos)
		{
			foreach(IGDFWriter writer in m_GDFWriters)
				writer.BeginParag(nPos);
		}
		public void EndParag(int nPos)
		{
			foreach(IGDFWriter writer in m_GDFWriters)
				writer.EndParag(nPos);
		}

		public virtual DpFontWrapper FontHandler
		{
			set
			{
				foreach(IGDFWriter writer in m_GDFWriters)
					writer.FontHandler = value;
			}
		}

		public void FreezeCounting()
		{
			foreach(IGDFWriter writer in m_GDFWriters)
				writer.FreezeCounting();
		}
		public void UnfreezeCounting(int nCount)
		{
			foreach(IGDFWriter writer in m_GDFWriters)
				writer.UnfreezeCounting(nCount);
		}
		public virtual void Dispose()
		{
			foreach(IGDFWriter writer in m_GDFWriters)
				writer.Dispose();
		}
		#endregion IGDFWriter Members
	}
}
