namespace Minerex.West.Ffc.FfcUtilities
{
    using System;
    using System.Text;
    using System.Collections;

/// <summary>
/// A list number together with its numbering style and case. Failed parses, and arithmetic on an
/// invalid number, return Nothing, which is never equal to anything, not even to Nothing.
/// </summary>
public struct StyledNumber
{
    // Class members (static):
    // -----------------------
    public static StyledNumber Nothing
    {
        get
        {
            StyledNumber ret;
            ret.m_nfc = ENfc.eNone;
                ret.m_number = 0;
                ret.m_bValid = false;
            ret.m_bUppercase = false;
            return ret;
        }
    }
        
    // Instance members:
    // -----------------
    private ENfc m_nfc;
    private int m_number;
    private bool m_bValid;
    private bool m_bUppercase;

    public StyledNumber(int number, ENfc style, bool bUppercase)
    {
        m_nfc = style;
        m_number = number;
        m_bValid = true;
        m_bUppercase = bUppercase;
    }

    /// <summary>
    /// Every comparison is false when either side is invalid or the styles differ, so !(a &lt; b)
    /// does not imply a &gt;= b. Case is not compared by itself; for parsed Roman and letter
    /// numbers it is already part of the style.
    /// </summary>
    public static bool operator ==(StyledNumber numThis, StyledNumber numOther)
    {
        return numThis.m_bValid && numOther.m_bValid && numThis.m_nfc == numOther.m_nfc && numThis.m_number == numOther.m_number;
    }

    public static bool operator !=(StyledNumber numThis, StyledNumber numOther)
    {
        return !(numThis == numOther);
    }

    public static bool operator >(StyledNumber numThis, StyledNumber numOther)
    {
        return numThis.m_bValid && numOther.m_bValid && numThis.m_nfc == numOther.m_nfc && numThis.m_number > numOther.m_number;
    }

    public static bool operator <(StyledNumber numThis, StyledNumber numOther)
    {
        return numThis.m_bValid && numOther.m_bValid && numThis.m_nfc == numOther.m_nfc && numThis.m_number < numOther.m_number;
    }

    public static bool operator <=(StyledNumber numThis, StyledNumber numOther)
    {
        return numThis.m_bValid && numOther.m_bValid && numThis.m_nfc == numOther.m_nfc && !(numThis.m_number > numOther.m_number);
    }

    public static bool operator >=(StyledNumber numThis, StyledNumber numOther)
    {
        return numThis.m_bValid && numOther.m_bValid && numThis.m_nfc == numOther.m_nfc && !(numThis.m_number < numOther.m_number);
    }

    /// <summary>
    /// No range is enforced; subtracting can give zero or a negative value that still counts as
    /// valid.
    /// </summary>
    public static StyledNumber operator +(StyledNumber numThis, int n) 
    {
        if (numThis.IsValid) return new StyledNumber(numThis.Value + n, numThis.Style, numThis.IsUppercase);
        return StyledNumber.Nothing;
    }

        public static StyledNumber operator -(StyledNumber numThis, int n)
    {
        if (numThis.IsValid) return new StyledNumber(numThis.Value - n, numThis.Style, numThis.IsUppercase);
        return StyledNumber.Nothing;
    }

        public override bool Equals(object o)
    {
        return this == (StyledNumber)o;
    }

        /// <summary>
        /// Values equal under == always share number and style, so they hash alike; case is left
        /// out to match ==.
        /// </summary>
        public override int GetHashCode()
        {
            return m_number.GetHashCode() ^ m_nfc.GetHashCode();
        }

    public static StyledNumber Parse(string str)
    {
        // A limit of -1 disables both checks, since they only apply when positive, and ENfc.eNone
        // skips the letter-continuation attempt.
        return StyledNumber.Parse(str, -1, -1, ENfc.eNone, 0);
    }

    public static StyledNumber Parse(string str, int nMaxNo, int nMaxNoLettersInNumber)
    {
        return StyledNumber.Parse(str, nMaxNo, nMaxNoLettersInNumber, ENfc.eNone, 0);
    }

    /// <summary>
    /// stylePrev and numPrev decide ambiguous strings: with previous lower letter style and numPrev
    /// 8, "i" reads as letter 9, not Roman 1.
    /// </summary>
    public static StyledNumber Parse(string str, int nMaxNo, int nMaxNoLettersInNumber, ENfc stylePrev, int numPrev)
    {
        StyledNumber num = StyledNumber.Nothing;
        if (num.ParseInstance(str, nMaxNo, nMaxNoLettersInNumber, stylePrev, numPrev)) return num;
        return StyledNumber.Nothing;
    }

