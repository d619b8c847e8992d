namespace VALTEBEX.VELROVEX.Analyzer.Configuration
{
    /// <summary>
    /// Analyzer parameter to get different parameter values.
    /// </summary>
    public class AnalyzerParameter
    {
        /// <summary>
        /// Gets the thread instance.
        /// </summary>
        /// <value>The thread instance.</value>
        public static AnalyzerParameters ThreadInstance
        {
            // Returns this thread's AnalyzerParameters, which is null until
            // AnalyzerParameters.CreateInstance runs on the thread, so every overload below needs
            // it to have been called.
            get { return AnalyzerParameters.Instance; }
        }
        #region Public Static Methods

        /// <summary>
        /// Gets the value.
        /// </summary>
        /// <param name="configTagName">Name of the config tag.</param>
        /// <param name="defaultValue">if set to <c>true</c> [default value].</param>
        /// <returns></returns>
        public static bool GetValue(string configTagName, bool defaultValue)
        {
            return AnalyzerParameter.GetValue(AnalyzerParameter.ThreadInstance,
                configTagName, defaultValue);
        }

        /// <summary>
        /// Gets the value converted to integer.
        /// </summary>
        /// <param name="configTagName">Name of the config tag.</param>
        /// <param name="defaultValue">The default value.</param>
        /// <returns></returns>
        public static int GetValue(string configTagName, int defaultValue)
        {
            return AnalyzerParameter.GetValue(AnalyzerParameter.ThreadInstance,
               configTagName, defaultValue);
        }

        /// <summary>
        /// Gets the value converted to unsigned integer.
        /// </summary>
        /// <param name="configTagName">Name of the config tag.</param>
        /// <param name="defaultValue">The default value.</param>
        /// <returns></returns>
        public static uint GetValue(string configTagName, uint defaultValue)
        {
            return AnalyzerParameter.GetValue(AnalyzerParameter.ThreadInstance,
              configTagName, defaultValue);
        }

        /// <summary>
        /// Gets the value converted to double.
        /// </summary>
        /// <param name="configTagName">Name of the config tag.</param>
        /// <param name="defaultValue">The default value.</param>
        /// <returns></returns>
        public static double GetValue(string configTagName, double defaultValue)
        {
            return AnalyzerParameter.GetValue(AnalyzerParameter.ThreadInstance,
            configTagName, defaultValue);
        }

        /// <summary>
        /// Gets the value converted to string.
        /// </summary>
        /// <param name="configTagName">Name of the config tag.</param>
        /// <param name="defaultValue">The default value.</param>
        /// <returns></returns>
        public static string GetValue(string configTagName, string defaultValue)
        {
            return AnalyzerParameter.GetValue(AnalyzerParameter.ThreadInstance,
                configTagName, defaultValue);
        }

        /// <summary>
        /// Gets the value.
        /// </summary>
        /// <param name="instance">The instance.</param>
        /// <param name="configTagName">Name of the config tag.</param>
        /// <param name="defaultValue">if set to <c>true</c> [default value].</param>
        /// <returns></returns>
        public static bool GetValue(AnalyzerParameters instance,
            string configTagName, bool defaultValue)
        {
            // A null instance throws here; no overload in this class checks for it.
            return instance.ConvertToBool(configTagName, defaultValue);
        }

        /// <summary>
        /// Gets the value value converted to integer.
        /// </summary>
        /// <param name="instance">The instance.</param>
        /// <param name="configTagName">Name of the config tag.</param>
        /// <param name="defaultValue">The default value.</param>
        /// <returns></returns>
        public static int GetValue(AnalyzerParameters instance,
            string configTagName, int defaultValue)
        {
            return instance.ConvertToInt(configTagName, defaultValue);
        }

        /// <summary>
        /// Gets the value converted to unsigned integer.
        /// </summary>
        /// <param name="instance">The instance.</param>
        /// <param name="configTagName">Name of the config tag.</param>
        /// <param name="defaultValue">The default value.</param>
        /// <returns></returns>
        public static uint GetValue(AnalyzerParameters instance,
            string configTagName, uint defaultValue)
        {
            return instance.ConvertToUInt32(configTagName, defaultValue);
        }

        /// <summary>
        /// Gets the value converted to double.
        /// </summary>
        /// <param name="instance">The instance.</param>
        /// <param name="configTagName">Name of the config tag.</param>
        /// <param name="defaultValue">The default value.</param>
        /// <returns></returns>
        public static double GetValue(AnalyzerParameters instance,
            string configTagName, double defaultValue)
        {
            return instance.ConvertToDouble(configTagName, defaultValue);
        }


        /// <summary>
        /// Gets the value converted to string.
        /// </summary>
        /// <param name="instance">The instance.</param>
        /// <param name="configTagName">Name of the config tag.</param>
        /// <param name="defaultValue">The default value.</param>
        /// <returns></returns>
        public static string GetValue(AnalyzerParameters instance,
            string configTagName, string defaultValue)
        {
            // Keys are stored as "category:name" by AddItem, so configTagName has to include the
            // section prefix for a match.
            if (instance.Parameters.ContainsKey(configTagName) == true)
            {
                // Returns the raw text after the first '=', with no trimming or unquoting.
                return instance.Parameters[configTagName];
            }

            return defaultValue;
        }
        #endregion
    }
}
