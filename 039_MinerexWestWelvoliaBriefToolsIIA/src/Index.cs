// Named only by a using line in BTAdmin.cs.
namespace Minerex.West.Welvolia.BriefToolsII.AdminTool.Index
{
}
