/*
 * Runs a yes/no quiz on whether an image's name contains "f": each round replays the tween with id
 * PITCHER, then spawns a random image, plays its voice clip and enables clicks. Button 0 answers
 * "contains f" and any other button answers "does not". A right click fades the image and spawns a
 * star effect, and when that effect finishes SpawnImage destroys the image and either starts the
 * next round or ends with a win. Wrong clicks are logged, and only the first one after a right
 * answer costs a life.
 */
using UnityEngine;
using DG.Tweening;
using Scripts.InterfaceCaiet3;
using SelbeRio;
using SelbeRio.Sound;
using SelbeRio.Events;
using SelbeRio.Visual;
using SelbeRio.GameUtil;
using System.Linq;

public class ImagesWithLetterFGame : MainGameScript<int> {

	public LifeHUD lifeHud;

	public AudioClip[] clips;
	public AudioClip goodFXClip;
	public AudioClip badFXClip;

	SoundClip goodFXSoundClip;
	SoundClip badFXSoundClip;

	public ParticleSystemCleaner starsFX;
	public GameObject[] clickableButtons;
	public GameObject relistenButton;
	public ObjectSequence imageSequencePrefab;

	public Transform spawnPosition;

	Randomizer goodStuffRandomnes;
	Randomizer badStuffRandomnes;

	ObjectSequence spawnedImage;

	public int toAsk;

	[ReadOnly]
	public int asked;
	/// <summary>
	/// False until a spawned image is ready, and cleared by a right answer, so clicks during the
	/// pitcher tween and the fade are ignored.
	/// </summary>
	bool canClick = false;


	public bool useLifeHud = true;

	Transform lastTarget;

	public void Start() {
		SoundManager.reset();

		goodFXSoundClip = SoundManager.getInstance().addSound(goodFXClip, "SFX");
		badFXSoundClip = SoundManager.getInstance().addSound(badFXClip, "SFX");

		SoundManager.getInstance().addSounds(clips, "VOICE");

		// The two ranges split at the number of children whose name contains "f", so those
		// children are expected to come first: with 10 children of which 4 contain f, the good
		// bounds are 0 and 3 and the bad bounds are 4 and 9.
		goodStuffRandomnes = new Randomizer(0, imageSequencePrefab.children.Count(x => x.name.Contains("f")) - 1);
		badStuffRandomnes = new Randomizer(imageSequencePrefab.children.Count(x => x.name.Contains("f")), imageSequencePrefab.children.Length  - 1);
		
		foreach (GameObject button in clickableButtons) {
			button.AddComponent<MouseEventSystem>().MouseEvent += OnClickableButtonClick;
		}
		relistenButton.AddComponent<MouseEventSystem>().MouseEvent += OnRelistenClick;

		MouseEventProccessor.Instance.captureMouseMouveEvents = true;

		SpawnImage();
	}

	void OnRelistenClick(GameObject target, MouseEventType type) {
		if (type == MouseEventType.CLICK && canClick) {
			
			if (SoundManager.getInstance().IsPlaying(SoundManager.getInstance().getLayerByName("VOICE").getSoundByName(spawnedImage.CurrentChild.name))) {
				return;		
			}
			SoundManager.getInstance().Play(SoundManager.getInstance().getLayerByName("VOICE").getSoundByName(spawnedImage.CurrentChild.name));
		}
	}

	void OnClickableButtonClick(GameObject target, MouseEventType type) {
		if (type == MouseEventType.CLICK && canClick)
		{
			int clickIndex = System.Array.IndexOf(clickableButtons, target);
			if (clickIndex == 0)
			{
				if (spawnedImage.CurrentChild.name.Contains("f"))
				{
					OnGoodClick();
				}
				else {
					OnBadClick();
					// lastTarget is set after OnBadClick has run, so only the first wrong click
					// after a right one costs a life and plays the bad sound, until OnGoodClick
					// clears it.
					lastTarget = target.transform;
				}
			}
			else
			{
				if (spawnedImage.CurrentChild.name.Contains("f"))
				{
					OnBadClick();
					lastTarget = target.transform;
				}
				else
				{
					OnGoodClick();
				}
			}
		}

		if (type == MouseEventType.ENTER && canClick) {
			// Hover only toggles the button's first child as a highlight, and only while clicks
			// are allowed.
			if (target.transform.GetChild(0).gameObject.activeSelf == true) return;
			target.transform.GetChild(0).gameObject.SetActive(true);
		}

		if (type == MouseEventType.EXIT && canClick) {
			if (target.transform.GetChild(0).gameObject.activeSelf == false) return;
			target.transform.GetChild(0).gameObject.SetActive(false);
		}
	}

	void OnGoodClick() {
		canClick = false;
		// The star effect's completion drives the next SpawnImage call, while asked is already
		// incremented below.
		Instantiate(starsFX, spawnedImage.transform.position, transform.rotation).ParticleSystemDone += ImagesWithLetterFGame_ParticleSystemDone;

		spawnedImage.CurrentChild.GetComponent<SpriteRenderer>().DOFade(0.0f, 2.0f);

		goodFXSoundClip.Play();


		Log(0);
		lastTarget = null;
		asked ++;
	}
	void OnBadClick() {
		if (lifeHud != null && useLifeHud && lastTarget == null) {
				if (lifeHud.decreaseLifes() <= 0)
				{
					Debug.Log("END GAME BAD!");
					die(LOSE);
				}

			badFXSoundClip.Play();

		}
		Log(1);

	}

	void ImagesWithLetterFGame_ParticleSystemDone(ParticleSystemEvent target)
	{
		SpawnImage();
	}

	void Log(int logIndex) {
		string[] logs = new string[2]{
			"Good...This image contain the letter f",
			"Bad!...This image does not contain the letter f"
		};

		Debug.Log(logs[logIndex]);
	}

	void SpawnImage() {
		

		// The previous image is destroyed before the win check, so the last image is removed as
		// well.
		if (spawnedImage != null)
		{
			Destroy(spawnedImage.gameObject);
		}

		if (asked >= toAsk) {
			Debug.Log("END GAME GOOD!");
			die(WIN);
			return;
		}

		// A tween with the id PITCHER must exist; it is rewound and replayed, and the new image
		// appears only when it completes.
		Tween pitcherTween = DOTween.TweensById("PITCHER")[0];

		if (pitcherTween != null)
		{
			pitcherTween.Rewind(true);
			pitcherTween.PlayForward();

			pitcherTween.OnComplete(() =>
				{
					spawnedImage = Instantiate(imageSequencePrefab, spawnPosition.position, transform.rotation);
        
      

					// Each image has even odds of coming from the f range or from the other range.
					if (Random.value >= 0.5f)
					{
						spawnedImage.setCurrentChildIndex(goodStuffRandomnes.getRandom());
					}
					else
					{
						spawnedImage.setCurrentChildIndex(badStuffRandomnes.getRandom());
					}
					canClick = true;
					if (clips.Length > 0)
					{
						SoundManager.getInstance().Play(SoundManager.getInstance().getLayerByName("VOICE").getSoundByName(spawnedImage.CurrentChild.name));
					}

				});
		}
	}
}
