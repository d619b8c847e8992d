/*
 * Attribute that tags a class or method as a rule. It carries a description plus optional
 * identifier and category strings, which are set through either constructor or as named
 * properties.
 */
using System;

namespace VALTEBEX.VELROVEX.Analyzer.Rules
{
    /// <summary>
    /// AllowMultiple keeps its default of false, so a target can carry this attribute only once.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Method)]
    public sealed class RuleAttribute : Attribute
    {
        /// <summary>
        /// Starts as an empty string, so an unset value reads as empty rather than null.
        /// </summary>
        private string m_description = string.Empty;
        public string Description
        {
            get { return m_description; }
            set { m_description = value; }
        }

        private string m_ruleIdentifier = string.Empty;
        public string Identifier
        {
            get { return m_ruleIdentifier; }
            set { m_ruleIdentifier = value; }
        }

        private string m_ruleCategory = string.Empty;
        public string Category
        {
            get { return m_ruleCategory; }
            set { m_ruleCategory = value; }
        }

        /// <summary>
        /// With this overload, Identifier and Category remain empty strings.
        /// </summary>
        public RuleAttribute(string description)
        {
            this.m_description = description;
        }

        public RuleAttribute(string identifier, string category, string description)
        {
            this.m_ruleIdentifier = identifier;
            this.m_ruleCategory = category;
            this.m_description = description;
        }
    }
}
