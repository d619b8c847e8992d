/*
 * Names the outcomes of a database action, with None as zero.
 */
namespace Minerex.West.DraftingUpdater.DataAccess
{
    public enum DatabaseAction
    {
        None = 0,
        Inserted,
        Updated,
        Deleted
    }
}
