/*
 * Writes a screen resolution as "widthxheight" and reads it back.
 */
using UnityEngine;

namespace SelbeRio.Common
{
	public static class StringUtils
	{
		public static string resolutionToString(Resolution r)
		{
			return r.width + "x" + r.height;
		}

		public static Resolution stringToResolution(string s)
		{
			string[] parts = s.Split('x');
			Resolution r = new Resolution();
			r.width = int.Parse(parts[0].Trim());
			r.height = int.Parse(parts[1].Trim());
			return r;
		}
	}
}
