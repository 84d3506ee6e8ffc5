/*
 * Runs a letter quiz: each round shows a random picture from an image sequence, plays its voice
 * clip, and asks whether the picture's child name contains "j". Start registers sounds and click
 * handlers and launches Ask. Ask swaps in a new picture. OnAnswerButtonClick judges the answer
 * from that name and the clicked button's position. A right answer spawns stars, whose
 * ParticleSystemDone callback counts the question and either starts the next Ask or ends with WIN.
 * Wrong answers cost lives through TakeLife. canClick and spawnedImage carry state between these
 * steps.
 */
using SelbeRio.Events;
using SelbeRio.GameUtil;
using SelbeRio.Sound;
using SelbeRio.Visual;
using Scripts.InterfaceCaiet3;
using System.Collections;
using UnityEngine;
using DG.Tweening;

public class BubuJobenGame : MainGameScript<string>
{
	[Header("References")]
	public AudioClip goodFXClip;
	public AudioClip badFXClip;
	/// <summary>
	/// Voice clips are looked up by the current picture's child name, so each clip's name must
	/// match a child of imageSequence; an empty array turns voice playback off.
	/// </summary>
	public AudioClip[] imagesClips = null;

	public LifeHUD lifeHud;

	public GameObject relistenButton = null;
	/// <summary>
	/// A button's position in this array is the answer: index 0 means the picture has the letter,
	/// and index 1 means it does not.
	/// </summary>
	public GameObject[] answerButtons = null;

	public ParticleSystemCleaner starsFX;

	public ObjectSequence imageSequence = null;
	public ObjectSequence bubuHead = null;

	[Header("Settings")]
	public int toAsk;
	[ReadOnly]
	public int asked;
    
	Randomizer goodRandom;
	Randomizer badRandom;

	ObjectSequence spawnedImage = null;

	/// <summary>
	/// Opens about 1.25 s after each question (a 0.75 s delay plus a 0.5 s fade-in) and closes on a
	/// right answer or a lost game.
	/// </summary>
	bool canClick = false;

	const string letter = "j";
    SoundClip goodFXSoundClip;
    SoundClip badFXSoundClip;

    void Start()
	{ 
        SoundManager.reset();

        goodFXSoundClip = SoundManager.getInstance().addSound(goodFXClip, "SFX");
        badFXSoundClip = SoundManager.getInstance().addSound(badFXClip, "SFX");
        SoundManager.getInstance().addSounds(imagesClips, "VOICE");

        relistenButton.AddComponent<MouseEventSystem>().MouseEvent += DoRelisten;

		foreach (GameObject go in answerButtons) {
			go.AddComponent<MouseEventSystem>().MouseEvent += OnAnswerButtonClick;
		}

		// These are two separate index pools; a coin flip in Ask picks which one the next picture
		// comes from, but correctness is judged only by the picture's name.
		goodRandom = new Randomizer (0, 13, false);
		badRandom = new Randomizer (14, 27, false);

		StartCoroutine (Ask ());
	}

	void DoRelisten(GameObject target, MouseEventType type)
	{
		if (type == MouseEventType.CLICK)
		{
			// Replays the voice clip only while answers are open and that clip is not already
			// playing, so repeated clicks do not stack playback.
			if (canClick && !gameIsDead && spawnedImage != null && imagesClips.Length != 0 &&
			    !SoundManager.getInstance().IsPlaying(SoundManager.getInstance().getLayerByName("VOICE").getSoundByName(spawnedImage.CurrentChild.name))) 
			{
				SoundManager.getInstance().Play(SoundManager.getInstance().getLayerByName("VOICE").getSoundByName(spawnedImage.CurrentChild.name));
			}
		}
	}

