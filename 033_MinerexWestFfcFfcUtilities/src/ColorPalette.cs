using System;
using System.Drawing;
using System.Collections;

namespace Minerex.West.Ffc.FfcUtilities {
	/// <summary>
	/// Produces palette of colors, based on basic colors
	/// and color weights
	/// </summary>
	public class ColorPalette {
		private class WeightedColor {
			internal Color Color;
			internal int Weight;

			internal WeightedColor(Color theColor, int theWeight) {
				Color = theColor;
				Weight = theWeight;
			}
		}
		/// <summary>
		/// One slot per bit of a uint id, all initialised to black with weight 100.
		/// </summary>
		private WeightedColor[] myBasicWeightedColors = new WeightedColor[32];

		/// <summary>
		/// Component color indexes have 0x12345 meaning. 1 in position make this
		/// color index significant
		/// </summary>
		public ColorPalette() {
			for( int i = 0; i < myBasicWeightedColors.Length; i++) {
				myBasicWeightedColors[i] = new WeightedColor (Color.Black, 100);
			}
		}

		/// <summary>
		/// Define a component color with id.
		/// </summary>
		/// <param name="theId">
		/// to identity the component color
		/// </param>
		/// <param name="theColor">
		/// the component color
		/// </param>
		/// <param name="theWeight">
		/// component weight. Influences derived colors
		/// </param>
		public void Add(uint theId, Color theColor, int theWeight) {
			int[] indexes = IdToIndexes(theId);
			if ( indexes.Length != 1 ) {
				// Only ids with exactly one bit set name a basic colour; 0 or multi-bit ids are
				// rejected.
				throw new Exception("Color Id "+theId+" cannot designate a basic color");
			}
			myBasicWeightedColors[indexes[0]] = new WeightedColor (theColor, theWeight);
		}

		/// <summary>
		/// Get color by identity
		/// </summary>
		public Color this[uint theId] 
		{
			get
			{
				int[] indexes = IdToIndexes(theId);
				int wTotal = 0;
				foreach (int index in indexes) {
					wTotal += myBasicWeightedColors[index].Weight;		
				}

				float r = 0;
				float g = 0;
				float b = 0;
				foreach (int index in indexes) {
					WeightedColor wc = myBasicWeightedColors[index];
					// Weights blend the colours in subtractive form (255 minus each channel). E.g.
					// red and blue at equal weight: (0+127.5) and (255+0)/2 give R=255-127=128,
					// G=0, B=128.
					float percent = wTotal == 0 
						? 1
						: (float)wc.Weight / wTotal;
					r += (255-wc.Color.R)*percent;
					g += (255-wc.Color.G)*percent;
					b += (255-wc.Color.B)*percent;
				}
				return Color.FromArgb(255-(int)r, 255-(int)g, 255-(int)b);
			}
		}

		/// <summary>
		/// Return most contrasted basic color
		/// </summary>
		/// <param name="theColor">base color
		/// Each component of the result is either 0 or 255
		/// </param>
		/// <returns>
		/// most contrasted color
		/// </returns>
		public static Color GetMostContrastFrom(Color theColor)
		{
			// Each channel flips independently around 128, so the result is one of the eight
			// corner colours.
			return Color.FromArgb(theColor.R < 128 ? 255 : 0, 
				theColor.G < 128 ? 255 : 0, 
				theColor.B < 128 ? 255 : 0);
		}

		/// <summary>
		/// Returns indexes of bits set (=1)
		/// </summary>
		/// <param name="theId">
		/// non-0
		/// </param>
		/// <returns>
		/// array of indexes corresponding to significant bits
		/// </returns>
		private int[] IdToIndexes(uint theId)
		{
			ArrayList strs = new ArrayList();
			uint f = 1; // mask "1"
			// Index i is included when bit i is set; id 5 gives {0, 2}.
			for (int i = 0; i < 32; i++) {
				if (( theId & f ) != 0) {
					strs.Add(i);
				}
				f <<= 1;
			}
			return (int[])strs.ToArray(typeof(int));
		}
	}
}
