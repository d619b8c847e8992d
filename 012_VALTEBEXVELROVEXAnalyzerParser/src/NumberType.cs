using System;
using VALTEBEX.VELROVEX.Analyzer.Document;

namespace VALTEBEX.VELROVEX.Analyzer.Parser
{   
	/// <summary>
	/// Whether a scanned number may continue or has ended.
	/// </summary>
	public enum StatusOfIterator{ POSSIBLE, END_OF_NUM, NOT_FOUND };
	/// <summary>
	/// Kinds of section numbering the parser distinguishes.
	/// </summary>
	public enum NumberType{ 
		/// <summary>
		/// Not a number at all.
		/// </summary>
		not_number,

		/// <summary>
		/// This number contain single number and may be connected by '-'.
		/// </summary>
		implicit_connected,

		/// <summary>
		/// This number is like 100(a)(1)(a) .
		/// That means single number connected by '-' and has 
		/// parenthesized ties.
		/// </summary>
		implicit_connected_with_parens,

		/// <summary>
		/// Only parenthesized tie.
		/// Like (1) or (a).		
		/// </summary>
		paren_number,

		/// <summary>
		/// Single number.
		/// Like 100.		
		/// </summary>
		single_number,

		/// <summary>
		/// Single alpha.
		/// Like A.		
		/// </summary>
		single_alpha,
	}

}
