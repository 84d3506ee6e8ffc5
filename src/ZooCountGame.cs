/*
 * Runs an addition round around a ZooTruck. ShowCages fills the upper cage with a random number of
 * animals, and the truck displays that count on arrival. The player steps a lower number with the
 * truck's buttons, each step showing or hiding one lower-cage animal. The check button compares
 * the truck's total with 7. A match spawns stars whose completion ends the game or sends the truck
 * out and clears the cages; when the truck returns, it comes back in with fresh cages, and wrong
 * totals cost lives.
 */
using System.Linq;
using DG.Tweening;
using SelbeRio.Common;
using SelbeRio.Events;
using SelbeRio.GameUtil;
using SelbeRio.Sound;
using SelbeRio.Visual;
using Scripts.InterfaceCaiet3;
using UnityEngine;

public class ZooCountGame : MainGameScript<string>
{
    [Header("References")] public AudioClip goodFXClip;
    public AudioClip badFXClip;
    public LifeHUD lifeHud;
    public ParticleSystemCleaner starsFX;
    public GameObject checkButton;
    public ZooTruck truck;
    public ObjectSequence[] upCageAnimals;
    public ObjectSequence[] bottomCageAnimals;

    [Header("Settings")] public int toAsk;
    [ReadOnly] public int asked;

    Randomizer upCageRandom;
    /// <summary>
    /// Target total. For example, with 4 animals up top the player must set the lower number to 3,
    /// since GetResult adds the names "4" and "3".
    /// </summary>
    const int sum = 7;
    int upCount;

    SoundClip goodFXSoundClip;
    SoundClip badFXSoundClipp;

    private bool canClick;

    public void Start()
    {
        SoundManager.reset();
        goodFXSoundClip = SoundManager.getInstance().addSound(goodFXClip, "SFX");
        badFXSoundClipp = SoundManager.getInstance().addSound(badFXClip, "SFX");

        truck.OnTruckArrived += Truck_OnTruckArrived;
        truck.OnTruckReturned += Truck_OnTruckReturned;
        truck.OnNumberValueChanged += Truck_OnNumberValueChanged;
        truck.GameIsReady += Truck_GameIsReady;
        // The value drawn from this randomizer, bounded by 1 and upCageAnimals.Length - 2, is how
        // many upper animals ShowCages activates.
        upCageRandom = new Randomizer(1, upCageAnimals.Length - 2);

        checkButton.AddComponent<MouseEventSystem>().MouseEvent += DoCheck;
        ShowCages();
    }

    void Truck_GameIsReady()
    {
        canClick = true;
    }

    /// <summary>
    /// The truck raises this before changing its number. Side 1 shows the first hidden lower
    /// animal; any other side hides the first visible one, so the visible count tracks the number.
    /// </summary>
    void Truck_OnNumberValueChanged(int side)
    {
        if (side == 1)
        {
            foreach (ObjectSequence animalSequence in bottomCageAnimals)
            {
                if (!animalSequence.gameObject.activeSelf)
                {
                    animalSequence.gameObject.SetActive(true);
                    animalSequence.setCurrentChildIndex(truck.AnimalRandom.randomRule.getLastBlock()
                    );
                    break;
                }
            }
        }
        else
        {
            foreach (ObjectSequence animalSequence in bottomCageAnimals)
            {
                if (animalSequence.gameObject.activeSelf)
                {
                    animalSequence.gameObject.SetActive(false);
                    animalSequence.setCurrentChildIndex(
                        truck.AnimalRandom.randomRule.getLastBlock());
                    break;
                }
            }
        }
    }

    void DoCheck(GameObject target, MouseEventType type)
    {
        if (type == MouseEventType.CLICK && canClick)
        {
            int result = truck.GetResult();

            // On a match, both this script and the truck stop taking clicks, and the truck's mask
            // closes until the next round.
            if (result == sum)
            {
                canClick = false;
                goodFXSoundClip.Play();
                truck.canClick = false;
                truck.ShowMask();
                RegisterAnswer(true, truck.bottomCageNumber.CurrentChild.name);
                Instantiate(starsFX, Vector3.zero, transform.rotation).ParticleSystemDone +=
                    ZooCountGame_ParticleSystemDone;
            }
            else
            {
                // A wrong total counts only with a LifeHUD assigned and when IsUniqueBadAnswer
                // returns true. Losing the last life ends the game without the bad sound.
                if (lifeHud != null)
                {
                    if (IsUniqueBadAnswer(truck.bottomCageNumber.CurrentChild.name))
                    {
                        RegisterAnswer(false, truck.bottomCageNumber.CurrentChild.name);
                        if (lifeHud.decreaseLifes() <= 0)
                        {
                            Debug.Log("END GAME BAD!");
                            die(0);
                        }
                        else
                        {
                            badFXSoundClipp.Play();
                        }
                    }
                }
            }
        }
    }

    private void ZooCountGame_ParticleSystemDone(ParticleSystemEvent target)
    {
        asked++;

        if (asked >= toAsk)
        {
            Debug.Log("Great! Game done!");
            die(1);
        }

        else
        {
            checkButton.gameObject.SetActive(false);
            truck.MoveOut();
            ResetCages();
        }
    }

    void ShowCages()
    {
        // Shuffling both arrays varies which cages fill. The animal index read below comes from
        // the truck's randomizer: ZooTruck.Awake runs MoveIn before this Start, and
        // Truck_OnTruckReturned calls MoveIn before ShowCages.
        ArrayUtils.randomize(ref bottomCageAnimals);
        ArrayUtils.randomize(ref upCageAnimals);

        upCageRandom.getRandom();

        for (int i = 0; i < upCageRandom.randomRule.getLastBlock(); i++)
        {
            upCageAnimals[i].gameObject.SetActive(true);
            upCageAnimals[i].setCurrentChildIndex(
                truck.AnimalRandom.randomRule.getLastBlock());
        }

        upCount = upCageAnimals.Count(x => x.gameObject.activeSelf);

        RegisterQuestion(false);
    }

    void ResetCages()
    {
        // bottomCageAnimals is indexed by upCageAnimals.Length, so it must be at least as long as
        // the upper array.
        for (int i = 0; i < upCageAnimals.Length; i++)
        {
            upCageAnimals[i].gameObject.SetActive(false);
            bottomCageAnimals[i].gameObject.SetActive(false);
        }
    }


    void Truck_OnTruckReturned()
    {
        checkButton.gameObject.SetActive(true);
        truck.MoveIn();
        ShowCages();
    }

    void Truck_OnTruckArrived()
    {
        // Count maps to index by subtracting one: three active upper animals select index 2.
        truck.upCageNumber.setCurrentChildIndex((uint) upCount - 1);
    }
}
