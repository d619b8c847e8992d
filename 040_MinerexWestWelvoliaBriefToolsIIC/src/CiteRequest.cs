/*
 * Declares the flag contract, a URL paired with a FlagColor, and the enums for flag colors,
 * request priority and sync or async mode.
 */
using System;

namespace Minerex.West.Welvolia.BriefToolsII.CiteRecognition
{
  #region Controller/Interfaces
  public interface FlagInfo
  {
    #region Methods
    System.Uri Url{ get; }
    FlagColor Color{ get; }
    #endregion
  }
  public enum FlagColor{ RedFlag, YellowFlag, GreenC, BlueH, RedKC, Unknown }

  public enum RequestPriority { High, Medium, Low }
  public enum RequestMode { Sync, Async }
  #endregion
}
