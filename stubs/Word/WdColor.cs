// Stand-in for Word's WdColor enumeration (members the callers use).
namespace Word
{
    public enum WdColor
    {
        wdColorAutomatic = -16777216,
        wdColorBlack = 0,
        wdColorPlum = 0x663399
    }
}
