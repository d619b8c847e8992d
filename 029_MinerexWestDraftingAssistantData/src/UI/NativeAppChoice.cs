/*
 * Holds a three-way answer of cancel, no or yes.
 */
namespace Minerex.West.DraftingAssistant.DataAccess.UI
{
	public enum NativeAppChoice
	{
		/// <summary>
		/// CANCEL is pinned to -1, so NO and YES take 0 and 1.
		/// </summary>
		CANCEL = -1,
		NO,
		YES
	}
}
