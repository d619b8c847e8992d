namespace Minerex.West.FileConverter.WordPerfectConverter
{
    /// <summary>SGM tags the converter writes; each member's name is the tag literal.</summary>
    public enum TagType
    {
        unknown, a, annot, anref, auto, b, caption, cell, d, dlm, enref, entext, fnref, fntext, footer,
        header, hpg, i, j, lm, nocount, outline, p, page, pg, pg_num, rm, row, style, sub, sup, table, u
    }

    /// <summary>Subdocument kinds; the values index DocTScan's subdocument lists.</summary>
    public enum SubDocument : short
    {
        HEAD = 0, HEAD1, FOOT, FOOT1, FTN, END, COMM
    }

    public enum StyleType : byte
    {
        NoStyle, Chr, Doc, Out, Par
    }

    public enum SystemIndexes
    {
        UNDEFINED, EQUATION_NO, FIGURE_NO, TABLE_NO, TEXTBOX_NO, USERBOX_NO
    }

    public enum SubddocumentCode
    {
    }

    /// <summary>DocWpFile open flags: the FileOpenMode / FileSharingMode / DocType bits callers pass.</summary>
    public static class Consts
    {
        public const uint OF_READ = (uint)FileOpenMode.READ;
        public const uint OF_WRITE = (uint)FileOpenMode.WRITE;
        public const uint OF_CREATE = (uint)FileOpenMode.CREATE;
        public const uint OF_CREATENEW = (uint)FileOpenMode.EXCL;
        public const uint OF_OVERWRITE = (uint)FileOpenMode.TRUNC;
        public const uint OF_SHARE_DENY_READ = (uint)FileSharingMode.DENYREAD;
        public const uint OF_SHARE_DENY_WRITE = (uint)FileSharingMode.DENYWRITE;
        public const uint OF_COMPOUND = (uint)DocType.DOCFILE;
        public const uint OF_FLAT = (uint)DocType.FLATFILE;
    }
}
