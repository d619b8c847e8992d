/*
 * Wraps the cite finder's citation form enum in a local FormType, mapping each known form by name
 * and leaving any other value as None. The mapping is fixed at construction and read through Form
 * or ToString.
 */
using Minerex.West.Welvolia.Text.Recognizers.CitationRecognition.DesktopCiteFinder;
using System;

namespace Minerex.West.Welvolia.BriefToolsII.CiteRecognition.Cites
{
	[Serializable]
	public class CiteForm
	{
		public enum FormType
		{
			None,
			Duplicate,
			Explanatory,
			Main,
			Short,
			Id,
			Infra,
			Supra,
			Underline
		};

		FormType _form;

		public CiteForm(wgCiteFormEnum form)
		{
			// Starts as None, so a value that reaches the empty default still leaves a defined
			// form.
			_form=FormType.None;
			switch(form)
			{
				case wgCiteFormEnum.wgCiteFormMain:
					_form = FormType.Main;
					break;
				case wgCiteFormEnum.wgCiteFormDuplicate:
					_form = FormType.Duplicate;
					break;
				case wgCiteFormEnum.wgCiteFormExplanatory:
					_form = FormType.Explanatory;
					break;
				case wgCiteFormEnum.wgCiteFormShort:
					_form = FormType.Short;
					break;
				case wgCiteFormEnum.wgCiteFormId:
					_form = FormType.Id;
					break;
				case wgCiteFormEnum.wgCiteFormInfra:
					_form = FormType.Infra;
					break;
				case wgCiteFormEnum.wgCiteFormSupra:
					_form = FormType.Supra;
					break;
				case wgCiteFormEnum.wgCiteFormUnderline:
					_form = FormType.Underline;
					break;
				default:
					break;
			} 
		}

		public FormType Form
		{
			get { return _form; }
		}

		public override string ToString()
		{
			// Gives the FormType name, e.g. "Supra".
			return _form.ToString();
		}

	}
}
