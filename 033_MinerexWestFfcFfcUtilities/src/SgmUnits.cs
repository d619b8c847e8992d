using System.Collections;
using System.IO;
using System.Text;

namespace Minerex.West.Ffc.FfcUtilities
{
    /// <summary>
    /// The units of an SGM text in order: each "&lt;...&gt;" is a tag unit (without the brackets),
    /// every other character a character unit.
    /// </summary>
    public class SgmUnits : IEnumerable
    {
        private readonly TextReader myReader;

        public SgmUnits(TextReader theReader)
        {
            myReader = theReader;
        }

        public IEnumerator GetEnumerator()
        {
            int c;
            while ((c = myReader.Read()) >= 0)
            {
                if (c != '<')
                {
                    yield return new SgmUnit((char)c);
                    continue;
                }
                StringBuilder tag = new StringBuilder();
                while ((c = myReader.Read()) >= 0 && c != '>')
                    tag.Append((char)c);
                yield return new SgmUnit(tag.ToString());
            }
        }
    }
}
