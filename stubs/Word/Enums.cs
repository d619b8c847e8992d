// Stand-in for Word's Wd* enumerations (members the callers and this stand-in use; values as Word's).
namespace Word
{
    public enum WdBuiltinStyle { wdStyleHeading1 = -2, wdStyleHeading2 = -3, wdStyleHeading3 = -4, wdStyleHeading4 = -5, wdStyleHeading5 = -6, wdStyleHeading6 = -7, wdStyleHeading7 = -8, wdStyleHeading8 = -9, wdStyleHeading9 = -10 }
    /// <summary>
    /// Word's WdCollapseDirection also has wdCollapseStart = 1, which this stub leaves out;
    /// Range.Collapse treats any other value as start.
    /// </summary>
    public enum WdCollapseDirection { wdCollapseEnd = 0 }
    /// <summary>
    /// Word also defines wdFieldKindHot = 1, which this stub lacks.
    /// </summary>
    public enum WdFieldKind { wdFieldKindNone = 0, wdFieldKindWarm = 2, wdFieldKindCold = 3 }
    public enum WdFieldType
    {
        wdFieldEmpty = -1, wdFieldRef = 3, wdFieldIndexEntry = 4, wdFieldSequence = 12, wdFieldPage = 33, wdFieldQuote = 35,
        wdFieldAutoNumOutline = 52, wdFieldAutoNumLegal = 53, wdFieldAutoNum = 54, wdFieldLink = 56, wdFieldSymbol = 57,
        wdFieldHyperlink = 88, wdFieldListNum = 90
    }
    public enum WdGoToDirection { wdGoToLast = -1, wdGoToAbsolute = 1 }
    public enum WdGoToItem { wdGoToPage = 1, wdGoToLine = 3 }
    public enum WdHeaderFooterIndex { wdHeaderFooterPrimary = 1, wdHeaderFooterFirstPage = 2, wdHeaderFooterEvenPages = 3 }
    public enum WdInformation { wdNumberOfPagesInDocument = 4, wdHorizontalPositionRelativeToPage = 5 }
    public enum WdListType { wdListNoNumbering = 0, wdListBullet = 2, wdListSimpleNumbering = 3, wdListOutlineNumbering = 4, wdListMixedNumbering = 5 }
    public enum WdNumberType { wdNumberListNum = 2 }
    public enum WdOutlineLevel { wdOutlineLevelBodyText = 10 }
    public enum WdPageNumberStyle { wdPageNumberStyleArabic = 0 }
    public enum WdParagraphAlignment { wdAlignParagraphCenter = 1, wdAlignParagraphRight = 2, wdAlignParagraphJustify = 3 }
    public enum WdSectionStart { wdSectionContinuous = 0, wdSectionNewColumn = 1, wdSectionNewPage = 2, wdSectionEvenPage = 3, wdSectionOddPage = 4 }
    public enum WdSeparatorType { wdSeparatorHyphen = 0, wdSeparatorPeriod = 1, wdSeparatorColon = 2 }
    public enum WdTrailingCharacter { wdTrailingTab = 0, wdTrailingSpace = 1, wdTrailingNone = 2 }
    public enum WdUnderline { wdUnderlineSingle = 1, wdUnderlineThick = 6 }
    public enum WdViewType { wdPrintView = 3 }
    public enum WdWordDialog { wdDialogInsertSymbol = 162 }
}
