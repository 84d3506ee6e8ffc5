/*
 * A face-completion puzzle. Each round draws a face index and a part position. Every main part is
 * set to that face, and the chosen part is hidden behind a question mark. The option pieces all
 * show that same part, with faces taken from a shuffled four-entry array that holds the correct
 * index plus three draws that exclude it. Input stays locked until every renderer has faded in. A
 * correct click plays stars, fades the question mark into the real part, then starts the next
 * round. Each wrong option costs at most one life per round. Finishing Rounds calls die(1), and
 * running out of lives calls die(0).
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;
using SelbeRio.Interface;
using SelbeRio.GameUtil;
using RandomizerRules = SelbeRio.GameUtil.RandomizerRules;
using SelbeRio.Sound;
using SelbeRio.Common;
using SelbeRio.Events;
using SelbeRio.Visual;
using DG.Tweening;
public class FacePuzzleGame : MainGameScript
{
	public LifeHUD lifeHud;

	public AudioClip goodFXClip;
	public AudioClip badFXClip;

	public ParticleSystemCleaner goodStarsFX;
	public FacePiece[] mainFace;
	public FacePiece[] pieces;

	/// <summary>
	/// PutQ checks this before raising asked, so Rounds 2 shows two questions and the third PutQ
	/// call ends the game.
	/// </summary>
	[Range(1,4)]
	public int Rounds = 2;
	[ReadOnly]
	public int asked = 0;

	Randomizer faceQuestionRandom;
	Randomizer partRandom;

	int faceIndex;
	int partIndex;

	bool canClick = false;

	SoundClip goodFXSoundClip;
	SoundClip badFXSoundClip;

	List<GameObject> clickedParts;
	// Use this for initialization
	public void Start ()
	{
		// The number of faces comes from the first part's first inner sequence.
		faceQuestionRandom = new Randomizer(mainFace[0].face.GetSavedComponentAt<ObjectSequence>(0).children, false);
		partRandom = Randomizer.CreateRandomizer<RandomizerRules.SemiRandom>(mainFace, false);


		foreach(FacePiece piece in pieces)
		{
			piece.gameObject.GetOrAddComponent<MouseEventSystem>().MouseEvent += DoPieceClick;
		}

		goodFXSoundClip = SoundManager.getInstance().addSound(goodFXClip,"SFX");
		badFXSoundClip = SoundManager.getInstance().addSound(badFXClip, "SFX");

		PutQ();
	}

	void DoPieceClick(GameObject target, MouseEventType type)
	{
		if(type == MouseEventType.CLICK && canClick)
		{
			if(gameIsDead){return ;}

			FacePiece piece = target.GetComponent<FacePiece>();
			// All options show the same part, so the face index alone decides correctness.
			if(piece.face.GetCurrentSavedComponent<ObjectSequence>().CurrentChildIndex == faceIndex)
			{
				Instantiate(goodStarsFX, target.transform.position, Quaternion.identity);
				goodFXSoundClip.Play();

				FacePiece questionMarkFace = null;

				foreach(FacePiece face in mainFace)
				{
					if(face.isQuestion)
					{
						canClick = false;
						questionMarkFace = face;
					}
				}

				if(questionMarkFace == null)
				{
					Debug.LogError("Somethign went wrong! No question found on main face.");
				}
				StartCoroutine(DoAnswerFade(questionMarkFace, piece));
			}
			else
			{
				// Wrong clicks are only penalized when lifeHud is set. clickedParts stops one
				// piece from costing twice and is renewed each round.
				if(lifeHud != null)
				{
					if(clickedParts.Contains(target)){return;}

					clickedParts.Add(target);
					if(lifeHud.decreaseLifes() <= 0)
					{
						//GAME OVER
						Debug.Log("END GAME BAD!");
						die(0);
					}
					else
					{
						badFXSoundClip.Play();
					}
				}
			}
		}
	}

	void PutQ()
	{
		//last asked!
		if(asked >= Rounds)
		{
			Debug.Log("end game good");

			die(1);

			return;
		}

		List<SpriteRenderer> renderers = new List<SpriteRenderer>();

		//Firstkill the current QMarkFace
		foreach(FacePiece face in mainFace)
		{
			face.questionMark.SetActive(false);
			face.face.gameObject.SetActive(true);
		}

		faceIndex = faceQuestionRandom.getRandom(false);
		partIndex = partRandom.getRandom(false);

		FacePiece facePiece = null;

		// Only the chosen part is hidden. It stays a question mark in the loop below because
		// UpdateRenderer prefers the active questionMark.
		mainFace[partIndex].face.gameObject.SetActive(false);
		mainFace[partIndex].questionMark.SetActive(true);
		mainFace[partIndex].UpdateRenderer();

		//Put the question at the main face
		for(int i = 0;i<mainFace.Length;i++)
		{
			facePiece = mainFace[i];
			facePiece.face.GetCurrentSavedComponent<ObjectSequence>().setCurrentChildIndex(faceIndex);
			facePiece.UpdateRenderer();
			renderers.Add(facePiece.currentRenderer);
		}

		//prepare our options
		Randomizer childRandom = new Randomizer(mainFace[0].face.GetSavedComponentAt<ObjectSequence>(0).children, false);
		// Blocking faceIndex keeps the three extra draws off the correct face. For example, with
		// faceIndex 2 the array starts as [2, a, b, c] before the shuffle.
		childRandom.randomRule.addBlock(faceIndex);
		int[] randoms = new int[4];
		randoms[0] = faceIndex;
		for(int i = 1;i<4;i++)
		{
			randoms[i] = childRandom.getRandom(false);
		}

		ArrayUtils.randomize(ref randoms);

		for(int i = 0; i<pieces.Length;i++)
		{
			FacePiece piece = pieces[i];
			piece.questionMark.SetActive(false);

			// The outer sequence is set to the hidden part's position first, then the inner one to
			// this option's face.
			piece.face.setCurrentChildIndex(partIndex);
			piece.face.GetCurrentSavedComponent<ObjectSequence>().setCurrentChildIndex(randoms[i]);
			piece.UpdateRenderer();
			renderers.Add(piece.currentRenderer);
		}

		// Main parts are added first and options second, so they fade in in that order.
		StartCoroutine(DoInitialFadeIn(renderers));
		asked++;
		clickedParts = new List<GameObject>();
	}

	IEnumerator DoAnswerFade(FacePiece questionPiece, FacePiece answerPiece)
	{
		Color transparent = Color.white;
		transparent.a = 0f;

		// The question mark fades out over 0.7 s. The real part is then swapped in at alpha 0 and
		// fades in while the chosen option fades out.
		questionPiece.currentRenderer.DOColor(transparent, 0.7f).SetEase(Ease.Linear);

		yield return new WaitForSeconds(0.7f);

		questionPiece.questionMark.SetActive(false);
		questionPiece.face.gameObject.SetActive(true);
		questionPiece.UpdateRenderer();

		questionPiece.currentRenderer.color = transparent;

		questionPiece.currentRenderer.DOColor(Color.white, 0.7f).SetEase(Ease.Linear);
		answerPiece.currentRenderer.DOColor(transparent, 0.7f).SetEase(Ease.Linear);

		// This leaves 0.5 s after the 0.7 s fades before the next question.
		yield return new WaitForSeconds(1.2f);
		PutQ();
	}

	IEnumerator DoInitialFadeIn(List<SpriteRenderer> renderers)
	{
		Color transparent = Color.white;
		transparent.a = 0f;
		foreach(SpriteRenderer renderer in renderers)
		{
			renderer.color = transparent;
		}

		// Each fade must finish before the next starts, so eight renderers take 8 × 0.3 = 2.4 s
		// before clicks are allowed.
		for(int i = 0;i<renderers.Count;i++)
		{
			renderers[i].DOColor(Color.white, 0.3f).SetEase(Ease.Linear);
			yield return new WaitForSeconds(0.3f);
		}

		canClick = true;
	}
}
