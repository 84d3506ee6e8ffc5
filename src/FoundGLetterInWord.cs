/*
 * Runs a sorting quiz: each round fades in a random image, plays its voice clip and waits for a
 * click on one of the colour buttons. Buttons 0 to 2 answer images whose name does not start with
 * "g", and higher buttons answer those that do. A right click shows the matching bubble, spawns a
 * star effect and fades the image out; when the effect finishes the answer is counted, and Ask
 * starts the next round or the game ends with a win. A wrong click costs a life once per button
 * per round.
 */
using UnityEngine;
using SelbeRio.Events;

using DG.Tweening;
using Scripts.InterfaceCaiet3;
using SelbeRio;
using SelbeRio.Sound;
using SelbeRio.Visual;
using SelbeRio.GameUtil;
using System.Linq;
using System.Collections.Generic;

public class FoundGLetterInWord : MainGameScript<int> 
{
	public AudioClip goodFXClip;
	public AudioClip badFXClip;
	public AudioClip enterFXClip;
	public AudioClip[] imageClips;

	public LifeHUD lifeHud;

	public ParticleSystemCleaner starsFX;
	public GameObject[] colorButtons;
	public ObjectSequence imagesSequence;
	public ObjectSequence bubbleSequence;

	public GameObject relistenButton;

	ObjectSequence currentTarget;

	public int toAsk;

	[ReadOnly]
	public int asked;

	public bool UseLifeHud = true;

	Randomizer imageRandomnes;

	/// <summary>
	/// Stays false until the fade-in started by Ask completes, and a right answer clears it, so
	/// clicks during transitions are ignored.
	/// </summary>
	bool canClick = false;
	SoundClip goodFXSoundClip;
	SoundClip badFXSoundClip;
	SoundClip enterFXSoundClip;
	List<GameObject> clickedShapes;



	public void Start()
	{
		SoundManager.reset();

		goodFXSoundClip = SoundManager.getInstance().addSound(goodFXClip, "SFX");
		badFXSoundClip = SoundManager.getInstance().addSound(badFXClip, "SFX");
		enterFXSoundClip = SoundManager.getInstance().addSound(enterFXClip, "SFX");
		enterFXSoundClip.RelativeVolume = 0.1f;
		SoundManager.getInstance().addSounds(imageClips, "VOICE");

		foreach (GameObject button in colorButtons) {
			button.AddComponent<MouseEventSystem>().MouseEvent += OnColorButtonClick;
		}

		relistenButton.AddComponent<MouseEventSystem>().MouseEvent += OnRelistenClick;

		MouseEventProccessor.Instance.captureMouseMouveEvents = true;

		imageRandomnes = new Randomizer(imagesSequence.children);

		Ask();

	}

	void OnRelistenClick(GameObject target, MouseEventType type) {
		if (type == MouseEventType.CLICK && canClick) {
			
			// Replay is skipped when there are no voice clips or the current image's clip is
			// already playing.
			if (imageClips.Length == 0 || SoundManager.getInstance().IsPlaying(SoundManager.getInstance().getLayerByName("VOICE").getSoundByName(imagesSequence.CurrentChild.name))) {
				return;		

			}
			SoundManager.getInstance().Play(SoundManager.getInstance().getLayerByName("VOICE").getSoundByName(imagesSequence.CurrentChild.name));
		}
	}

	void OnColorButtonClick(GameObject target, MouseEventType type) {

		if (type == MouseEventType.CLICK && canClick)
		{
			int clickIndex = System.Array.IndexOf(colorButtons, target);
			// An image named "goat" gives answerID 0, so only buttons with index 3 or more are
			// right; "apple" gives 1, so buttons 0, 1 and 2 are right.
			int answerID = imagesSequence.CurrentChild.name.StartsWith ("g") ? 0 : 1;

			if (answerID == 1)
			{
				if (clickIndex <= 2)
				{
					OnGood(clickIndex);
				}
				else
				{
					OnBad(target);
				}
			}
			else
			{
				if (clickIndex > 2)
				{
					OnGood(clickIndex);
				}
				else
				{
					OnBad(target);
				}
			}
		}

		// Hover works even while clicks are blocked: it plays a quiet sound and shows the button's
		// first child as a highlight, which EXIT hides again.
		if (type == MouseEventType.ENTER) {
			SoundManager.getInstance().CleanUp();
			enterFXSoundClip.Play();
			target.transform.GetChild(0).gameObject.SetActive(true);
		}

		if (type == MouseEventType.EXIT) {
			target.transform.GetChild(0).gameObject.SetActive(false);
		}
	}

	void OnGood(int targetIndex)
	{
		SoundManager.getInstance().CleanUp();
		goodFXSoundClip.Play();

		canClick = false;
		// Bubble child 0 is the resting state set by Ask, so button index n shows child n + 1.
		bubbleSequence.setCurrentChildIndex(targetIndex + 1);

		// A zero-length fade snaps the bubble to full opacity; after a one second delay both the
		// bubble and the image then fade out.
		bubbleSequence.CurrentChild.GetComponent<SpriteRenderer>().DOFade(1.0f, 0.0f);

		ParticleSystemCleaner clone = Instantiate(starsFX, bubbleSequence.transform.position, transform.rotation);
		clone.GetComponent<ParticleSystemCleaner>().ParticleSystemDone += FoundGLetterInWord_ParticleSystemDone;

		imagesSequence.CurrentChild.GetComponent<SpriteRenderer>().DOFade(0.0f, 1.5f).SetDelay(1);
		bubbleSequence.CurrentChild.GetComponent<SpriteRenderer>().DOFade(0.0f, 1.5f).SetDelay(1);

	}
	void OnBad(GameObject target)
	{

		// Without a LifeHUD, or with UseLifeHud off, a wrong click has no effect, not even a
		// sound.
		if (UseLifeHud && lifeHud != null)
		{
			if (clickedShapes.Contains(target))
				return;
			clickedShapes.Add(target);
			if (lifeHud.decreaseLifes() <= 0)
			{
				Debug.Log("END GAME BAD!");
				die(LOSE);
				return;
			}
			badFXSoundClip.Play();
		}
	}

	void FoundGLetterInWord_ParticleSystemDone(ParticleSystemEvent target)
	{
		asked ++;
		if (asked >= toAsk) {
			Debug.Log("END GAME GOOD!");
			die(WIN);
			return;
		}
		Ask();
	}
	void Ask()
	{
		SoundManager.getInstance().CleanUp();
		bubbleSequence.setCurrentChildIndex(0);
		imagesSequence.setCurrentChildIndex(imageRandomnes.getRandom());
		imagesSequence.CurrentChild.GetComponent<SpriteRenderer>().DOFade(1.0f, 1.0f).OnComplete(() =>
			{
				canClick = true;
				if (imageClips.Length > 0)
				{
					SoundManager.getInstance().Play(SoundManager.getInstance().getLayerByName("VOICE").getSoundByName(imagesSequence.CurrentChild.name));
				}
			});
		// A new list each round lets every button cost a life again.
		clickedShapes = new List<GameObject>();

	}


}
