/*
 * DebugSceneButton uses its GameObject's name both as the button label and as the scene to load,
 * and clears DebugBuildGameEndState.lastState before loading.
 */
using SelbeRio.Common;
using SelbeRio.Data;
using SelbeRio.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace SelbeRio.Interface.DebugUtils
{
	/// <summary>
	/// With ExecuteInEditMode, Awake also runs in the editor, so the label follows the object's
	/// name there as well.
	/// </summary>
	[ExecuteInEditMode]
	public class DebugSceneButton : MonoBehaviour
	{
		public void Awake()
		{
			transform.GetChild(0).GetComponent<Text>().text = gameObject.name;
			gameObject.GetComponent<Button>().onClick.AddListener(doClick);	
		}

		void doClick()
		{
			DebugBuildGameEndState.lastState = -1;
            SceneManager.LoadScene(gameObject.name);
		}
	}
}
