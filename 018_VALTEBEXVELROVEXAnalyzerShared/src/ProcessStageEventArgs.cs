using System;

namespace VALTEBEX.VELROVEX.Analyzer.Shared
{
  /// <summary>
  /// Provides data for the ProcessStageEventHandler event.
  /// </summary>
  public class ProcessStageEventArgs : EventArgs
  {
    #region Constructors
    /// <summary>
    /// Assigned only in the constructor, so an instance's stage is fixed. CallingThread, by
    /// contrast, stays writable.
    /// </summary>
    private ProcessingStage m_stage;

    /// <summary>
    /// Gets the processing stage.
    /// </summary>
    public ProcessingStage Stage
    {
      get { return m_stage; }
    }

    /// <summary>
    /// Gets or sets the calling thread.
    /// </summary>
    public int CallingThread
    {
      get;
      set;
    }

    /// <summary>
    /// Initializes a new instance of the ProcessStageEventArgs class with the given processing stage.
    /// </summary>
    /// <param name="stage">The processing stage.</param>
    /// <param name="callingThread">The calling thread.</param>
    public ProcessStageEventArgs( ProcessingStage stage, int callingThread = 0 )
    {
      m_stage = stage;
      // Defaults to 0 when the argument is omitted, so a handler cannot tell 0 apart from a value
      // that was never supplied.
      CallingThread = callingThread;
    }
    #endregion
  }
}
