/*
 * Jurisdiction kinds. Unknown comes last, so the default value is FEAPP.
 */
namespace Minerex.West.DraftingUpdater.DataAccess
{
    public enum WLJurisdictionType
    {
        FEAPP,
        FE,
        STAPP,
        ST,
        BKR,
        Unknown
    }
}
