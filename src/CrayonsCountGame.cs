/*
 * Runs a counting round: some crayons already sit in a box, and the player selects table crayons
 * to fill the empty slots, then confirms with a tick. Ask fills a random number of box slots and
 * colours the table crayons. OnTableCreyonClick toggles a crayon's selection in clickedCrayons.
 * OnTickClick compares the count and either moves the selected colours into the empty slots or
 * costs a life. A right answer's stars start CrayonsResetCoroutine, which clears both rows, counts
 * the question, and starts the next Ask or ends with WIN.
 */
using SelbeRio.Common;
using SelbeRio.Events;
using SelbeRio.GameUtil;
using SelbeRio.Sound;
using SelbeRio.Visual;
using Scripts.InterfaceCaiet3;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class CrayonsCountGame : MainGameScript<int>
{
	[Header("References")]
	public AudioClip goodFXClip;
	public AudioClip badFXClip;
    public AudioClip clickFXClip;

    public LifeHUD lifeHud;

    public ParticleSystemCleaner starsFX;
	public ObjectSequence[] tableCreyons = null;
	public ObjectSequence[] boxCrayons = null;
	public GameObject tick;
	public Transform box;

	[Header("Settings")]
	public int minEnabledCrayons;
	/// <summary>
	/// These bound how many box slots Ask fills; Ask indexes boxCrayons up to the drawn count, so
	/// the bounds must not exceed boxCrayons.Length.
	/// </summary>
	public int maxEnabledCrayons;
	public int toAsk;
	[ReadOnly]
	public int asked;

	Randomizer enabledCrayonsRandomnes;
	List<ObjectSequence> clickedCrayons = null;
    SoundClip goodFXSoundClip;
    SoundClip badFXSoundClip;
    SoundClip clickFXSoundClip;

    /// <summary>
    /// Set to 1 after a wrong tick costs a life, which blocks further ticks until a table crayon is
    /// clicked or a new round begins.
    /// </summary>
    int badClicks = 0;
    List<int> ClickedCreyonsIndex = null;

    /// <summary>
    /// When this is off, or lifeHud is missing, a wrong tick does nothing: no sound, no life loss
    /// and no tick lock.
    /// </summary>
    public bool UseLifeHud = true;

	public void Start ()
	{
        SoundManager.reset();
        goodFXSoundClip = SoundManager.getInstance().addSound(goodFXClip, "SFX");
        badFXSoundClip = SoundManager.getInstance().addSound(badFXClip, "SFX");
        clickFXSoundClip = SoundManager.getInstance().addSound(clickFXClip, "SFX");

        enabledCrayonsRandomnes = new Randomizer (minEnabledCrayons, maxEnabledCrayons, false);

        foreach (var sq in tableCreyons)
		{
			sq.gameObject.AddComponent<SequenceMouseEvent> ().MouseEvent += OnTableCreyonClick;
		}

        tick.AddComponent<MouseEventSystem>().MouseEvent += OnTickClick;

        clickedCrayons = new List<ObjectSequence> ();

        StartCoroutine (Ask ());
	}

    bool canClick = true;

    void OnTickClick(GameObject target, MouseEventType type)
    {
        if(type == MouseEventType.CLICK)
        {
            if (!canClick)
                return;

            if (gameIsDead || badClicks == 1)
                return;
            
            // The fill loop below takes one selected crayon per inactive box slot, so this target
            // must equal the number of inactive slots or clickedCrayons would run out.
            int correctAns = boxCrayons.Length - enabledCrayonsRandomnes.randomRule.getLastBlock();
            int ans = clickedCrayons.Count; // Number of selected crayons

            if (ans == correctAns)
            {
                foreach (ObjectSequence sq in clickedCrayons)
                {
                    // The selected table crayons fade out while copies of their colours appear in
                    // the box.
                    sq.CurrentChild.GetComponent<SpriteRenderer>().DOFade(0, 0.25f);
                }

                int clickCount = 0;
                // Example: with 10 slots and 6 already filled, the 4 inactive slots take the child
                // indices of the 4 selected crayons, in selection order.
                for(int i = 0; i < boxCrayons.Length; i++)
                {
                    if (boxCrayons[i].gameObject.activeSelf == false)
                    {
                        boxCrayons[i].gameObject.SetActive(true);
                        boxCrayons[i].setCurrentChildIndex(clickedCrayons[clickCount].CurrentChildIndex);
                        boxCrayons[i].CurrentChild.GetComponent<SpriteRenderer>().DOFade(1, 0.25f);
                        clickCount++;
                    }
                }

                canClick = false;
                goodFXSoundClip.Play();
                Instantiate(starsFX, box.position, transform.rotation).ParticleSystemDone += CrayonsCountGame_ParticleSystemDone;
            }
            else
            {
                Debug.Log("You selected " + ans + " crayons. Need to select " + correctAns + " crayons");
                if (UseLifeHud && lifeHud != null)
                {
                    if (lifeHud.decreaseLifes() <= 0)
                    {
                        Debug.Log("END GAME BAD!!");
                        die(LOSE);
                        return;
                    }

                    badClicks = 1;
                    badFXSoundClip.Play();
                }
            }
        }
    }

    IEnumerator CrayonsResetCoroutine()
    {
        // Fade out crayons from the box and hide them
        foreach (ObjectSequence boxCrayon in boxCrayons)
        {
            // Each box crayon is deactivated only after its fade completes, leaving every slot
            // inactive for the next Ask.
            boxCrayon.CurrentChild.GetComponent<SpriteRenderer>().DOFade(0, 0.25f).OnComplete(() =>
            {
                boxCrayon.gameObject.SetActive(false);
            });
        }

        foreach (ObjectSequence sq in tableCreyons)
        {
            sq.CurrentChild.GetComponent<SpriteRenderer>().DOFade(0, 0.25f);
        }

        // Waits just past the 0.25 s fades before counting the question.
        yield return new WaitForSeconds(0.3f);

        asked++;
        if (asked >= toAsk)
        {
            Debug.Log("END GAME GOOD!");
            die(WIN);
            yield break;
        }

        StartCoroutine(Ask());
    }

    void CrayonsCountGame_ParticleSystemDone(ParticleSystemEvent target)
    {
        StartCoroutine(CrayonsResetCoroutine());
    }

    void OnTableCreyonClick(ObjectSequence target, MouseEventType type)
	{
        if(type == MouseEventType.CLICK)
        {
            if (!canClick)
                return;

            if (gameIsDead)
                return;
            
            clickFXSoundClip.Play();
            SpriteRenderer sr = target.CurrentChild.GetComponent<SpriteRenderer>();

            // Kills the sprite's running fade without completing it, so a quick second click
            // starts from the current alpha rather than racing the old tween.
            sr.DOKill(false);

            // Any table click lifts the lock left by a wrong tick.
            badClicks = 0;

            // Acts as a toggle: half alpha marks a selected crayon and full alpha an unselected
            // one.
            if (clickedCrayons.Contains(target))
            {
                sr.DOFade(1, 0.25f);
                clickedCrayons.Remove(target);
            }
            else
            {
                sr.DOFade(0.5f, 0.25f);
                clickedCrayons.Add(target);
            }
        }
	}

	IEnumerator Ask()
	{
		yield return new WaitForSeconds(0.1f);

		// Refills the count pool once it is drawn out, so rounds can continue past its size.
		if (!enabledCrayonsRandomnes.randomRule.hasNumbersLeft ())
			enabledCrayonsRandomnes.randomRule.Reset ();
		
		int crayonsInTheBox = enabledCrayonsRandomnes.getRandom (false);

        // Built from the first table crayon's child count, so every table sequence is expected to
        // have at least that many children.
        Randomizer creyonRandom = new Randomizer(tableCreyons[0].children, false);
        // Shuffling first makes the filled slots a random subset rather than always the first
        // ones.
        ArrayUtils.randomize(ref boxCrayons);

		for (int i = 0; i < crayonsInTheBox; i++)
		{
			boxCrayons [i].gameObject.SetActive (true);
			boxCrayons [i].setRandomCurrentChildIndex ();
            // Fades are staggered by 0.015 s each; the tenth crayon (i = 9) starts 0.135 s late.
            boxCrayons[i].CurrentChild.GetComponent<SpriteRenderer>().DOFade(1, 0.25f).SetDelay(i * 0.015f);
		}

        yield return new WaitForSeconds(0.25f);

        ArrayUtils.randomize(ref tableCreyons);

        for (int i = 0; i < tableCreyons.Length; i++)
		{
            // Resetting the pool when it is empty keeps drawing possible when there are more table
            // crayons than numbers left in it.
            if (!creyonRandom.randomRule.hasNumbersLeft())
                creyonRandom.randomRule.Reset();

            tableCreyons[i].setCurrentChildIndex(creyonRandom.getRandom(false));
            tableCreyons[i].CurrentChild.GetComponent<SpriteRenderer>().DOFade(1, 0.25f).SetDelay(i * 0.015f);
        }

        yield return new WaitForSeconds(0.25f);

        canClick = true;
        badClicks = 0;

        // A fresh list drops any selections from the previous round.
        clickedCrayons = new List<ObjectSequence>();
    }
}
