/*
 * Scene-wide tuning values reached through getInstance. Awake registers the scene's component as
 * the instance and OnDestroy clears it. If none exists when asked, a new GameObject with a default
 * config is created and logged.
 */
using UnityEngine;

public class CandyCrushConfig : MonoBehaviour
{
	public bool startFilled = false;
	public bool canHaveIntialMatches = false;
	public float explosionLength = 0.8f;
	public Vector3 selectedScale = new Vector3(0.9f, 0.9f, 0.9f);
	public float selectedAnimLength = 0.25f;
	/// <summary>
	/// Used as the duration in seconds of each one-cell move tween, not as a speed.
	/// </summary>
	public float candyFallSpeed = 0.25f;
	public bool RemixOnNoMoves = true;

	void Awake()
	{
		instance = this;
	}

	private static CandyCrushConfig instance = null;
	public static CandyCrushConfig getInstance()
	{
		if (instance == null)
		{
			Debug.Log("Creating default config!");
			GameObject gObject = new GameObject();
			gObject.name = "CandyCrushConfig";
			instance=gObject.AddComponent<CandyCrushConfig>();
		}
		return instance;
	}

	void OnDestroy()
	{
		instance = null;
	}
}
