/*
 * Drives the flag rounds. It plays sounds for FlagSpawner's click results and costs a life on
 * wrong answers. After a correct answer's star effect, it counts the question and asks for the
 * next flag. The game ends with die(1) when asked reaches toAsk, or with die(0) when lives run
 * out.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using SelbeRio.Common;
using SelbeRio.GameUtil;
using SelbeRio.Visual;
using SelbeRio.Sound;
using SelbeRio.Organizer;
using SelbeRio.Events;
using SelbeRio.Interface;
using TMPro;
using UnityEngine.Events;

public class R_WordMainController : MainGameScript {

	[Header("References")]

	public LifeHUD lifeHud;

	public AudioClip goodFXClip,badFXClip;
	public ParticleSystemCleaner[] starsParticleFX;

	public FlagSpawner flagSpawner;



	[Header("Settings")]

	public int toAsk;

	[ReadOnly]
	public int asked;
	


	private SelbeRio.Sound.SoundManager sManager;
	private SoundClip goodFXSoundclip,badFXSoundclip;



	public void Start(){

		SoundManager.reset();
		sManager = SoundManager.getInstance();
		goodFXSoundclip = sManager.addSound (goodFXClip,"SFX");
		badFXSoundclip = sManager.addSound (badFXClip, "SFX");



		flagSpawner.handleFlagEvent += FlagSpawner_handleFlagEvent;
		flagSpawner.Initialize ();

	}










	void FlagSpawner_handleFlagEvent (bool goodClick, int index, GameObject target)
	{
		target.GetComponent<Collider2D>().enabled = false;

		sManager.CleanUp ();

		if (goodClick) {

			goodFXSoundclip.Play ();
		
			// The star effect is chosen by the clicked index, so starsParticleFX needs an entry
			// for each clickable object.
			Instantiate (starsParticleFX [index], new Vector3 (0, 0, 0), Quaternion.identity).ParticleSystemDone += R_WordMainController_ParticleSystemDone;

		}else {

			badFXSoundclip.Play();

			if(lifeHud!=null){

				int lifes = lifeHud.decreaseLifes();

				if (lifes<=0) {
					Debug.Log("END GAME BAD!");

					die(0);
					return;
				}
			}
		}
	}

	void R_WordMainController_ParticleSystemDone (SelbeRio.Events.ParticleSystemEvent target)
	{
		sManager.CleanUp ();

		// Only correct answers reach this point, so with toAsk 5 the game ends after the fifth
		// correct flag.
		asked++;

		if (asked >= toAsk) {
		
			Debug.Log("GAME DONE");
			
			die(1);
			return;
		}

		// The next flag is spawned by FlagSpawner once the hide tween ends.
		flagSpawner.Reset ();
	}
}
