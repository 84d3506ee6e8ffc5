/*
 * The scene's camera. Keeps the width the scene was made for in view when the screen's aspect
 * changes, and gives the mouse's screen position.
 */
using UnityEngine;

namespace SelbeRio.Common
{
	public class OBNORIXCam : MonoBehaviour
	{
		public static OBNORIXCam Instance;

		public Camera attachedCamera;

		private float designSize;
		private float designAspect;

		public Vector3 mousePosition
		{
			get { return Input.mousePosition; }
		}

		void Awake()
		{
			Instance = this;
			if (attachedCamera == null)
				attachedCamera = GetComponent<Camera>();
			designSize = attachedCamera.orthographicSize;
			designAspect = (float)Screen.width / Screen.height;
		}

		/// <summary>
		/// A screen narrower than the one the scene was made for gets a taller view, so the width stays in view.
		/// </summary>
		public void updateAspect(int width, int height)
		{
			float aspect = (float)width / height;
			attachedCamera.orthographicSize = aspect < designAspect ? designSize * designAspect / aspect : designSize;
		}
	}
}
