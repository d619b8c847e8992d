/*
 * Declared with no access modifier, so it is internal to its assembly; nothing (0) is the default.
 */
using VALTEBEX.VELROVEX.Analyzer.Common;

namespace VALTEBEX.VELROVEX.Analyzer.Document
{
    enum WhatComesAfter {nothing, jcj, jcjSecRef, comma, commaJcj };
}
