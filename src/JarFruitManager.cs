/*
 * Runs the jar-matching level: a row of jars shows a fruit pattern and the player picks the crate
 * whose fruit matches the jar currently hidden behind an overlay. LoadJarOrder builds a random
 * pattern for the current level. It then fills the jars one by one through IntegrateJarsAsync and
 * lays out the crates through SetupCrates. Each crate click is checked against the jar found by
 * GetCurrentAskedJar. A correct pick reveals that jar and uncovers the next one. A wrong pick
 * disables the crate and costs a life. Once the last jar is revealed, the jars dissolve and the
 * next level loads, or the game ends after the final level.
 */
using System.Collections;
using System.Collections.Generic;
using SelbeRio.Interface;
using UnityEngine;
using SelbeRio.GameUtil;
using SelbeRio.Visual;
using SelbeRio.Common;
using SelbeRio.Events;
using System;
using SelbeRio.Sound;
using DG.Tweening;

public class JarFruitManager : MainGameScript 
{
	[Header("References")]
	public LifeHUD lifeHud;
	public AudioClip _elementClickClip;
	public AudioClip _elementPickupClip;
	public ParticleSystemCleaner starsFX;
	public ClickableCrate[] crates;
	public JarSequence[] jarSequences;

	[SerializeField] private int levelIndex;
	[Header("Settings")]
	[SerializeField] private int activedJarCount = 5;
	/// <summary>
	/// The number of times the pattern is repeated into finalList. Repeats times the pattern length
	/// must be at least jarSequences.Length, or IntegrateJarsAsync indexes past the end of the
	/// list.
	/// </summary>
	[SerializeField] private int jarCount = 8;

    /// <summary>
    /// The pattern length for each level, indexed by levelIndex. Its length is also the number of
    /// levels, because the level-done coroutine ends the game when levelIndex reaches it.
    /// </summary>
    public int[] sequenceLevelCount = new int[0];
    private SoundManager _sManager;

	private SoundClip elementClickSoundclip;
	private SoundClip elementPickupSoundclip;

	public static JarFruitManager _instance;

	public static JarFruitManager Instance
	{
		get { return _instance; }
	}

    public void Awake()
    {
		// A second manager destroys its own GameObject, so Instance keeps the first one. Crates
		// read the jar list through Instance.
		if(_instance != null && _instance != this) 
		{
			Destroy(this.gameObject);
		}
		else
		{
			_instance = this;	
		}
		// Mouse-move capture is switched on here in Awake, before any Start runs.
		MouseEventProccessor.Instance.captureMouseMouveEvents = true;
    }

  	private void Start()
	{
		
		// The sound manager is reset before the two SFX clips are registered, so clips from an
		// earlier scene are dropped.
		SoundManager.reset();
		_sManager = SoundManager.getInstance();
		elementClickSoundclip = _sManager.addSound	(_elementClickClip	, "SFX");
		elementPickupSoundclip = _sManager.addSound	(_elementPickupClip	, "SFX");

        foreach(ClickableCrate crate in crates)
        {
            crate.OnCrateClickDelegate += OnCrateClickDelegate;
        }

        // LoadJarOrder runs only after every crate has subscribed, so the first pattern is never
        // shown without click handling in place.
        LoadJarOrder();
    }

    private void OnCrateClickDelegate(ClickableCrate crate)
    {
    	if (gameIsDead) return;
    	// The asked jar is found before anything changes. Its CurrentChildIndex is the fruit the
    	// click must match.
    	JarSequence askedJar = GetCurrentAskedJar();
    	JarSequence nextJar = GetNextJar();
    	// The pickup sound plays for a match and the click sound for a miss, using the same test
    	// as the branch below.
    	_sManager.Play(crate.CrateFruitIndex == askedJar.CurrentChildIndex ? elementPickupSoundclip : elementClickSoundclip);

    	if(crate.CrateFruitIndex == askedJar.CurrentChildIndex)
    	{
    		foreach(ClickableCrate c in crates)
    		{
    			// After a correct pick, crates disabled by earlier misses on this jar become
    			// clickable again for the next jar.
    			c.isDisabled = false;
    		}

    		StartCoroutine(IntegrateAsync(askedJar));
    		if(GetNextJar() != null)
    		{
    			nextJar.gameObject.SetActive(true);
    			// The next jar is switched on with its last transform child, the overlay, visible.
    			// Its FX is set to 1, fully dissolved, and then brought in, so the new jar arrives
    			// covered.
    			nextJar.transform.GetChild(nextJar.transform.childCount-1).gameObject.SetActive(true);
	    		_2dxFX_DesintegrationFX integrationFX = nextJar.transform.GetChild(nextJar.transform.childCount-1).GetComponent<_2dxFX_DesintegrationFX>();
	            integrationFX.Desintegration = 1f;
	        	nextJar.Integrate(integrationFX);
    		}
    	}
    	else
    	{
    		// Only the wrong crate is locked, so the player cannot lose two lives on the same
    		// mistake.
    		crate.isDisabled = true;
    		if(lifeHud.decreaseLifes() <= 0)
			{
				Debug.Log("END GAME BAD!");
				die(0);
			}
    	}
    }

