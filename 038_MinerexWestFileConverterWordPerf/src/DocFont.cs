namespace Minerex.West.FileConverter.WordPerfectConverter
{
    #region Namespaces

    using System;
    using Minerex.West.FileConverter.Configuration;    
    using Minerex.West.FileConverter.DpChar;

    #endregion //Namespaces
    #region Doc Font Class
    /// <summary>
    /// This class is used to maintain a map for the fonts
    /// that can appear in the input document
    /// This class will enforce that both the fontname must be 
    /// same to allow for an "==" table operation on the fonts
    /// </summary>
    public class DocFont : DpFontWrapper
    {
        #region Public Methods

        public byte CharSet
        {
            get
            {
                // Every DocFont reports the same CharSet value, whatever its name.
                return 1;
            }
        }

        #region Constructors
        /// <summary>
        /// Public constructor for the font class
        /// </summary>
        /// <param name="tagAllowed"></param>
        public DocFont(SgmTag tagAllowed)
            : base(true, tagAllowed, true)
        {
        }//End of Constructor
        public DocFont(string fontName)
            : base(true, (SgmTag)null)
        {
            this.FontName = fontName;
        }//End of Constructor
        public DocFont(DocFont Other) : base(true, (SgmTag)null)
        {
            // Only FontName is copied, and Other must not be null. Everything else comes from the
            // base constructor, as for a new font.
            this.FontName = Other.FontName;
        }//End of Constructor

        #endregion //Constructors
        #region Comparison Operator
        /// <summary>
        /// To check if the font is same
        /// </summary>
        /// <param name="thisFont"></param>
        /// <param name="other"></param>
        /// <returns></returns>
        public static bool operator ==(DocFont thisFont,
                DocFont other)
        {
            //Hack for null check
            if ((object)thisFont == null)
            {
                // The object casts keep these null checks from calling this operator again. Two
                // nulls are equal, and a null never equals a font.
                return ((object)other == null);
            }
            else if ((object)other == null)
            {
                return ((object)thisFont == null);
            }
            //End Hack
            return (String.Compare(thisFont.FontName, other.FontName) == 0);
        }//End of operator FontName
        /// <summary>
        /// To check if the font is different
        /// </summary>
        /// <param name="thisFont"></param>
        /// <param name="other"></param>
        /// <returns></returns>
        public static bool operator !=(DocFont thisFont,
                DocFont other)
        {
            return !(thisFont == other);
        }//End of operator !FontName
        #endregion //Comparison Operator

        #endregion //Public Methods
    }
    #endregion //Doc Font Class    
}
