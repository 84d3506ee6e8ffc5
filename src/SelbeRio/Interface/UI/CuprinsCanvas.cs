/*
 * Table-of-contents panel: Activate turns off mouse capture and shows it; the close button hides
 * it and raises the closed event 0.1 s later.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using UnityEngine.Events;

namespace SelbeRio.Interface.UI
{
	public class CuprinsCanvas : InterfaceCanvasElement
	{


		public Button closeButton;

		// Use this for initialization
		void Start () 
		{
			
			closeButton.onClick.AddListener(closeMe);

		}
		
		public override void closeMe ()
		{
			gameObject.SetActive(false);
			// The closed event is raised 0.1 s after the object is hidden, not during the same
			// click.
			Invoke("dispatchClosed",0.1f);

		}
		
		public override void Activate ()
		{
			SelbeRio.Events.MouseEventProccessor.Instance.captureEvents = false;
			gameObject.SetActive(true);
		}
		
		
	}
}
