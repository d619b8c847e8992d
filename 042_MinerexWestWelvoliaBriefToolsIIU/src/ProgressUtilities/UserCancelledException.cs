/*
 * Thrown by ProgressUtility.DoEvents when the meter reports a cancel.
 */
namespace Minerex.West.Welvolia.BriefToolsII.Utilities.Common.ProgressUtilities
{
    public class UserCancelledException : System.Exception
    {
        public UserCancelledException()
        {
        }
    }
}
