/*
 * Maps the cite finder's publication jurisdiction to Federal or State, with any other value left
 * as None, and exposes it through Juris and ToString.
 */
using Minerex.West.Welvolia.Text.Recognizers.CitationRecognition.DesktopCiteFinder;
using System;

namespace Minerex.West.Welvolia.BriefToolsII.CiteRecognition.Cites
{
	[Serializable]
	public class CiteJuris
	{
		public enum JurisdictionType
		{
			Federal, State, None 
		};

		JurisdictionType _juris;
	
		public CiteJuris(wgPublicationJurisdictionEnum juris)
		{
			// Default for values the switch does not list.
			_juris = JurisdictionType.None;
			switch(juris)
			{
				case wgPublicationJurisdictionEnum.wgStateJurisdiction:
					_juris=JurisdictionType.State;
					break;
				case wgPublicationJurisdictionEnum.wgFederalJurisdiction:
					_juris=JurisdictionType.Federal;
					break;
			}
		}

		public JurisdictionType Juris
		{
			get { return _juris; }
		}

		public override string ToString()
		{
			return _juris.ToString();
		}
	}
}
