// Stand-in for the Windows GDI font calls (gdi32: CreateFontIndirect, SelectObject,
// GetTextExtentPoint32, DeleteObject and their LOGFONT/SIZE types) that DocSpace uses to measure
// a space. There is no GDI here: CreateFontIndirect fails (returns IntPtr.Zero, as gdi32 does on
// failure), so the caller takes its own fallback; the other calls are never reached.
using System;

namespace Gdi32
{
    public enum FontWeight { FW_NORMAL = 400, FW_BOLD = 700 }
    public enum FontPrecision : byte { OUT_DEFAULT_PRECIS = 0 }
    public enum FontClipPrecision : byte { CLIP_DEFAULT_PRECIS = 0 }
    public enum FontQuality : byte { DEFAULT_QUALITY = 0 }
    public enum FontPitchAndFamily : byte { DEFAULT_PITCH = 0 }

    public class LOGFONT
    {
        public int lfHeight, lfWidth, lfEscapement, lfOrientation;
        public FontWeight lfWeight;
        public byte lfItalic, lfUnderline, lfStrikeOut, lfCharSet;
        public FontPrecision lfOutPrecision;
        public FontClipPrecision lfClipPrecision;
        public FontQuality lfQuality;
        public FontPitchAndFamily lfPitchAndFamily;
        public string lfFaceName;
    }

    public struct SIZE
    {
        public int cx, cy;
    }

    public static class FontMethods
    {
        public static IntPtr CreateFontIndirect(LOGFONT lf)
        {
            return IntPtr.Zero;
        }

        public static IntPtr SelectObject(IntPtr hdc, IntPtr hObject) { throw new NotSupportedException("GDI is not available here."); }
        public static bool GetTextExtentPoint32(IntPtr hdc, string s, int c, out SIZE size) { throw new NotSupportedException("GDI is not available here."); }
        public static bool DeleteObject(IntPtr hObject) { throw new NotSupportedException("GDI is not available here."); }
    }
}
