/*
 * Runs a repeating archery round: each round shuffles the targets, shows a good element on the
 * first and bad elements on the rest, and lets the archer aim at the mouse. Hovering a target
 * plays the voice clip named after the element it shows. Clicking a bad one may cost a life;
 * clicking the good one fires the arrow at the cursor. The arrow tween spawns a star effect, and
 * when that effect finishes the answer is counted and either DoAsk starts the next round or the
 * game ends with a win. Start must run first, since it registers the sounds, mouse handlers and
 * randomizers that DoAsk uses.
 */
using UnityEngine;
using DG.Tweening;
using Scripts.InterfaceCaiet3;
using SelbeRio.Visual;
using SelbeRio.Sound;
using System.Linq;
using SelbeRio.Events;
using System.Collections.Generic;
using SelbeRio.GameUtil;
using SelbeRio.Common;

public class BubuArcherGame : MainGameScript<string> {

	public ParticleSystemCleaner starsFX;
	public LifeHUD lifeHud;

	public AudioClip[] elementsClips;
	public AudioClip goodFXClip;
	public AudioClip badFXClip;
	public AudioClip hitFX;

	/// <summary>
	/// Child indices used on each target and on bubuHead, and to pick which saved component holds
	/// the elements: 0 is the good state, 1 the bad one.
	/// </summary>
	const int goodChildIndex = 0;
	const int badChildIndex = 1;

	SoundClip goodFXSoundClip;
	SoundClip badFXSoundClip;
	SoundClip hitFXSoundClip;

	public ObjectSequence[] archerTargets;
	public ObjectSequence bubuHead;

	SoundManager sManager;

	MouseLook archer;
	public Transform arrow;
	public float arrowSpeed = 0.25f;

	Vector3 arrowDefaultPosition;

	public int toAsk;

	[ReadOnly]
	public int asked;
	public Ease easyType = Ease.Linear;
	bool canClick = true;

	/// <summary>
	/// Targets clicked this round; DoAsk replaces the list, so when a LifeHUD is set each bad
	/// target costs at most one life per round.
	/// </summary>
	List<ObjectSequence> clickedTargets;

	ObjectSequence goodElements;
	ObjectSequence badElements;

	Randomizer goodElementRandom;
	Randomizer badElementRandom;

	public void Start() {
		SoundManager.reset();
		sManager = SoundManager.getInstance();

		goodFXSoundClip = sManager.addSound(goodFXClip, "SFX");
		badFXSoundClip = sManager.addSound(badFXClip, "SFX");
		hitFXSoundClip = sManager.addSound(hitFX, "SFX");
		hitFXSoundClip.RelativeVolume = 0.25f;

		sManager.addSounds(elementsClips, "VOICE");

		foreach (ObjectSequence target in archerTargets) {
			target.gameObject.AddComponent<SequenceMouseEvent>().MouseEvent += OnTargetTriggered;
		}

		MouseEventProccessor.Instance.captureMouseMouveEvents = true;

		archer = arrow.parent.GetComponent<MouseLook>();
		arrowDefaultPosition = arrow.localPosition;


		// Good and bad element sequences are read from the first target only, so their children
		// set the ranges of both randomizers.
		goodElements = (archerTargets[0].SavedComponents[0] as ObjectSequence);
		badElements = (archerTargets[0].SavedComponents[1] as ObjectSequence);

		goodElementRandom = new Randomizer(goodElements.children);
		badElementRandom = new Randomizer(badElements.children);

		DoAsk();
	}