	IEnumerator IntegrateAsync(JarSequence askedJarSequence)
	{
		// The end-of-frame waits split the work into steps: first the overlay on the answered jar
		// dissolves, then on a later frame its real fruit child is brought in.
		yield return new WaitForEndOfFrame();
		_2dxFX_DesintegrationFX overlayFX = askedJarSequence.transform.GetChild(askedJarSequence.transform.childCount-1).GetComponent<_2dxFX_DesintegrationFX>();
        askedJarSequence.Desintegrate(overlayFX);
        
		yield return new WaitForEndOfFrame();
		_2dxFX_DesintegrationFX integrationFX = askedJarSequence.CurrentChild.GetComponent<_2dxFX_DesintegrationFX>();
    	askedJarSequence.Integrate(integrationFX);

    	// reachedLastJar was set by GetCurrentAskedJar during this click when no inactive jar was
    	// left, so the level ends only after the final jar is revealed.
    	if(reachedLastJar)
    	{
    		StartCoroutine(LevelDone_JarsResetCoroutine());
    	}
	}

    bool reachedLastJar = false;

    IEnumerator LevelDone_JarsResetCoroutine()
    {
    	// The pickup sound is started only if the click did not already start it, so it does not
    	// play twice at once.
    	if(!_sManager.IsPlaying(elementPickupSoundclip))
		{
			_sManager.Play(elementPickupSoundclip);
		}

    	foreach(ClickableCrate crate in crates)
        {
            // Crates are locked for the whole reset. IntegrateJarsAsync unlocks them when the next
            // pattern is in place.
            crate.Interactable = false;
        }
    	
    	Instantiate(starsFX, Vector3.zero, Quaternion.identity);
    	yield return new WaitForSeconds(1f);
        
    	foreach(JarSequence jarSequence in jarSequences)
    	{
    		_2dxFX_DesintegrationFX integrationFX = jarSequence.CurrentChild.GetComponent<_2dxFX_DesintegrationFX>();
    		jarSequence.Desintegrate(integrationFX);
    		// The jars dissolve one after another, 0.15 s apart, which gives a sweeping exit.
    		yield return new WaitForSeconds(0.15f);
    	}

    	// The loop polls once per frame until no jar has inTransition set. This lets every
    	// dissolve finish before the jars are reused.
    	while(true)
    	{
    		bool ready = true;
    		foreach(JarSequence jarSequence in jarSequences)
    		{
    			if(jarSequence.inTransition)
    			{
    				ready = false;
    			}
    		}
    		if(!ready) yield return null;
    		else break;
    	}

		yield return new WaitForEndOfFrame();
		levelIndex++;

		// For example, with three entries in sequenceLevelCount, finishing levelIndex 2 raises it
		// to 3, and die(1) ends the game as won.
		if(levelIndex >= sequenceLevelCount.Length)
		{
			 die(1);
			Debug.Log("END GAME DONE!");
		}
		else
		{
	    	LoadJarOrder();
		}
    }

    JarSequence GetCurrentAskedJar()
    {
    	JarSequence currentAskedJarSequence = null;
    	// The asked jar is the one just before the first inactive jar, because jars are switched
    	// on in order and the newest active jar still carries its overlay.
    	for(int i=0;i<jarSequences.Length;i++)
		{
			if(!jarSequences[i].gameObject.activeSelf)
			{
				currentAskedJarSequence = jarSequences[i-1];
				break;
			}
		}

		// If every jar is active, the last jar is the one asked, and the flag tells IntegrateAsync
		// to start the level reset after the reveal.
		if(currentAskedJarSequence == null)
		{
			currentAskedJarSequence = jarSequences[jarSequences.Length-1];
			reachedLastJar = true;
		}

		return currentAskedJarSequence;
    }

    /// <summary>
    /// This returns the first inactive jar, or null when all jars are shown. A null result is how
    /// the click handler knows there is nothing left to uncover.
    /// </summary>
    JarSequence GetNextJar()
    {
		JarSequence nextJar = null;
		foreach(JarSequence jar in jarSequences)
		{
			if(!jar.gameObject.activeSelf)
			{
				nextJar = jar;
				break;
			}
		}
		return nextJar;
    }

