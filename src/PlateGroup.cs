/*
 * Stores an integer group index on a GameObject for other components to read.
 */
using UnityEngine;

public class PlateGroup : MonoBehaviour {

	public int groupIndex;

}
