/*
 * A sorting game in rounds. Each round places a copy of a two-branch object sequence at y 8 and
 * picks a branch (0 or 1) with a semi-random rule. It then picks one element inside that branch
 * and plays the voice clip named after it. The player clicks the left (0) or right (1) half of the
 * screen. A matching side swings that door open and locks input. The first wrong click in a round
 * wobbles the door and costs a life. When the copy's collider meets an object tagged "wall", the
 * round is counted, the copy is destroyed and the doors reset. After a pause the next round
 * spawns, until toAsk rounds are done.
 */
using UnityEngine;
using System.Collections;

using SelbeRio.GameUtil;
using RandomizerRules = SelbeRio.GameUtil.RandomizerRules;
using SelbeRio.Interface;
using SelbeRio.Common;
using SelbeRio.Events;
using SelbeRio.Visual;
using DG.Tweening;
using SelbeRio.Sound;


public class D_ElementSort : MainGameScript
{
	[Header("References")]
	public LifeHUD lifeHud;

	public AudioClip[] clips;

	public AudioClip goodFXClip;
	public AudioClip badFXClip;
	public AudioClip clapFX;

	public ObjectSequence baseSequence;

	public ObjectSequence blueSequence;
	public ObjectSequence yellowSequence;

	public GameObject[] Doors;
	public GameObject relistenButton;

	[Header("Settings")]
	public int toAsk;

	[ReadOnly]
	public int asked;

	Randomizer baseRandomizer;
	Randomizer blueElementRandomizer;
	Randomizer yellowElementRandomizer;

	ObjectSequence spawnedSequence;

	float[] defaultDoorsRotations;

    SoundManager sManager;

	SoundClip goodFXSoundclip;

	SoundClip badFXSoundclip;

	SoundClip clapFXSoundclip;

	/// <summary>
	/// 0 until the first wrong click of a round, then 1, so later wrong clicks in that round do
	/// nothing. Spawn sets it back to 0.
	/// </summary>
	int bad = 0;
	/// <summary>
	/// Set false by a correct click and true again only when ResetRoutine spawns the next round. It
	/// also gates the relisten button.
	/// </summary>
	bool canClick = true;
	/// <summary>
	/// -1 means no click yet. If the copy reaches the wall unclicked, -1 never equals branch 0 or
	/// 1, so the round counts as not good.
	/// </summary>
	int clickedSide = -1;
	string soundName = string.Empty;

	// Use this for initialization
	public void Start ()
	{
		SoundManager.reset();
		sManager = SoundManager.getInstance();

		goodFXSoundclip = sManager.addSound(goodFXClip, "SFX");
		badFXSoundclip = sManager.addSound(badFXClip, "SFX");
		clapFXSoundclip = sManager.addSound(clapFX, "SFX");
		sManager.addSounds(clips, "VOICE");
		
		// The SemiRandom rule's getLastBlock() is read as the chosen branch everywhere below: in
		// Spawn, OnScreenClick and the wall handler.
		baseRandomizer = Randomizer.CreateRandomizer<RandomizerRules.SemiRandom>(baseSequence.children, false);
		blueElementRandomizer = new Randomizer(baseSequence.SavedComponents[0].GetComponent<ObjectSequence>().children, false);
		yellowElementRandomizer = new Randomizer(baseSequence.SavedComponents[1].GetComponent<ObjectSequence>().children, false);

		// These replace the inspector values with the same sequences the element randomizers were
		// built from.
		blueSequence = baseSequence.SavedComponents[0].GetComponent<ObjectSequence>();
		yellowSequence = baseSequence.SavedComponents[1].GetComponent<ObjectSequence>();

		// The left door's angle is stored minus 360; for example, euler z 350 is stored as -10.
		defaultDoorsRotations = new float[]{Doors[0].transform.localRotation.eulerAngles.z - 360f, Doors[1].transform.localRotation.eulerAngles.z};

		relistenButton.AddComponent<MouseEventSystem>().MouseEvent+= OnRelistenClick;

		Spawn();
	}

	void OnRelistenClick(GameObject target, MouseEventType type)
	{
		if(type == MouseEventType.CLICK && canClick)
		{
			if(!sManager.IsPlaying(sManager.getLayerByName("VOICE").getSoundByName(soundName)))
			{
				sManager.Play(sManager.getLayerByName("VOICE").getSoundByName(soundName));
			}
		}
	}
	// Update is called once per frame
	public void Update ()
	{
		if(gameIsDead){return;}
		Vector3 mousePos = OBNORIXCam.Instance.attachedCamera.ScreenToWorldPoint(Input.mousePosition);

		// Clicks on the collider named "relistenButton" leave Update early so they never count as
		// a side choice.
		if(Input.GetMouseButtonDown(0))
		{
			Vector2 clickPos = Camera.main.ScreenToWorldPoint (Input.mousePosition);
			RaycastHit2D hit = Physics2D.Raycast(clickPos, Vector2.zero);

			if (hit.collider != null)
			{
				if(hit.collider.name == "relistenButton")
				{
					return;
				}
			}
		}

		if(Input.GetMouseButtonDown(0) && canClick)
		{
			// The side comes from world x: negative x is the left side (0), anything else the
			// right side (1).
			OnScreenClick(mousePos.x < 0 ? 0 : 1);
		}
	}

