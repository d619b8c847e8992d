
/*
 * Declares a class that holds no state and has only an empty constructor.
 */
namespace Minerex.West.FileConverter.WordPerfectConverter
{
    public class DocMerger
    {
        public DocMerger()
        {
        }
    }
}
