/*
 * Keeps this object's renderer on the named sorting layer by reassigning it every frame, in edit
 * mode too, so anything that changes the layer is overridden next frame.
 */
using UnityEngine;

namespace SelbeRio.Visual  {
	[RequireComponent(typeof(LineRenderer))]
	[ExecuteInEditMode]
	/// <summary>
	/// THIS IS NOT HOW YOU NORMALLY SHOULD SET SORTING LAYER
	/// https://blogs.unity3d.com/2018/01/31/2d-fall-tutorial-entities-and-rendering-in-2018-1/
	/// But this is the only way to annimate world space line renderer.
	/// It defacto inforces the animation of object on a decired sorting layer. 
	/// </summary>
	public class LineRendererLayer : MonoBehaviour {  // attach me to a line renderer component

	    public string sortingLayer; // make sure it's the same name as your sorting layer

		Renderer getMeshRenderer()
		{
			return gameObject.GetComponent<Renderer>();
		}
		
		// Update is called once per frame
		void Update () {
			// set renderer layer name if the layer exists
			if (getMeshRenderer().sortingLayerName != sortingLayer && sortingLayer != string.Empty)
				getMeshRenderer().sortingLayerName = sortingLayer;
		}
	}
}
