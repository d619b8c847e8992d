/*
 * Content kinds, with Unknown as zero and therefore the default.
 */
namespace Minerex.West.DraftingUpdater.DataAccess
{
    public enum WLContentType
    {
        Unknown = 0,
        Rules,
        Template,
        SampleDoc

    }
}
