/*
 * Pulses a sprite's alpha between its starting colour and full transparency while the state is
 * ACTIVE, and holds it transparent while INACTIVE. Only one instance is kept: a later one destroys
 * its own GameObject. Other code moves it with SetPosition and switches it with SetFaderState.
 */
using UnityEngine;
using System.Collections;

[RequireComponent(typeof(SpriteRenderer))]
public class Fader : MonoBehaviour {

	public enum FaderState{
		ACTIVE,
		INACTIVE
	}

	//singleton stuff
	public static Fader Instance {get;private set;}

	//public public memebers
	[SerializeField] [ReadOnly]
	private FaderState currentState;
	public float fadeTime = 1f;
	//private private members
	private Color solidColor;
	private Color fadedColor;
	private bool fading;
	private bool faded;
	private Renderer myRenderer;

	//public readonly members
	public FaderState CurrentState {
		get{ return currentState; }
	}

	void Awake(){
		if(Instance != null && Instance != this){
			Destroy(gameObject);
		}else{
			Instance = this;
		}
	}

	void Start () {
		myRenderer = GetComponent<Renderer>();
		// Reading material gives this renderer its own material instance, so fading does not
		// change other objects that share the asset.
		solidColor = myRenderer.material.color;
		fadedColor = new Color(solidColor.r,solidColor.g,solidColor.b,0f);
	}
	
	// Update is called once per frame
	void Update () {

		if(currentState == FaderState.INACTIVE){
			// Stopping in mid-fade leaves faded unchanged, so when the state returns to ACTIVE the
			// interrupted leg replays from its starting colour.
			StopAllCoroutines();
			fading = false;
			myRenderer.material.color = fadedColor;
			return;
		}

		if(!fading){
			// A new leg starts only after the previous one ends, so the legs alternate from solid
			// to clear and back, each lasting fadeTime seconds.
			StartCoroutine(Fade());
		}

	}
	
	IEnumerator Fade(){
		fading = true;
		Color fromColor = faded ? fadedColor : solidColor;
		Color toColor = faded ? solidColor : fadedColor;
		for(float t = 0f; t < fadeTime; t += Time.deltaTime){
			myRenderer.material.color = Color.Lerp(fromColor,toColor,t/fadeTime);
			yield return null;
		}
		fading = false;
		faded = !faded;
	}

	public void SetPosition(Transform targetPos){
		transform.position = targetPos.position;
	}

	public void SetFaderState(FaderState state){
		currentState = state;
	}
}
