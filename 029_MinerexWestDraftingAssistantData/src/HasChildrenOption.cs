/*
 * Enumerates whether an item has folder children, file children, both or neither.
 */
namespace Minerex.West.DraftingAssistant.DataAccess
{
	public enum HasChildrenOption
	{
		None,
		HasFolderChildren,
		HasFileChildren,
		HasBoth
	}
}
