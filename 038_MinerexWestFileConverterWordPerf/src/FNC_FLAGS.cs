using System;

namespace Minerex.West.FileConverter.WordPerfectConverter
{
	/// <summary>
	/// This class holds a set of logical status flags that are worked on by each call to GetFuncNum
	/// </summary>
	public class FNC_FLAGS
	{
		public bool fSetStart;				// set to start range of recognized markup and to trigger output of that markup
		public bool fSetEnd;				// set to end a range and to trigger end output
		public bool fSetOn;					// an attribute has been turned on
		public bool fSetOff;				// an attribute has been turned off
		public bool fRevertableStart;		// a start of a revertable range has been seen; should only get a start
		public bool fRevertableEnd;			// an end of a revertable range has been seen; should only get an end
		public bool fPrefixIdExist;			// a bool that indicates whether there are PrefIds right after functionCode
		public bool fActive;				// when true indicates GetFuncNum is in middle of resolving a markup instance

		public void Init()
		{
			fSetStart = false;
			fSetEnd = false;
			fSetOn = false;
			fSetOff = false;
			fRevertableStart = false;
			fRevertableEnd = false;
			fPrefixIdExist = false;
			// Unlike every other flag, fActive is set true here, so a new or reset instance
			// reports recognition as in progress.
			fActive = true;
		}
		public FNC_FLAGS Clone() { return (FNC_FLAGS)MemberwiseClone(); }
		public override string ToString()
		{
			// Only the flags that are set are listed after the active state: active with only
			// fSetOn gives "active, SetOn", and nothing set with fActive false gives "not active".
			string sRetVal = String.Format("{0}active{1}{2}{3}{4}{5}{6}{7}",
				(fActive ? "" : "not "),
				(fSetStart ? ", SetStart" : ""),
				(fSetEnd ? ", SetEnd" : ""),
				(fSetOn ? ", SetOn" : ""),
				(fSetOff ? ", SetOff" : ""),
				(fRevertableStart ? ", revertable start" : ""),
				(fRevertableEnd ? ", revertable end" : ""),
				(fPrefixIdExist ? ", pref ids exist" : ""));
			return sRetVal;
		}
		/// <summary>
		/// Construction goes through Init so a new instance matches a reset one.
		/// </summary>
		public FNC_FLAGS() { Init(); }
	}
}