	IEnumerator Ask()
	{
		// Fade out the last word
		if (spawnedImage != null) 
		{
			// Fades the previous picture out by driving _Fade to 1 over 0.5 s and destroys it
			// after the same 0.5 s.
			_2dxFX_NewTeleportation2 lastEffect = spawnedImage.CurrentChild.GetComponent<_2dxFX_NewTeleportation2> ();
			DOTween.To (() => { return lastEffect._Fade; }, x => lastEffect._Fade = x, 1, 0.5f).WaitForCompletion ();
            Destroy(spawnedImage.gameObject, 0.5f);
		}

		// Head child 0 is shown while asking; children 1 and 2 follow right and wrong answers.
		bubuHead.setCurrentChildIndex (0);
		
        yield return new WaitForEndOfFrame();

		// Random.value lies in [0, 1], so each pool has even odds.
		bool good = Random.value >= 0.5f;

		spawnedImage = Instantiate (imageSequence);
		spawnedImage.setCurrentChildIndex (good ? goodRandom.getRandom (false) : badRandom.getRandom (false));

		_2dxFX_NewTeleportation2 effect = spawnedImage.CurrentChild.GetComponent<_2dxFX_NewTeleportation2>();
		// The new picture starts fading in after 0.75 s, and only when that fade completes does
		// canClick reopen.
		DOTween.To (() => { return effect._Fade; }, x => effect._Fade = x, 0, 0.5f).SetDelay (0.75f).OnComplete (() => {
			canClick = true;
		});

		if (imagesClips.Length != 0) {
			SoundManager.getInstance().Play(SoundManager.getInstance().getLayerByName("VOICE").getSoundByName(spawnedImage.CurrentChild.name));
		}

		RegisterQuestion (false);

		// Moving And Scaling
		Tween moveTween = DOTween.TweensById ("JOBEN_MOVE")[0];
		Tween scaleTween = DOTween.TweensById ("JOBEN_SCALE")[0];

		// Each tween must already exist under its id; rewinding before Play replays the move and
		// scale from their start every round.
		moveTween.Rewind ();
		scaleTween.Rewind ();

        moveTween.Play ().SetDelay (0.25f);
		scaleTween.Play ().SetDelay (0.25f);

		Debug.Log ("Asking for: " + spawnedImage.CurrentChild.name);
	}

    // Handle button click
	void OnAnswerButtonClick (GameObject target, MouseEventType type)
	{
        if (type == MouseEventType.CLICK) {
            if (!canClick || gameIsDead) {
                return;
            }

            // IndexOf gives -1 when target is not in answerButtons.
            int buttonIndex = System.Array.IndexOf(answerButtons, target);
            // Check if there is a "j" in the text,
            // and if you clicked the "Just Right" button.
            if (containsLetter(letter) && buttonIndex == 0) {
                canClick = false;
                goodFXSoundClip.Play();

                Debug.Log("Great!");
                bubuHead.setCurrentChildIndex(1);
                RegisterAnswer(true, spawnedImage.CurrentChild.name);

                // The stars finishing, not the click itself, advances the game, so the next
                // question waits for the effect to end.
                Instantiate(starsFX, imageSequence.transform.position, transform.rotation).ParticleSystemDone += BubuJobenGame_ParticleSystemDone;

                // Check if there is a "j" in the text img,
                // and if you clicked the "Wrong" button
            } else if (containsLetter(letter) && buttonIndex == 1) {
                // Wrong picks leave canClick open so the player can try again; the head change,
                // registered answer and life loss happen only when IsUniqueBadAnswer accepts this
                // picture's name.
                if (IsUniqueBadAnswer(spawnedImage.CurrentChild.name)) {
                    bubuHead.setCurrentChildIndex(2);
                    Debug.Log("The image contains the letter J, you selected the wrong button!");
                    RegisterAnswer(false, spawnedImage.CurrentChild.name);

                    TakeLife();
                }
                // Check whether there is no "j" in text,
                // and you have pressed the "Just right" button
            } else if (!containsLetter(letter) && buttonIndex == 0) {
                if (IsUniqueBadAnswer(spawnedImage.CurrentChild.name)) {
                    bubuHead.setCurrentChildIndex(2);
                    Debug.Log("The image does not contain the letter J, you selected the wrong button!");
                    RegisterAnswer(false, spawnedImage.CurrentChild.name);

                    TakeLife();
                }
                // Check if there is no "j" in the text,
                // and selected the "Wrong" button
            } else {
                bubuHead.setCurrentChildIndex(1);
                Debug.Log("The image does not contain the letter J. Good!");

                canClick = false;
                goodFXSoundClip.Play();

                Debug.Log("Great!");
                RegisterAnswer(true, spawnedImage.CurrentChild.name);

                Instantiate(starsFX, imageSequence.transform.position, transform.rotation).ParticleSystemDone += BubuJobenGame_ParticleSystemDone;
            }
        }
    }

    // Make the user lose lives, if any
	void TakeLife()
	{
        if (lifeHud != null)
        {
            // The game ends once the HUD reports zero or fewer lives, and the bad sound still
            // plays on that final loss; with no lifeHud nothing happens at all.
            if (lifeHud.decreaseLifes() <= 0)
            {
                canClick = false;
                die(LOSE);
                Debug.Log("END GAME BAD!");
            }
            badFXSoundClip.Play();
        }
	}

	void BubuJobenGame_ParticleSystemDone(ParticleSystemEvent target)
	{
		// Counts only right answers, since only they spawn the stars whose callback lands here.
		asked++;

        if (asked >= toAsk)
		{
			Debug.Log ("END GAME GOOD!");
			die (WIN);
			return;
		}

		StartCoroutine (Ask());
	}

	bool containsLetter(string letter)
	{
		// string.Contains is ordinal and case-sensitive, so only a lowercase j counts.
		return spawnedImage.CurrentChild.name.Contains(letter);
	}

}