    // Instance methods:
    // -----------------
    private bool ParseInstance(string str, int nMaxNo, int nMaxNoLettersInNumber, ENfc stylePrev, int numPrev)
    // Returns true if and only if valid.
    {
        char c;

        m_bValid = true;
        // An empty string is invalid; a null string throws here.
        if (str.Length == 0) { return m_bValid = false; }
        
        // Into a private, "fresh instance" of the struct, load a decoded (and validated) version of the
        // passed-in cell material:
        c = str[0];
        // Only the first character picks the parser; ParseArabic then checks the rest.
        if (Char.IsDigit(c)) return ParseArabic(str, nMaxNo); // digits 0 thru 9
                    
        if (IsAscii(c))
        {
            // A letter number continuing the previous letter style is tried first:
            if (stylePrev == ENfc.eLetterLowerCompactHtml && !Char.IsUpper(c) ||
                stylePrev == ENfc.eLetterUpperCompactHtml && Char.IsUpper(c))
            {
                if (ParseLetter(str, nMaxNo, nMaxNoLettersInNumber))
                {
                    // A letter reading is kept only if it repeats or follows the previous number;
                    // otherwise Roman is tried, then letter again.
                    if (m_number == numPrev || m_number == numPrev + 1) return true;
                }
                m_bValid = true;
            }
            if (!ParseRoman(str, nMaxNo)) 
            { 
                // ParseRoman leaves m_bValid false on failure and ParseLetter only ever clears it,
                // so it must be set again first.
                m_bValid = true; 
                return ParseLetter(str, nMaxNo, nMaxNoLettersInNumber); 
            } 
            return true;
        }
        return m_bValid = false;
    }

    public bool IsValid { get { return m_bValid; } }

    public bool IsUppercase { get { return m_bUppercase; } }

    public int Value { get { return m_number; } }

    public ENfc Style
    {
        get { return m_nfc; }
    }

    public override string ToString()
    {
        StringBuilder sb = new StringBuilder(10);
        if (m_bValid)
        {
            Auton.WriteNumb(sb, m_number, m_nfc);
        }
        else
        {
            sb.Append('*');
        }
        return sb.ToString();
    }

    private static bool IsAscii(char c)
    // Letters below 0x7F only:
    {
        return Char.IsLetter(c) && (c < 0x7F);
    }

    // Members supporting ParseInstance():
    // -----------------------------------
    private bool ParseArabic(string str, int nMaxNo)
    {
        int i, n;

        m_nfc = ENfc.eArabic;
        n = str.Length;
        for (i = 0; i < n; ++i)
        {
            if (!Char.IsDigit(str[i])) return m_bValid = false;
        }
        try
        {
            // Int32.Parse rejects Unicode digits that Char.IsDigit accepts and values past
            // Int32.MaxValue; both land in the catch as invalid.
            m_number = Int32.Parse(str);
            if (nMaxNo > 0 && m_number > nMaxNo) { m_bValid = false; }
        }
        catch (Exception)
        {
            m_bValid = false;
        }
        return m_bValid;
    }

    // Input str is assumed already verified as having only unicode letter characters
    private bool ParseRoman(string str, int nMaxNo)
    {
        StringBuilder sb = new StringBuilder(10);
        int nPrevious = 0, i, j, n, nFinal;

        m_nfc = ENfc.eRomanLower;
        m_number = 0;
        if ((n = str.Length) == 0) return m_bValid = false;

        m_bUppercase = Char.IsUpper(str[0]);
        if (m_bUppercase) m_nfc = ENfc.eRomanUpper;
        
        for (j = 0; j < n;)
        {
            i = nPrevious;
            j = ParseRomanTerm(str, j, n, out nFinal, ref nPrevious);
            m_number += nFinal;
            // A term that raises the base makes the total so far subtractive: for "IX", 1 becomes
            // 10 - 1 = 9; "XIV" gives 10 + (5 - 1) = 14.
            if (nPrevious > i) m_number = nPrevious - m_number; 
        }
        if (nMaxNo > 0 && m_number > nMaxNo) { m_bValid = false; }
        
        if (m_bValid)
        {
            Auton.WriteNumb(sb, m_number, m_nfc);
            // Only a string that WriteNumb writes back identically is kept, so spellings the term
            // parser tolerates but WriteNumb writes otherwise are rejected.
            if (str != sb.ToString()) { m_bValid = false; }
        }
        return m_bValid;
    }

