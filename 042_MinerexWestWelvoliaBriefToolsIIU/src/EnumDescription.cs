using System;
using System.Reflection;

namespace Minerex.West.Welvolia.BriefToolsII.Utilities.Common
{
	/// <summary>
	/// Allows the for assigning a description to an enum
	/// </summary>
	public class EnumDescription : System.Attribute
	{
		/// <summary>
		/// private description
		/// </summary>
		private string _description;

		/// <summary>
		/// get description of enum
		/// </summary>
		public string Description
		{
			get { return _description;}
		}

		/// <summary>
		/// constructor
		/// </summary>
		/// <param name="description"></param>
		public EnumDescription(string description)
		{
			_description = description;
		}

		/// <summary>
		/// Static Get Description
		/// </summary>
		/// <param name="e"></param>
		/// <returns></returns>
		public static EnumDescription GetDescription(System.Enum e)
		{
			Type type = e.GetType();
			// GetMember finds no member for a value that is not a named member, such as an
			// undefined number or a combined flags value.
			MemberInfo[] members = type.GetMember(e.ToString());            
			if (members != null && members.Length > 0)
			{
				object[] attributes = members[0].GetCustomAttributes(typeof(EnumDescription), false);
				if (attributes != null && attributes.Length > 0)
					return (EnumDescription)attributes[0];                
			}
			// Falls back to the enum value's own name, so callers never get null.
			return new EnumDescription(e.ToString());
		}

	}
}