	void Spawn()
	{
		sManager.CleanUp();
		spawnedSequence = Instantiate(baseSequence, new Vector3(0, 8, 0), transform.rotation);
		spawnedSequence.gameObject.AddComponent<ColliderEventSystem>().ColliderEntered += D_ElementSpawner_ColliderEntered;
		spawnedSequence.setCurrentChildIndex(baseRandomizer.getRandom(false));

		// getLastBlock() returns the branch just drawn by getRandom on the line above, so this
		// must follow setCurrentChildIndex.
		ObjectSequence sequenceTarget = baseRandomizer.randomRule.getLastBlock() == 0 ? blueSequence : yellowSequence;

		Randomizer randomizer = baseRandomizer.randomRule.getLastBlock() == 0 ? blueElementRandomizer : yellowElementRandomizer;

		sequenceTarget.setCurrentChildIndex(randomizer.getRandom(false));

		// This name is also the key the relisten button uses to find the clip in the VOICE layer.
		soundName = spawnedSequence.CurrentChild.GetComponent<ObjectSequence>().CurrentChild.name;

		sManager.Play(sManager.getLayerByName("VOICE").getSoundByName(soundName));

		bad = 0;
		clickedSide = -1;
	}

	void D_ElementSpawner_ColliderEntered (ColliderEventSystem eventTarget, Collider2D other)
	{
		if(other.tag == "wall")
		{
			asked ++;
			// asked counts every round. The round is good only when the clicked side equals the
			// branch.
			StartCoroutine(ResetRoutine(baseRandomizer.randomRule.getLastBlock() == clickedSide));
		}
	}

	void OnScreenClick(int side)
	{
		if(!sManager.IsPlaying(clapFXSoundclip))
		{
			sManager.Play(clapFXSoundclip);
		}
		clickedSide = side;

		float rotation = (side == 0 ? -90f : 90f);

		// On a correct side, the door turns to ±90 degrees over 0.5 s.
		if(baseRandomizer.randomRule.getLastBlock() == clickedSide)//correct side
		{
			canClick = false;
			Doors[side].transform.DORotate(new Vector3(0, 0, rotation), 0.5f).SetEase(Ease.Linear);
		}
		else
		{
			if(bad == 1){return ;}
			float sideRotation = (side == 0 ? -40f : 40f);
			// The wobble turns 40 degrees toward open in 0.25 s, then back to its pre-wobble angle
			// after a 0.25 s delay.
			float defaultRotation = Doors[side].transform.eulerAngles.z;
			Doors[side].transform.DORotate(new Vector3(0, 0, sideRotation), 0.25f);
			Doors[side].transform.DORotate(new Vector3(0, 0, defaultRotation), 0.5f).SetDelay(0.25f);
			bad = 1;
			Debug.Log("Bad!");
			badFXSoundclip.Play();
			if(lifeHud != null)
			{
				if(lifeHud.decreaseLifes() <= 0)
				{
					Debug.Log("END GAME BAD!");
					die(0);
				}
			}
		}
	}

	IEnumerator ResetRoutine(bool good)
	{
		if(spawnedSequence != null)
		{
			Destroy(spawnedSequence.gameObject);
		}
		for(int i = 0; i<Doors.Length;i++)
		{
			Doors[i].transform.DORotate(new Vector3(0, 0, defaultDoorsRotations[i]), 0.5f);
		}

		// Waits out the 0.5 s door reset before clearing sounds and playing the good clip.
		yield return new WaitForSeconds(0.5f);
		sManager.CleanUp();
		if(good)
		{
			goodFXSoundclip.Play();
			Debug.Log("Good!");
		}

		// Then pauses half the matching clip's length; a 1.2 s clip gives 0.6 s.
		yield return new WaitForSeconds(good ? (goodFXSoundclip.Clip.length / 2f) : (badFXSoundclip.Clip.length / 2f));
		// asked was already raised in the wall handler, so with toAsk 5 the fifth round ends the
		// game without another spawn.
		if(asked >= toAsk)
		{
			Debug.Log("END GAME GOOD!");
			die(1);
			yield break;
		}

		canClick = true;
		Spawn();
	}
}
