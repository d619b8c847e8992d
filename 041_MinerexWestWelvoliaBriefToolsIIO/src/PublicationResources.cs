using System.Drawing;
using System.Resources;

namespace Minerex.West.Welvolia.BriefToolsII.Options.PubUtils
{
    /// <summary>The resources of PublicationResources.resx.</summary>
    internal static class PublicationResources
    {
        private static readonly ResourceManager Manager = new ResourceManager(typeof(PublicationResources));

        internal static Bitmap pubabbr
        {
            // Each call loads the bitmap again. A missing resource gives null, and the cast passes
            // it through.
            get { return (Bitmap)Manager.GetObject("pubabbr"); }
        }
    }
}
