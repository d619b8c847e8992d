/*
 * Loads the noise word list from Analyzer.NoiseWords.txt in the executing assembly's directory,
 * keeping every line not starting with ';' and sorting the result. Instances are created lazily
 * per thread through Instance, so each thread reads the file on first use, and Refresh rereads it
 * in place.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Exception = System.Exception;
using System.Reflection;
using VALTEBEX.VELROVEX.Analyzer.Common;
using VALTEBEX.VELROVEX.Analyzer.Logger;

namespace VALTEBEX.VELROVEX.Analyzer.Jargon
{
    public class NoiseWords
    {
        private readonly List<string> _noiseWords = new List<string>();

        private NoiseWords()
        {
            ReadNoiseWords();

            Logger.Logger.Debug("Noisewords creation complete. Noiseword count: " + _noiseWords.Count);
        }

        /// <summary>
        /// ThreadStatic gives each thread its own instance, so no locking guards the lazy creation
        /// in Instance.
        /// </summary>
        [ThreadStatic] private static NoiseWords _instance;

        public IList<string> NoiseWordsList
        {
            // The read-only wrapper tracks the live list, so its contents change after Refresh;
            // NoiseWordsArray is a snapshot copy instead.
            get { return _noiseWords.AsReadOnly(); }
        }

        public Array NoiseWordsArray
        {
            get { return _noiseWords.ToArray(); }
        }

        public static NoiseWords Instance
        {
            get { return _instance ?? (_instance = new NoiseWords()); }
        }

        //Clears the noiseword list and reads a fresh copy from disk
        public void Refresh()
        {
            // Clearing first keeps ReadNoiseWords, which only appends, from duplicating every
            // word.
            _noiseWords.Clear();

            ReadNoiseWords();

            Logger.Logger.Debug("Noisewords refresh complete. Noiseword count: " + _noiseWords.Count);
        }

        protected void ReadNoiseWords()
        {
            string lBasePath = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
            if (lBasePath == null)
            {
                throw new NullReferenceException("codeBase");
            }
            // A leading file:\ prefix is removed so the directory can be combined into a plain
            // file path.
            if (lBasePath.StartsWith(@"file:\", StringComparison.Ordinal))
            {
                lBasePath = lBasePath.Substring(@"file:\".Length);
            }
            FileInfo lFileInfo = new FileInfo(Path.Combine(lBasePath, "Analyzer.NoiseWords.txt"));

            Logger.Logger.Debug("Reading noise words from file: " + lFileInfo.FullName);

            StreamReader lStreamReader = lFileInfo.OpenText();
            string lLine = lStreamReader.ReadLine();
            while (lLine != null)
            {
                //comment lines begin with a ";" - we can ignore these
                if (!StringUtil.StartsWith(lLine, ';'))
                {
                    _noiseWords.Add(lLine);
                }
                lLine = lStreamReader.ReadLine();
            }

            lStreamReader.Close();
            Logger.Logger.Debug("Noise word count: " + _noiseWords.Count);

            // Sorting after the read puts the list in default string order regardless of the order
            // in the file.
            _noiseWords.Sort();
        }
    }
}
