using UnityEngine;
using Scripts.InterfaceCaiet3;
using SelbeRio.Sound;
using DG.Tweening;
using System.Linq;
using SelbeRio.Common;
using SelbeRio.GameUtil;
using SelbeRio.Events;
using SelbeRio.Visual;

public class IngredientsGame : MainGameScript<string> {

    [Header("References")]
    public LifeHUD lifeHud;

    public AudioClip goodFXClip;
    public AudioClip badFXClip;
    public Transform[] spawnPoints;
    public ParticleSystemCleaner starsFX;


    public ObjectSequence ingredientsPrefab;
    public ObjectSequence[] stars;

    /// <summary>
    /// Randomize the bad ingredients...
    /// </summary>
    private Randomizer badIngredientRandom;
    /// <summary>
    /// Randomize the good ingredients...
    /// </summary>
    private Randomizer goodIngredientRandom;
    /// <summary>
    /// Indicates how many good ingredients should appear...
    /// </summary>
    private const int goodShouldBe = 8;
    /// <summary>
    /// Indicates the current star number...
    /// </summary>
    private int starIndex = -1;

    private SoundClip goodFXSoundClip;
    private SoundClip badFXSoundClip;

    /// <summary>
    /// Triggered when the game starts
    /// </summary>
    public void Start()
    {
        SoundManager.reset();

        goodFXSoundClip = SoundManager.getInstance().addSound(goodFXClip, "SFX");
        badFXSoundClip = SoundManager.getInstance().addSound(badFXClip, "SFX");

        badIngredientRandom = new Randomizer(15, 29, false);
        goodIngredientRandom = new Randomizer(0, 14, false);

        ShowIngredients();
    }

    /// <summary>
    /// Show ingredients in random spawn points...
    /// </summary>
    private void ShowIngredients()
    {
        badIngredientRandom.randomRule.Reset();
        goodIngredientRandom.randomRule.Reset();

        ArrayUtils.randomize<Transform>(ref spawnPoints);

        for ( int i =0; i < spawnPoints.Length; i++)
        {
            // spawn
            ObjectSequence ingredients = Instantiate(ingredientsPrefab, spawnPoints[i].position, this.transform.rotation);

            // set index
            ingredients.setCurrentChildIndex(GetGoodIngredientsCount() <= goodShouldBe ? goodIngredientRandom.getRandom(false) : badIngredientRandom.getRandom(false));

            // add code
            Ingredient ingr = ingredients.CurrentChild.GetComponent<Ingredient>();

            // set function
            ingr.DispatchIngredientClick += Ingredient_DispatchIngredientClick;

        }

        // do star movement
        foreach (ObjectSequence s in stars)
        {
            s.transform.DOMoveX(s.transform.position.x, 1.5f).From(-14f).SetEase( Ease.OutExpo );
        }

        RegisterQuestion(false);
    }

    /// <summary>
    /// Function for ingredient
    /// </summary>
    /// <param name="ingredientType">Type of ingredient: GOOD or BAD</param>
    /// <param name="ingredient">The ingredient clicked</param>
    private void Ingredient_DispatchIngredientClick(Ingredient.Type ingredientType, Ingredient ingredient)
    {
        // don't do anything if the player already lost...
        if (gameIsDead)
            return;

        if (ingredientType == Ingredient.Type.CAN_BE_FRIED)
        {
            DoStarColor(ingredient._Alpha < 1 ? -1 : 1);
            ingredient.DoFade();

            // if was marked good
            if (ingredient._Alpha == 0.5f)
            {
                goodFXSoundClip.Play();   
            }

            RegisterAnswer(true, ingredient.name);
        }
        else
        {
            ingredient.AddGray();

            if ( IsUniqueBadAnswer( ingredient.name ))
            {
                // mark bad
                RegisterAnswer(false, ingredient.name);

                // decrease life and check gameover...
                if (lifeHud != null && lifeHud.decreaseLifes() <= 0)
                {
                    die(0);
                }
                else
                {
                    badFXSoundClip.Play();
                }
            }

        }

    }

    /// <summary>
    /// Do the colored star effect
    /// </summary>
    /// <param name="amount">I or -1 to increase/decrease the star colors. see @starIndex.</param>
    private void DoStarColor(int amount)
    {
        // do the star shadoz thins
        starIndex += amount;

        if (amount == -1)
        {
            stars[starIndex + 1].setCurrentChildIndex(0);
        }
        else
        {
            stars[starIndex].setCurrentChildIndex(1);
        }

        // if the game has finished...
        if ( FoundAllGoodIngredients() )
        {
            Instantiate(starsFX, Vector3.zero, this.transform.rotation).ParticleSystemDone += IngredientsGame_ParticleSystemDone;
            Debug.Log("GAME DONE!");
        }
    }

    /// <summary>
    /// Wait particle system
    /// </summary>
    private void IngredientsGame_ParticleSystemDone(ParticleSystemEvent target)
    {
        die(1);
    }

    /// <summary>
    /// Return true when the user has founded all GOOD ingredients...
    /// </summary>
    private bool FoundAllGoodIngredients()
    {
        // no need for foreach...
        return stars.All( x=> x.CurrentChildIndex == 1 );
    }

    /// <summary>
    /// Counts the ingredients in the scene that can be fried
    /// </summary>
    private int GetGoodIngredientsCount()
    {
        return FindObjectsOfType<Ingredient>()
            .Where(x => x.ingredientType == Ingredient.Type.CAN_BE_FRIED)
            .Count();
    }

}
