/*
 * Opens url in the browser when the mouse is released over this object.
 */
using UnityEngine;
using SelbeRio.Events;

namespace SelbeRio.Interface
{
	public class SiteButton : MonoBehaviour
	{
		public string url = "http://www.softpublisher.example";

		// Use this for initialization
		void Start ()
		{
			// GetOrAddComponent makes sure the object has a MouseEventSystem; only MOUSE_UP acts,
			// so pressing alone opens nothing.
			gameObject.GetOrAddComponent<MouseEventSystem> ().MouseEvent+= new GenericMouseEvent<GameObject>.MouseDelegate(SiteButton_MouseEvent);
		}

		void SiteButton_MouseEvent (GameObject target, SelbeRio.Events.MouseEventType type)
		{
			if ( type == MouseEventType.MOUSE_UP )
				Application.OpenURL (url);
		}


	}
}
