/*
 * Represents a record from the static publication file, read with an 80-byte display name field
 * and a 100-byte court name field; committing passes it to
 * AbbreviationsUtility.UpdateAbbreviationsFor.
 */
using Minerex.West.Welvolia.BriefToolsII.Utilities.Common;

namespace Minerex.West.Welvolia.BriefToolsII.Options.PubUtils
{
    public class StaticPublication : Publication
    {
        private const int DISPLAY_NAME_SIZE = 80;
        private const int COURT_NAME_SIZE = 100;

        public StaticPublication( byte[] record, long pubOffset ) : base( record, pubOffset, DISPLAY_NAME_SIZE, COURT_NAME_SIZE )
        {
        }

        public override void CommitChanges()
        {
            AbbreviationsUtility.Get().UpdateAbbreviationsFor( this );
        }
    }
}
