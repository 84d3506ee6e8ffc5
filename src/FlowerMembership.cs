/*
 * Runs the flower-watering round: a garden blinks one flower, and the player clicks the can whose
 * charName matches it. A matching can flies over and back, and a wrong click costs a life. Clicks
 * count only while every can is at rest. When a can returns, Can_OnWetComplete either blinks
 * another flower or moves to the next garden, panning the camera and hiding the previous garden.
 */
using UnityEngine;
using SelbeRio.Events;
using SelbeRio.Interface;
using SelbeRio.Sound;
using SelbeRio.GameUtil;
using DG.Tweening;

public class FlowerMembership : MainGameScript {

	public LifeHUD lifeHud;
	public AudioClip goodFXClip;
	public AudioClip badFXClip;
	public CanHolder[] cans;
	int currentGardenIndex = 0;
	public Transform cam;
	GardenFlower currentGarden;
	public GardenFlower[] gardens;
	SoundManager sManager;
	SoundClip goodFXSoundclip;
	SoundClip badFXSoundclip;

	// Use this for initialization
	public void Start () {
		SoundManager.reset();
		sManager = SoundManager.getInstance();

		goodFXSoundclip = sManager.addSound(goodFXClip, "SFX");
		badFXSoundclip = sManager.addSound(badFXClip, "SFX");

		foreach (CanHolder canHolder in cans) {
			canHolder.gameObject.AddComponent<Can_MouseEventSystem>().MouseEvent += OnCanClick;
			canHolder.OnWetComplete += Can_OnWetComplete;
		}

		SpawnGarden ();
	}

	void Can_OnWetComplete(CanHolder can) {
		can.ResetLayer ();
		// asked is counted only here, after the spawn blink, so with toAsk 2 a garden needs three
		// correct cans. asked goes 0, 1, 2, and the third return finds the garden completed.
		if (currentGarden.isCompleted) {
			currentGardenIndex++;
			if (currentGardenIndex >= gardens.Length) {
				Debug.Log ("END GAME GOOD!");
				die(1);
				return;
			}
			SpawnGarden ();
		} else {
			currentGarden.BlinkRandomFlower ();
			currentGarden.asked++;
		}
		lastTarget = null;
	}

	private bool canClick { get { return !inTransition(); } }

	void OnCanClick(CanHolder target, MouseEventType type) {
		if (type == MouseEventType.CLICK && canClick && target.isReseted) {
			sManager.CleanUp ();
			if (currentGarden.SelectedFlower.membershipName.Equals (target.charName)) {
				goodFXSoundclip.Play();
				target.IncreaseLayer ();
				target.MoveToPosition (currentGarden.FlowerPosition, false, currentGarden.offset_x);
				currentGarden.SelectedFlower.StopBlink ();
			} else {
				// Clicking the same wrong can again costs no further life; lastTarget is cleared
				// when a can returns.
				if (lastTarget != null && lastTarget == target)
					return;
				
				badFXSoundclip.Play();
				if (lifeHud.decreaseLifes () <= 0) {
					Debug.Log ("END GAME BAD!");
					die(0);
				}
				Debug.Log ("Bad!");
			}
			lastTarget = target;
		}
	}

	private void SpawnGarden() {

		currentGarden = gardens [currentGardenIndex];
		currentGarden.gameObject.SetActive (true);
		currentGarden.BlinkRandomFlower ();
		// The first garden gets no camera move.
		if (currentGardenIndex != 0)
			cam.transform.DOMove (new Vector3 (currentGarden.transform.position.x + currentGarden.offset_x, currentGarden.transform.position.y, cam.transform.position.z), 1).SetEase(Ease.OutExpo)
				.OnComplete (delegate() {
					if (currentGardenIndex > 0)
						gardens[currentGardenIndex - 1].gameObject.SetActive (false);
				});
	}

	CanHolder lastTarget;

	private bool inTransition() {
		foreach (CanHolder canHolder in cans) {
			if (!canHolder.isReseted)
				return true;
		}
		return false;
	}
}
