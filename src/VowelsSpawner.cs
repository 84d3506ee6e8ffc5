/*
 * Runs the question loop for the vowel game, one word card at a time. Spawn creates a card, picks
 * a random word and slides the card on screen. On arrival the wands are shuffled and shown with
 * staggered delays. A wand press is checked against the card's vowel count and reported. A correct
 * press resets the wands and dissolves the card, and its destruction either spawns the next word
 * or raises OnGameDone once toAsk words have been asked.
 */
using System;
using SelbeRio.Common;
using SelbeRio.GameUtil;
using UnityEngine;

public class VowelsSpawner : MonoBehaviour 
{
	[Header("References")]
	[SerializeField] private VowelsElement vowelsElementPrefab;
    [SerializeField] private VowelsWandEventListener[] wands;
	
    [Header("Settings")]
	[SerializeField] private float ELEMENT_SPAWN_Y;
  	[SerializeField] private float ELEMENT_SCREEN_Y;
	[SerializeField] private float ELEMENT_SPAWN_X;
	[SerializeField] private int toAsk;
    /// <summary>
    /// This counts words spawned so far. It goes up in Spawn, not when a word is answered.
    /// </summary>
    [SerializeField][ReadOnly] private int asked;
	
	private bool gameIsDead;
    private VowelsElement vowelsElement;
	private Randomizer vowelsElementRandomizer;
	
    public String currentAskedElement{get; private set;}
	
	public event Action OnGameDone;
    public event Action<bool, string> OnWandClickEvent;
    public event Action OnSpanwEvent;

	public void Start()
	{
		if(vowelsElementPrefab == null)
		{
			throw new Exception("Please assign vowelsElementPrefab reference!");
		}

		foreach(VowelsWandEventListener wand in wands)
		{
			wand.OnWandClickEvent += this.OnWandClick;
		}
	}

	private void OnWandClick(VowelsWandEventListener wand)
	{
		if(vowelsElement == null)
		{
			throw new Exception("vowelsElement is null!");
		}

		// The answer is correct when the wand's number equals the card's vowel count. For example,
		// a card showing "casa" needs the wand numbered 2.
		var isCorrectAnswer = wand.WandNumber == vowelsElement.VowelsCount;
		if(OnWandClickEvent != null) OnWandClickEvent(isCorrectAnswer, vowelsElement.CurrentChild.name);
		// Only a correct press moves the game on. A wrong press leaves the card and wands in place
		// for another try.
		if (isCorrectAnswer)
		{
			ResetAll();
		}
	}

	public void Spawn()
	{
        Vector3 spawnPos = new Vector3(ELEMENT_SPAWN_X, ELEMENT_SPAWN_Y, 0);
        Vector3 screenPos = new Vector3(ELEMENT_SPAWN_X, ELEMENT_SCREEN_Y, 0);
        
        vowelsElement = Instantiate(vowelsElementPrefab, spawnPos, Quaternion.identity);
        
        // The randomizer is built once from the first card's children and reused, so later words
        // are drawn from the same pool.
        if(vowelsElementRandomizer == null)
		{
			vowelsElementRandomizer = new Randomizer(vowelsElement.children, false);
		}
		
        vowelsElement.setCurrentChildIndex(vowelsElementRandomizer.getRandom(false));
		vowelsElement.Move(screenPos);
        vowelsElement.OnElementReachedPosition += ElementReached;
        vowelsElement.OnElementDestroyed += ElementDestroyed;
		
        asked++;

        // The asked name is set before OnSpanwEvent fires, so the listener can look up the
        // matching voice clip.
        currentAskedElement = vowelsElement.CurrentChild.name;
        
        if(OnSpanwEvent == null) return;
		OnSpanwEvent();
	}

    private void ElementDestroyed()
    {
        // With toAsk 3, cards 1 and 2 each spawn a successor. After card 3 is destroyed, asked is
        // 3 and the game ends.
        gameIsDead = asked >= toAsk;
        if (gameIsDead)
        {
            Debug.Log("Game done!");    
            if(OnGameDone == null) return;
		    OnGameDone();
            return;
        }
        Spawn();
    }

    private void ElementReached()
	{
		// The wand array is shuffled in place before the wands are shown. Each wand's Init delay
		// is its new index times 0.1 s.
		ArrayUtils.randomize(ref wands);
		
        for (int i = 0; i < wands.Length; i++)
        {
            VowelsWandEventListener wandEventListener = wands[i];
			wandEventListener.Init(i * 0.1f);
        }
	}

	private void ResetAll()
	{
		foreach(VowelsWandEventListener wand in wands)
		{
			// The wands are reset before the card dissolves, so no second answer can be given to
			// the card being removed.
			wand.DoReset();
		}
		
        if(vowelsElement != null) vowelsElement.ExecuteDestroy();
	}
}
