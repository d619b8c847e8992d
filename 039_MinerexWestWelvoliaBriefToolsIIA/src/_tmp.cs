// TEMPORARY (admin-tool): until 041 compiles. Remove.
namespace Minerex.West.Welvolia.BriefToolsII.Options { public class BriefToolsOptions : System.Windows.Forms.Form { public static object Create() { return new BriefToolsOptions(); } } }
