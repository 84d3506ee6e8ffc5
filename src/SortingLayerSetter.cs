/*
 * setSortingLayer gives every SpriteRenderer on this object and its children, inactive ones
 * included, the chosen sorting layer and order; it runs only when called, in edit mode as well as
 * in play.
 */
using UnityEngine;

[ExecuteInEditMode]
public class SortingLayerSetter : MonoBehaviour {

public string layerName = "foreground1";
public int sortingOrder = 0;

public void setSortingLayer () {
	Debug.Log("Update layers called!");
	var transforms = GetComponentsInChildren<Transform>(true);
	
	foreach(var tr in transforms){
		var sprite = tr.GetComponent<SpriteRenderer>();
		if(sprite){
			sprite.sortingLayerName = layerName;
			sprite.sortingOrder = sortingOrder;
		}
	}
}
}
