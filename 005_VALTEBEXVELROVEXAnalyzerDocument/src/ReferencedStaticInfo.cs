/*
 * Carries only a file path, taken from the constructor argument or copied from another instance,
 * and keeps the inherited DMS defaults. Its two short-name getters return null, not the base
 * class's empty string.
 */
namespace VALTEBEX.VELROVEX.Analyzer.Document
{
    public class ReferencedStaticInfo : ReferencedFileInfo
    {
        public ReferencedStaticInfo(string sPath)
        {
            m_filePath = sPath;
        }

        public ReferencedStaticInfo()
        {
            
        }

        public ReferencedStaticInfo(ReferencedStaticInfo source)
        {
            m_filePath = source.m_filePath;
        }

        public override string GetShortFilePath()
        {
            return null;
        }

        public override string GetShortenedFileName()
        {
            return null;
        }
    }
}
