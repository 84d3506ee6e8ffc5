/*
 * Static security holder whose checkSecurity returns true regardless of data or alreadyChecked.
 */
using UnityEngine;

namespace SelbeRio.Interface
{
public class Security 
{

	public static int[] data = null;
	public static bool alreadyChecked = false;

	public static bool checkSecurity()
	{
		return true;
	}

}
}
