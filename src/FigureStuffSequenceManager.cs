/*
 * Runs the figure questions. Each figure draws a set, then a figure element from that set, and
 * activates the FigureStuffControllers one by one. MoveNext shows the next ladder. A correct click
 * spawns stars; when they finish, that ladder hides, and its OnStuffComplete calls MoveNext again.
 * After the last controller, asked rises. Then either die(1) ends the game, or the element is told
 * to Desintegrate, and its OnReady brings in the next figure. A wrong click disables that button
 * and costs a life.
 */
using UnityEngine;
using SelbeRio.Interface;
using SelbeRio.GameUtil;
using SelbeRio.Sound;
using SelbeRio.Visual;

public class FigureStuffSequenceManager : MainGameScript
{
	[Header("General References")]
	public LifeHUD lifeHud;

	public AudioClip goodFXClip;
	public AudioClip badFXClip;

	public ParticleSystemCleaner starsFXParticles;

	public FigureStuffController[] figureStuffControllers;

	public ObjectSequence figureSet_Sequence;
	ObjectSequence figureSet_CurrentChildSequence;

	Randomizer setSequenceRandomizer;

	public int toAsk = 0;
	public int asked = 0;

	/// <summary>
	/// The controller of the latest correct click, read when its stars finish.
	/// </summary>
	FigureStuffController target = null;
	FigureElement figureElement;

	int currentActivedStuff = 0;

	SoundManager sManager;

	SoundClip goodFXSoundclip;

	SoundClip badFXSoundclip;

	// Use this for initialization
	void Start ()
	{
		SoundManager.reset();
		sManager = SoundManager.getInstance();

		goodFXSoundclip = sManager.addSound(goodFXClip, "SFX");
		badFXSoundclip = sManager.addSound(badFXClip, "SFX");

		foreach(FigureStuffController controller in figureStuffControllers)
		{
			controller.OnStuffComplete += MoveNext;
			controller.OnGoodTargetClick+= FigureStuff_OnGoodTargetClick;
		}

		setSequenceRandomizer = new Randomizer(figureSet_Sequence.children, false);

		DisplayRandomFigure();
	}

	void FigureStuff_OnGoodTargetClick(FigureStuffController target, ObjectSequence sequenceTarget, bool good)
	{
		sManager.CleanUp();
		if(!good)
		{
			// Disabling the collider keeps a wrong button from being chosen again; the
			// controller's Reset turns it back on.
			sequenceTarget.GetComponent<BoxCollider2D>().enabled = false;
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
		else
		{
			this.target = target;
			goodFXSoundclip.Play();

			ParticleSystemCleaner pClone = Instantiate(starsFXParticles, target.transform.position, Quaternion.identity);

			pClone.ParticleSystemDone+= FigureStuffSequenceManager_ParticleSystemDone;
		}
	}

	void FigureStuffSequenceManager_ParticleSystemDone (SelbeRio.Events.ParticleSystemEvent target)
	{
		this.target.HideLadder();
	}

	void MoveNext()
	{
		// With three controllers, the call from the third one's OnStuffComplete finds the counter
		// at 3 and ends the figure.
		if(currentActivedStuff >= figureStuffControllers.Length)
		{
			asked++;
			Debug.Log("END CURRENT STUFF");
			if(asked >= toAsk)
			{
				Debug.Log("END GAME GOOD!");
				die(1);
			}
			else
			{
				figureElement.Desintegrate();
			}
			return;
		}

		FigureStuffController nextController = figureStuffControllers[currentActivedStuff];

		nextController.currentActivedElement = figureSet_CurrentChildSequence.CurrentChild.GetComponent<FigureElement>();

		nextController.DisplayLadder();

		currentActivedStuff++;
	}

	void DisplayRandomFigure()
	{
		// Once every set has been drawn, the rule is reset so sets can repeat.
		if(!setSequenceRandomizer.randomRule.hasNumbersLeft())
		{
			setSequenceRandomizer.randomRule.Reset();
		}

		if(asked >= toAsk)
		{
			Debug.Log("END GAME GOOD!");
			die(1);
			return;
		}
		figureSet_Sequence.setCurrentChildIndex(setSequenceRandomizer.getRandom(false));
		figureSet_CurrentChildSequence = figureSet_Sequence.CurrentChild.GetComponent<ObjectSequence>();

		Randomizer childRandomizer = new Randomizer(figureSet_CurrentChildSequence.children, false);
		figureSet_CurrentChildSequence.setCurrentChildIndex(childRandomizer.getRandom(false));

		figureElement = figureSet_CurrentChildSequence.CurrentChild.GetComponent<FigureElement>();
		figureElement.OnReady += DisplayRandomFigure;

		// The counter is reset and every controller cleared before MoveNext shows the first
		// ladder.
		currentActivedStuff = 0;

		foreach(FigureStuffController controller in figureStuffControllers)
		{
			controller.Reset();
		}

		MoveNext();
	}
}