    /// <summary>
    /// Returns the index after the term; nResult is its value, and nCurBase rises when a larger
    /// digit is read. Returning idxEnd on a bad character also ends the caller's loop.
    /// </summary>
    private int ParseRomanTerm(string str, int i, int idxEnd, out int nResult, ref int nCurBase)
    {
        char c;
        object o;
        int n, np, nLocal, nLocalPrior, nUnit;

        nResult = 0;
        if (i == idxEnd) return i;

        // Read the 1st letter and evaluate it as a unit digit N, say; If it follows a larger unit digit N2, then the
        // result becomes N2 - N  (and nCurBase becomes N2);  Parse out following unit digits until one evaluates
        // not to exceed nCurBase; if one exceeds nCurBase, add it to the result;
        c = str[i];
        // All digits must share the case of the first one.
        if (m_bUppercase != Char.IsUpper(c)) { m_bValid = false; return idxEnd; }
        if (!m_bUppercase) c = Char.ToUpper(c);
        // Hashtable returns null for a missing key, so any letter outside the table is invalid.
        if ((o = m_lstRomanDigits[c]) == null) { m_bValid = false; return idxEnd; }
        if ((nUnit = (int)o) > nCurBase)
        {
            // Move the base up by the unit we just read, but don't accept any bigger:
            nCurBase = nUnit;
            return i + 1;
        }
        if (nUnit == nCurBase)
        {
            // nUnit is the base; representation is an uninterrupted string of them:
            nResult = nUnit;
            return i + 1;
        }
        // We have a subtractive unit:
        np = n = (nResult = nUnit);
        ++i;

        // Read other smaller digits; add, and subtract if needed:
        while (i < idxEnd)
        {
            nLocalPrior = np;
            i = ParseRomanTerm(str, i, idxEnd, out nLocal, ref np);
            nResult += nLocal;
            if (np > nLocalPrior)
            {
                if (np > nCurBase) 
                { 
                    nCurBase = np; 
                    return i; 
                }
                nResult = np - nResult; 
                if (np == nCurBase) return i;
            }
        }
        return idxEnd;
    }
    
    private bool ParseLetter(string str, int nMaxNo, int nMaxNoLettersInNumber)
    // Validates using A..Z as enumerators, not as computed values.
    {
        int i, n;
        int t;

        n = str.Length;
        // 64 and 96 sit just below 'A' and 'a', so digits run 1 to 26 with no zero: "z" is 26,
        // "aa" is 26 + 1 = 27.
        t = 64;
        m_nfc = ENfc.eLetterLowerCompactHtml;
        // The letter limit also bounds how large m_number can grow.
        if (nMaxNoLettersInNumber > 0 && n > nMaxNoLettersInNumber) { return m_bValid = false; }

        m_bUppercase = Char.IsUpper(str[0]);
        if (m_bUppercase) m_nfc = ENfc.eLetterUpperCompactHtml;

        // In this series, 'A' is the CHAR_MIN, and must be subtracted instead of adding it:
        if (!m_bUppercase) t = 96;
        m_number = 0;
        for (i = 0; i < n; ++i)
        {
            char c = str[i];
            if (i > 0)
            {
                // The first character was checked by the caller; the rest must be ASCII letters in
                // the same case.
                if (!IsAscii(c) || Char.IsUpper(c) != m_bUppercase) return m_bValid = false;
            }
            m_number = m_number * 26 + c - t;
        }
        if (nMaxNo > 0 && m_number > nMaxNo) { m_bValid = false; }
        return m_bValid;
    }
    
    // Shared table of Roman digit values:
    private static Hashtable GetRomanDigits()
    {
        Hashtable lst = new Hashtable();
        lst.Add('I', 1);
        lst.Add('V', 5);
        lst.Add('X', 10);
        lst.Add('L', 50);
        lst.Add('C', 100);
        lst.Add('D', 500);
        lst.Add('M', 1000);
        lst.Add('Q', 5000);
        lst.Add('W', 10000);
        lst.Add('Y', 50000);
        return lst;
    }
    private static Hashtable m_lstRomanDigits = StyledNumber.GetRomanDigits();
}
}
