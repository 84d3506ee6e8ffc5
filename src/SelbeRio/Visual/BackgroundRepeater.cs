/*
 * Scrolls the object left from its start position and jumps back after every tileSizeZ units.
 */
using UnityEngine;

namespace SelbeRio.Visual {
    public class BackgroundRepeater : MonoBehaviour {
	    public float scrollSpeed;
	    public float tileSizeZ;

	    private Vector3 startPosition;

	    public BackgroundRepeater() {

	    }

	    void Start() {
	        startPosition = transform.position;
	    }

	    void Update() {
	        // With speed 2 and tileSizeZ 10, at 7 s the offset 14 wraps to 4.
	        float newPosition = Mathf.Repeat(Time.time * scrollSpeed, tileSizeZ);
	        transform.position = startPosition + Vector3.left * newPosition;
	    }
	}
}
