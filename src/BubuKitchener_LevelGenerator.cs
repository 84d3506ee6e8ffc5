/*
 * Runs the rounds of the game. Start finds the pizza and pancake set sequences, builds a shuffled
 * list of food types, numbers the clickable products and asks the first round. It then gives each
 * ingredient the ID of the clickable product with the same name. DoAsk shows a random set of the
 * current type, records its two ingredients, reactivates every clickable and raises OnAsk. Once
 * both ingredients are found and a removal effect finishes, MatchDone fires; after the arm tween
 * and a delay, the sanity screen opens with the current set. Each verification advances to the
 * next round, or fires OnFinish once toAsk rounds are done.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using SelbeRio.Common;
using SelbeRio.Events;
using SelbeRio.GameUtil;
using SelbeRio.Visual;
using UnityEngine;
using UnityEngine.UI;
using Random = UnityEngine.Random;

public class BubuKitchener_LevelGenerator : MonoBehaviour
{
    [Header("References")]
    [SerializeField] BubuKitchener_ProductsSanityScreenChecker sanityScreen;
    [SerializeField] ParticleSystemCleaner productRemoveFX;

    [SerializeField] ObjectSequence foodTypeSeqeunce;

    [SerializeField] ObjectSequence pizzaSetsSequence;
    [SerializeField] ObjectSequence pancakeSetsSequence;

    /// <summary>
    /// Each entry is the food type for one round: 0 for pizza, 1 for pancake. Start overwrites this
    /// list.
    /// </summary>
    [SerializeField] List<int> askedSequence = new List<int>();

    [SerializeField] BubuKitchener_ClickableProduct[] clickableProducts;

    [Header("Settings")]
    [SerializeField] int toAsk;
    /// <summary>
    /// Counts verified rounds; the game finishes when this reaches toAsk.
    /// </summary>
    [SerializeField, ReadOnly] int asked;
    /// <summary>
    /// Indexes askedSequence and advances together with asked.
    /// </summary>
    private int sequenceStepIndex;

    private Randomizer pizzaSetRandomizer;
    private Randomizer pancakeSetRandomizer;

    BubuKitchener_ProductID[] askedProductsArr;
    
    [SerializeField] private float awaitDelay = 1;

    public Action<int, int> OnAsk;

    public Action OnFinish;

    public Action<bool> OnProductClickEvent;

    public Action MatchDone;

    private void Start()
    {
        // Searches inactive objects too, but drops any sequence whose parent is this generator's
        // parent. SingleOrDefault gives null when no object carries the name.
        var sets = foodTypeSeqeunce.gameObject.GetComponentsInChildren<ObjectSequence>(true).
            Where(x => x.gameObject.transform.parent != transform.parent).ToList();
        pizzaSetsSequence = sets.Where(x => x.name == "pizza").SingleOrDefault();
        pancakeSetsSequence = sets.Where(x => x.name == "pancake").SingleOrDefault();

        pizzaSetRandomizer = new Randomizer(pizzaSetsSequence.children, false);
        pancakeSetRandomizer = new Randomizer(pancakeSetsSequence.children, false);

        sanityScreen.OnProductVerified += OnSanityProducVerified;
        sanityScreen.OnHandClickEvent += OnSanityHandClick;
        
        askedSequence = generateSequenceList();

        // Each clickable's ID is its index in this array.
        for (int i = 0; i < clickableProducts.Length; i++)
        {
            var product = clickableProducts[i];
            product.ID = i;
            product.OnProductClickDelegate += HandleProductClick;
        }

        DoAsk();
        
        // Ingredients whose name matches no clickable keep their default ID of 0.
        var allProducts = foodTypeSeqeunce.gameObject.GetComponentsInChildren<BubuKitchener_ProductID>(true);

        foreach (var itemID in allProducts)
        {
            foreach (var item in clickableProducts)
            {
                if (itemID.name.Equals(item.name))
                {
                    itemID.ID = item.ID;
                }
            }
        }

    }

    /// <summary>
    /// The hand result is forwarded through the same event as product clicks, so the main script
    /// plays sounds and takes lives for both.
    /// </summary>
    private void OnSanityHandClick(bool good)
    {
        OnProductClickEvent?.Invoke(good);
    }

    private void OnSanityProducVerified()
    {
        // Both counters advance before the check. For example, with toAsk 4, the fourth
        // verification finishes the game and DoAsk is not called again.
        asked += 1;
        sequenceStepIndex += 1;

        if (asked >= toAsk)
        {
            Debug.Log("GAME DONE!");
            OnFinish?.Invoke();
            return;
        }

        DoAsk();
    }

    private void HandleProductClick(int ID, BubuKitchener_ClickableProduct product)
    {
        // Product clicks are ignored while the sanity screen object is active.
        if (sanityScreen.IsActive)
        {
            return;
        }

        // A click is good when its ID equals one of the two asked ingredient IDs.
        bool good = Array.IndexOf(getIDs(), ID) != -1;
        
        OnProductClickEvent?.Invoke(good);

        if (good)
        {
            var fx = Instantiate(productRemoveFX, product.transform.position, Quaternion.identity);
            fx.ParticleSystemDone += BubuKitchener_LevelGenerator_ParticleSystemDone;

            Debug.Log("GOOD PRODUCT!");
            foundProductsCount++;
            
            // Collects the ingredient components under the current set, leaving out the set object
            // itself. A good ID comes from this set's own children, so the lookup below finds a
            // match and the revealed ingredient appears on the set.
            var parentComponents =  askedSequence[sequenceStepIndex] == 0
                    ? pizzaSetsSequence.CurrentChild.GetComponentsInChildren<BubuKitchener_ProductID>(true)
                        .Where(x => x.gameObject.transform.parent != pizzaSetsSequence.CurrentChild.transform.parent)
                        .ToArray()
                    : pancakeSetsSequence.CurrentChild.GetComponentsInChildren<BubuKitchener_ProductID>(true)
                        .Where(x => x.gameObject.transform.parent != pancakeSetsSequence.CurrentChild.transform.parent)
                        .ToArray();
            
            var parentsID = new int[parentComponents.Length];
            
            for (int i = 0; i < parentComponents.Length; i++)
            {
                parentsID[i] = parentComponents[i].ID;
            }
            
            int ingredientId = Array.IndexOf(parentsID, product.ID);

            //set correct object active
            parentComponents[ingredientId].gameObject.SetActive(true);
            // Face 2 is shown for a good click and face 0 for a bad one. Both return to face 1
            // after one second.
            BubuKitchener_BubuController.Instance.SetBubuFace(2);
        }
        else
        {
            Debug.Log("BAD!");
            BubuKitchener_BubuController.Instance.SetBubuFace(0);
        }

        product.HandleResult(good);
    }

    private void BubuKitchener_LevelGenerator_ParticleSystemDone(ParticleSystemEvent target)
    {
        // Every good click spawns one effect. When an effect ends after both asked ingredients
        // have been found, the round moves on.
        if (foundProductsCount >= askedProductsArr.Length)
        {
            MatchDone?.Invoke();
            Debug.Log("Product si done!");
            StartCoroutine(waitForArmTweenDone());
        }
    }

    /// <summary>
    /// Waits until the arm has stopped, plus awaitDelay. It then opens the sanity screen with the
    /// current set and moves the arm out.
    /// </summary>
    IEnumerator waitForArmTweenDone()
    {
        while (BubuKitchener_BubuController.Instance.ArmTween.IsPlaying())
        {
            yield return null;
        }
        
        
        yield return new WaitForSeconds(awaitDelay);
        // The screen is activated before AssertData, so its OnEnable re-enables the hand
        // colliders.
        sanityScreen.gameObject.SetActive(true);
        sanityScreen.AssertData(currentSequence);
        BubuKitchener_BubuController.Instance.MoveArmOut();
        yield return new WaitForEndOfFrame();
        while (BubuKitchener_BubuController.Instance.ArmTween.IsPlaying())
        {
            yield return null;
        }
    }

    /// <summary>
    /// The pizza or pancake set sequence chosen by DoAsk. The sanity screen clones it.
    /// </summary>
    ObjectSequence currentSequence;

    private void DoAsk()
    {
        // The food type value doubles as the child index of foodTypeSeqeunce. toAsk must be at
        // least 1, or this index fails on the empty list.
        foodTypeSeqeunce.setCurrentChildIndex(askedSequence[sequenceStepIndex]);
        var foodtypeChildIndex = askedSequence[sequenceStepIndex];

        currentSequence = foodtypeChildIndex == 0 ? pizzaSetsSequence : pancakeSetsSequence;
        currentSequence.setCurrentChildIndex(foodtypeChildIndex == 0
            ? pizzaSetRandomizer.getRandom(false)
            : pancakeSetRandomizer.getRandom(false));

        // The loop fills one slot per child of the chosen set, and the log and getIDs read both
        // slots. Every set therefore needs exactly two children that carry ProductID.
        askedProductsArr = new BubuKitchener_ProductID[2];

        for (int i = 0; i < currentSequence.CurrentChild.transform.childCount; i++)
        {
            askedProductsArr[i] = currentSequence.CurrentChild.transform.GetChild(i)
                .GetComponent<BubuKitchener_ProductID>();
        }

        foundProductsCount = 0;

        foreach (var child in clickableProducts)
        {
            child.Activate();
        }

        BubuKitchener_BubuController.Instance.Init();
        
        Debug.LogFormat("Asking for " + foodTypeSeqeunce.CurrentChild.name + " ("
                        + askedProductsArr[0].gameObject.name + " and "
                        + askedProductsArr[1].gameObject.name + " )");
        
        BubuKitchener_BubuController.Instance.MoveArmIn();
        // Passes the food type index and the randomizer's last block. The main script uses that
        // block as the set index into the voice clip lists.
        OnAsk?.Invoke((int)foodTypeSeqeunce.CurrentChildIndex,
            foodtypeChildIndex == 0
                ? pizzaSetRandomizer.randomRule.getLastBlock()
                : pancakeSetRandomizer.randomRule.getLastBlock());
    }

    /// <summary>
    /// With toAsk 5, toAsk / 2 is 2. The list therefore holds two 1s (pancake) and three 0s (pizza)
    /// before shuffling, so odd counts lean toward pizza.
    /// </summary>
    private List<int> generateSequenceList()
    {
        var list = new List<int>();

        for (int i = 0; i < toAsk; i++)
        {
            list.Add(i < toAsk / 2 ? 1 : 0);
        }
        ArrayUtils.randomizeList(ref list);
        return list;
    }

    private int[] getIDs()
    {
        return new int[]
        {
            askedProductsArr[0].ID,
            askedProductsArr[1].ID,
        };
    }

    /// <summary>
    /// Reset to zero by DoAsk at the start of every round.
    /// </summary>
    private int foundProductsCount = 0;
}
