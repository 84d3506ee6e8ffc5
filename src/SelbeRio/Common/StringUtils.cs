/*
 * Writes a screen resolution as "widthxheight" and reads it back.
 */
using UnityEngine;

namespace SelbeRio.Common
{
	public static class StringUtils
	{
		public static string resolutionToString(Resolution resolution)
		{
			return resolution.width + "x" + resolution.height;
		}

		public static Resolution stringToResolution(string text)
		{
			// Splits on every 'x', so "1920x1080" gives width 1920 and height 1080. Text without
			// an 'x' throws at parts[1], and a part that is not a number throws from int.Parse.
			string[] parts = text.Split('x');
			Resolution resolution = new Resolution();
			resolution.width = int.Parse(parts[0].Trim());
			resolution.height = int.Parse(parts[1].Trim());
			return resolution;
		}
	}
}