    private void LoadJarOrder()
    {
        // The random range starts at 0 and stops at the jar's second-to-last child index.
        Randomizer orderRandomizer = new Randomizer(0, jarSequences[0].children.Length-2, false);
        List<int> orderList = new List<int>();

        reachedLastJar = false;
        // One pattern entry is added per step. Levels 0 and 2 draw every entry at random. Level 1
        // replaces the final entry with getLastBlock from the randomizer's rule. A levelIndex with
        // no case leaves the pattern empty.
        for(int i=0;i<sequenceLevelCount[levelIndex];i++)
        {	
        	switch(levelIndex)
        	{
        		case 0:
        			orderList.Add(orderRandomizer.getRandom(false));
        			break;
        		case 1:
        			orderList.Add(i < sequenceLevelCount[levelIndex]-1 ? orderRandomizer.getRandom(false) : orderRandomizer.randomRule.getLastBlock());
        			break;
        		case 2:
        			orderList.Add(orderRandomizer.getRandom(false));
        			break;
        	}
        }

   	    List<int> finalList = new List<int>();
        
        // The pattern is tiled. For example, a pattern [3,1,4] with jarCount 8 gives 24 entries,
        // and jar i shows entry i, so jar 3 repeats jar 0.
        for(int i=0;i<jarCount;i++)
        {
        	finalList.AddRange(orderList);
        }

        StartCoroutine(IntegrateJarsAsync(finalList));
        SetupCrates(orderList);
    }

    IEnumerator IntegrateJarsAsync(List<int> finalList)
    {
    	// The coroutine waits one frame so the jar objects are ready before their child indices
    	// change.
    	yield return new WaitForEndOfFrame();
        
        for(int i=0;i<jarSequences.Length;i++)
        {
        	JarSequence jarSequence = jarSequences[i];
            jarSequence.setCurrentChildIndex(finalList[i]);

            // The jar at index activedJarCount keeps its fruit hidden: its overlay child is
            // switched on and brought in. Jars after it are switched off, and because Integrate
            // skips inactive objects, they stay blank until uncovered.
            if(i == activedJarCount)
        	{
        		jarSequence.transform.GetChild(jarSequence.transform.childCount-1).gameObject.SetActive(true);
        		_2dxFX_DesintegrationFX integrationFX = jarSequence.transform.GetChild(jarSequence.transform.childCount-1).GetComponent<_2dxFX_DesintegrationFX>();
        		jarSequence.Integrate(integrationFX);
        	}
        	else if(i > activedJarCount)
        	{
        		jarSequence.gameObject.SetActive(false);
        	}
        	
        	if(i != activedJarCount)
        	{
        		_2dxFX_DesintegrationFX integrationFX = jarSequence.CurrentChild.GetComponent<_2dxFX_DesintegrationFX>();
        		jarSequence.Integrate(integrationFX);
        	}
        	yield return new WaitForSeconds(0.15f);
        }

        foreach(ClickableCrate crate in crates)
        {
            // Crates become clickable only after every jar has been filled, 0.15 s apart.
            crate.Interactable = true;
        }
    }

    private void SetupCrates(List<int> orderList)
    {
    	// A second randomizer draws over the crate's own children, with each pattern value passed
    	// to addBlock. It supplies the fruit for the one crate that does not come from the
    	// pattern.
    	Randomizer cratesOrderRandomizer = new Randomizer(crates[0].children, false);
        for(int i=0;i<orderList.Count;i++)
        {
        	cratesOrderRandomizer.randomRule.addBlock(orderList[i]);
        }

        // The int overload of Random.Range excludes the upper bound, so lockedPos is 0, 1 or 2.
        int lockedPos = UnityEngine.Random.Range(0, 3);
        if(levelIndex == 2) ArrayUtils.randomizeList(ref orderList);

        int j=0;
        for(int i=0;i<crates.Length;i++)
        {
        	// Level 2 places the shuffled pattern on the crates with no extra fruit, so the
        	// pattern needs at least one entry per crate.
        	if(levelIndex == 2)
        	{
        		crates[i].setCurrentChildIndex(orderList[i]);
        		continue;
        	}

        	// On other levels the pattern fills the crates in order, and the crate at lockedPos is
        	// skipped. For example, with pattern [4,1], three crates and lockedPos 1, the crates
        	// become 4, random, 1. Stepping j back keeps the pattern index from advancing.
        	if(i != lockedPos)
        	{
        		crates[i].setCurrentChildIndex(orderList[j]);
        	}
        	else
        	{
        		crates[i].setCurrentChildIndex(cratesOrderRandomizer.getRandom(false));
        		j-=1;
        	}
        	j+=1;
        }
    }
}