	void DoAsk() {
		// A randomizer that has handed out all its indices is refilled, so there can be more
		// rounds than elements.
		if (goodElementRandom.randomRule.hasNumbersLeft() == false)
			goodElementRandom.randomRule.Reset();

		if (badElementRandom.randomRule.hasNumbersLeft() == false)
			badElementRandom.randomRule.Reset();

		ArrayUtils.randomize(ref archerTargets);

		foreach (ObjectSequence target in archerTargets)
		{
			// The shuffle decides which target comes first, and that target is the good one, so
			// the good position changes every round.
			if (archerTargets.First() == target)
			{
				target.setCurrentChildIndex(goodChildIndex);
				(target.SavedComponents[0] as ObjectSequence).setCurrentChildIndex(goodElementRandom.getRandom());

			}
			else {
				target.setCurrentChildIndex(badChildIndex);
				(target.SavedComponents[1] as ObjectSequence).setCurrentChildIndex(badElementRandom.getRandom());
			}
			// Restores full colour on every sprite, undoing the half fade applied to the other
			// targets after a good hit.
			SpriteRenderer[] renderers = target.GetComponentsInChildren<SpriteRenderer>(true);
			foreach (SpriteRenderer renderer in renderers) {
				renderer.color = Color.white;
			}
		}

		// Reattaches the arrow that was detached for the last shot and returns it to its resting
		// pose.
		arrow.SetParent(archer.transform);
		arrow.localPosition = arrowDefaultPosition;
		arrow.rotation = Quaternion.identity;

		archer.AutoLook = true;
		canClick = true;
		clickedTargets  = new List<ObjectSequence>();

	}

	void OnTargetTriggered(ObjectSequence target, MouseEventType type) {
		if (type == MouseEventType.CLICK && canClick)
		{
			if (target.CurrentChildIndex == goodChildIndex)
			{
				canClick = false;
				Debug.Log("Good!");

				goodFXSoundClip.Play();
				bubuHead.setCurrentChildIndex(goodChildIndex);


				// The cursor is converted to world space and flattened to z 0 so the arrow flies
				// in the game plane.
				Vector3 worldPoint = OBNORIXCam.Instance.attachedCamera.ScreenToWorldPoint(Input.mousePosition);
				worldPoint.z = 0.0f;

				// Detaching the arrow lets it move in world space while the archer stops tracking
				// the mouse and resets its rotation.
				arrow.SetParent(null);
				archer.AutoLook = false;
				archer.transform.rotation = Quaternion.identity;

				DoArrowShoot(worldPoint);
				foreach (ObjectSequence otherTarget in archerTargets) {
					if (otherTarget != target) {
						otherTarget.CurrentChild.GetComponent<ObjectSequence>().CurrentChild.GetComponent<SpriteRenderer>().DOFade(0.5f, 0.25f);
					}
				}
			}
			else
			{
				if (lifeHud != null) {
					// A target already clicked this round returns here, so it costs no second life
					// and is not added again.
					if (clickedTargets.Contains(target))
						return;
					if (lifeHud.decreaseLifes() <= 0) {
						die (LOSE);
						return;
					}
				}
				badFXSoundClip.Play();

				Debug.Log("Bad!");
				
				bubuHead.setCurrentChildIndex(badChildIndex);
			}
			clickedTargets.Add(target);
		}

		if (type == MouseEventType.ENTER && canClick) {
			
			// Hover looks up the voice clip by the name of the element shown inside the target; an
			// unnamed element plays nothing.
			string name = target.CurrentChild.GetComponent<ObjectSequence>().CurrentChild.name;
			if (name == string.Empty) {
				return;

			}
			SoundClip clip = sManager.getLayerByName("VOICE").getSoundByName(name);
			if (clip != null) {
				sManager.CleanUp();
				sManager.Play(clip);	
			}
		}

		if (type == MouseEventType.EXIT && canClick) {
			sManager.CleanUp();
			sManager.StopAll();
		}
	}

	void DoArrowShoot(Vector3 target) {
		arrow.transform.DOMove(target, arrowSpeed).OnComplete(delegate {
			GameObject clone = Instantiate(starsFX.gameObject, target,transform.rotation);
			clone.GetComponent<ParticleSystemCleaner>().ParticleSystemDone += BubuArcherGame_ParticleSystemDone;

			});

		// The hit sound starts just before the arrow lands: with the default 0.25 seconds it plays
		// after 0.24.
		float actualDelay = arrowSpeed - 0.01f;

		StartCoroutine(sManager.PlayWithDelay(hitFXSoundClip, actualDelay));

	}

	/// <summary>
	/// Runs when the star effect finishes, so the next round waits for the effect to end.
	/// </summary>
	void BubuArcherGame_ParticleSystemDone(ParticleSystemEvent target)
	{
		asked ++;
		if (asked >= toAsk) {
			Debug.Log ("END GAME GOOD!");

			die (WIN);
			return;
		}
		DoAsk ();
	}

}
