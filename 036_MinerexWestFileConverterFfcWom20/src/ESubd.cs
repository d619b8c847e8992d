/*
 * Defines four subdocument kinds, eMain through eHdd, with fixed values 0 to 3.
 */
namespace Minerex.West.FileConverter.FfcWom2003
{
    internal enum ESubd 
    {
        eMain=0,
        eFtn=1,
        eEdn=2,
        eHdd=3
        }
}
