namespace VALTEBEX.VELROVEX.Analyzer.Configuration
{
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.Linq;

    using Common;
    using Shared;

    /// <summary>
    /// Analyzer Parameters class
    /// </summary>
    public partial class AnalyzerParameters
    {
        /// <summary>
        /// Each thread holds its own parameter set; Instance is null until CreateInstance runs on
        /// that thread.
        /// </summary>
        [ThreadStatic]
        private static AnalyzerParameters m_instance;

         /// <summary>
        /// Gets Analyzer parameters.
        /// </summary>
        /// <value>The parameters.</value>
        public IAEReadOnlyDictionary<string, string> Parameters
        {
            get { return this.m_AnalyzerParameters; }
        }

        /// <summary>
        /// Gets the instance.
        /// </summary>
        /// <value>The instance.</value>
        public static AnalyzerParameters Instance
        {
            get { return m_instance; }
        }

        /// <summary>
        /// Gets or sets the file location to parameters file.
        /// When set, will update the internal list of parameters
        /// to be a merger of the existing list and any loaded from the file.
        /// </summary>
        public string ParametersFile
        {
            get { return this.m_parametersFile; }

            set
            {
                // The lock object is static, so the file load is serialized across all threads,
                // even though each thread has its own instance.
                lock (lockobject)
                {
                    this.m_parametersFile = value;

                    // Clears every parameter loaded before, including any from
                    // DPUserParametersFile, and then reloads from this file alone.
                    this.Refresh();
                }
            }
        }

        /// <summary>
        /// Gets or sets the file location of UserSetting.xml
        /// </summary>
        public string DPUserParametersFile
        {
            get { return this.m_dpUserParametersFile; }

            set
            {
                lock (lockobject)
                {
                    this.m_dpUserParametersFile = value;

                    // Merges without clearing first: a key already present takes the new value and
                    // all other keys are kept. Setting ParametersFile afterwards discards these
                    // values.
                    this.ReadParameters(m_dpUserParametersFile);
                }
            }
        }

        #region Public Methods
        /// <summary>
        /// Get the value associated with the token, i.e. AuthoringLawFirmJargon
        /// e.g. AuthoringLawFirmJargon="[0-9]*\s*law\s*office"
        /// </summary>
        /// <param name="key">The key names should not be case sensitive.</param>
        /// <param name="defaultValue">The default value.</param>
        /// <returns></returns>
        public int ConvertToInt(string key, int defaultValue)
        {
            int convertedValue = defaultValue;
            string val = string.Empty;
            
            if (this.Parameters.TryGetValue(key, out val))
            {
                // TryParse sets convertedValue to 0 when it fails, so the default has to be put
                // back; a value such as "12 " or "abc" returns defaultValue.
                if (int.TryParse(val, out convertedValue) == false)
                {
                    // on failure, return default.
                    convertedValue = defaultValue;
                }
            }

            return convertedValue;
        }

        /// <summary>
        /// Get the value associated with the token, i.e. AuthoringLawFirmJargon
        /// e.g. AuthoringLawFirmJargon="[0-9]*\s*law\s*office"
        /// </summary>
        /// <param name="key">The key names should not be case sensitive.</param>
        /// <param name="defaultValue">The default value.</param>
        /// <returns></returns>
        public uint ConvertToUInt32(string key, uint defaultValue)
        {
            uint convertedValue = defaultValue;
            string val = string.Empty;

            if (this.Parameters.TryGetValue(key, out val))
            {
                // Negative text such as "-1" fails to parse and returns defaultValue instead of
                // wrapping around.
                if (uint.TryParse(val, out convertedValue) == false)
                {
                    // on failure, return default.
                    convertedValue = defaultValue;
                }
            }

            return convertedValue;
        }

        /// <summary>
        /// Get the value associated with the token, i.e. AuthoringLawFirmJargon
        /// e.g. AuthoringLawFirmJargon="[0-9]*\s*law\s*office"
        /// </summary>
        /// <param name="key">The key names should not be case sensitive.</param>
        /// <param name="defaultValue">The default value.</param>
        /// <returns></returns>
        public double ConvertToDouble(string key, double defaultValue)
        {
            double convertedValue = defaultValue;
            string val = string.Empty;

            if (this.Parameters.TryGetValue(key, out val))
            {
                // Parsing uses the invariant culture, so "0.5" is read the same on every thread
                // whatever its decimal separator.
                if (double.TryParse(val, NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out convertedValue) == false)
                {
                    // on failure, return default.
                    convertedValue = defaultValue;
                }
            }

            return convertedValue;
        }

        /// <summary>
        /// Get the value associated with the token, i.e. AuthoringLawFirmJargon
        /// e.g. AuthoringLawFirmJargon="[0-9]*\s*law\s*office"
        /// </summary>
        /// <param name="key">key names are not case sensitive.</param>
        /// <param name="defaultValue">if set to <c>true</c> [default value].</param>
        /// <returns></returns>
        public bool ConvertToBool(string key, bool defaultValue)
        {
            bool convertedValue = defaultValue;
            string val = string.Empty;

            if (this.Parameters.TryGetValue(key, out val))
            {
                // Accepts "1" or "yes" in any case as true, and "0" or "no" as false; any other
                // text, such as "true", returns defaultValue.
                if (StringUtil.IsCharacter(val, '1') == true ||
                    string.CompareOrdinal(val.ToLower(), "yes") == 0)
                {
                    convertedValue = true;
                }
                else if (StringUtil.IsCharacter(val, '0') == true ||
                    string.CompareOrdinal(val.ToLower(), "no") == 0)
                {
                    convertedValue = false;
                }
                else
                {
                    // out of the range of valid values, return default.
                    convertedValue = defaultValue;
                }
            }

            return convertedValue;
        }
        #endregion

        #region Static Methods
        /// <summary>
        /// Creates the instance.
        /// </summary>
        public static void CreateInstance()
        {
            // Starts with an empty dictionary, so every lookup returns its default until a
            // parameter file is set.
            m_instance = new AnalyzerParameters();
        }
        #endregion

        /// <summary>
        /// Gets values starting with the sectionName in ANA.
        /// </summary>
        /// <param name="sectionName">Name of the section.</param>
        /// <returns></returns>
        public List<string> GetValues(string sectionName)
        {
            // Matching is an ordinal, case-sensitive prefix test on the full "category:name" key,
            // so passing "Sec" also matches the keys of a section named "Section".
            return this.m_AnalyzerParameters.Where(kvp => kvp.Key.StartsWith(sectionName, StringComparison.Ordinal)).Select(kvp => kvp.Value).ToList();
        }
    }
}
