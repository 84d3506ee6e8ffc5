/*
 * Each frame, also in edit mode, copies the size best fit chose for this object's Text into
 * FontSize.
 */
using UnityEngine;
using UnityEngine.UI;

namespace SelbeRio.Visual {
    [ExecuteInEditMode]
    public class ActualFontSize : MonoBehaviour {

		public float FontSize = 0;


    	// Use this for initialization
    	void Start () {
    	}

    	// Update is called once per frame
    	void Update () {
            FontSize = this.GetComponent<Text>().cachedTextGenerator.fontSizeUsedForBestFit;

        }
    }
}
