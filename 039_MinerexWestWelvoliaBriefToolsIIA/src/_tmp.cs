namespace Minerex.West.Welvolia.BriefToolsII.Options {}
