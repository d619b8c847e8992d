/*
 * Instrument kinds with fixed values 0 to 26, followed by three implicitly numbered kinds and two
 * alias names.
 */
using VALTEBEX.VELROVEX.Analyzer.Common;

namespace VALTEBEX.VELROVEX.Analyzer.Document
{
    public enum InstrumentType
    {
        NORMAL = 0,
        SPECIAL = 1,
        MEMO = 2,
        LETTER = 3,
        ATTACHMENT = 4,
        TERM_SHEET = 5,
        CONTRACT = 6,
        DEED = 7,
        CERTIFICATE = 8,
        RESOLUTIONS = 9,
        LIST_OF_SUBSIDIARIES = 10,
        PLAN = 11,
        AUDITORS_REPORT = 12,
        ACCOUNTING_NOTES = 13,
        LITIGATION = 14,
        PROSPECTUS = 15,
        FAMILY_LAW = 16,
        FINANCIAL = 17,
        TRUST = 18,
        TAX = 19,
        PROXY_STATEMENT = 20,
        REGULAR_REPORT = 21,
        PRESS_RELEASE = 22,
        OTHER_SECURITIES_FILING = 23,
        ORDINANCE = 24,
        SUMMARIES = 25,
        FORM_TEMPLATE = 26,
        /// <summary>
        /// These continue after FORM_TEMPLATE (26): Filler is 27, Signature 28 and
        /// TrailingInstrument 29.
        /// </summary>
        Filler, Signature, TrailingInstrument,
        /// <summary>
        /// Aliases share their target's value, so Agreement equals CONTRACT (6) and Schedules
        /// equals ATTACHMENT (4), and a switch may hold a case for only one name of each pair.
        /// </summary>
        Agreement = CONTRACT, Schedules = ATTACHMENT
    }

}
