/*
 * Reads named binary resources embedded in this assembly under the namespace's "res.Resource" base
 * name and decodes them as Windows-1252 text. The properties read the resource again on every
 * call, and GetChSetContent fetches a numbered table.
 */
namespace Minerex.West.FileConverter.DpChar
{
	internal class Resource
	{
		#region Features

		/// <summary>
		/// Read file "fonts"
		/// </summary>
		internal static string FontFileContent
		{
			get
			{
				// A missing resource yields null from the cast, and Encoding.GetString throws
				// ArgumentNullException on null.
				return (ourEnc.GetString (ourResourceManager.GetObject ("fonts") as byte []));
			}
		}

		/// <summary>
		/// Read file "mult"
		/// </summary>
		internal static string MultContent
		{
			get
			{
				return (ourEnc.GetString (ourResourceManager.GetObject ("mult") as byte []));
			}
		}

		/// <summary>
		/// Read file "SymChSet_&lt;tableNo&gt;"
		/// </summary>
		internal static string GetChSetContent (int i)
		{
			// Unlike the fixed-name properties, a missing table number returns null instead of
			// throwing.
			string	sContent		= null;

			object	o				= ourResourceManager.GetObject ("SymChSet_" + i);
			if (o != null)
				sContent			= ourEnc.GetString (o as byte []);

			return (sContent);
		}

		/// <summary>
		/// Read file "u"
		/// </summary>
		internal static string UnicodeTableContent
		{
			get
			{
				return (ourEnc.GetString (ourResourceManager.GetObject ("u") as byte []));
			}
		}

		/// <summary>
		/// Read file "ub"
		/// </summary>
		internal static string CompressTableContent
		{
			get
			{
				return (ourEnc.GetString (ourResourceManager.GetObject ("ub") as byte []));
			}
		}

		/// <summary>
		/// Read file "dp"
		/// </summary>
		internal static string DpSpecialDescrContent
		{
			get
			{
				return (ourEnc.GetString (ourResourceManager.GetObject ("dp") as byte []));
			}
		}

		#endregion

		private static System.Text.Encoding				ourEnc				= System.Text.Encoding.GetEncoding (1252);
		/// <summary>
		/// Built once per process; the base name follows the class's namespace, so moving the class
		/// changes where resources are looked up.
		/// </summary>
		private static System.Resources.ResourceManager	ourResourceManager	= new System.Resources.ResourceManager (typeof(Resource).Namespace + ".res.Resource", typeof(Resource).Assembly);
	}
}
