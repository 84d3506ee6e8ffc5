/*
 * The final check, shown after both ingredients of a round are found. AssertData clones the given
 * set onto the plate, and the player clicks one of two hands to judge whether its ingredients are
 * healthy. Hand 0 is correct when every active ingredient is healthy, and hand 1 when any is not.
 * The result goes out through OnHandClickEvent. A correct answer plays a splash; after it, every
 * child tween runs backward, OnProductVerified fires, the clone is destroyed and the screen
 * deactivates itself. IsActive reflects the object's own active flag.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using SelbeRio.Common;
using SelbeRio.Events;
using SelbeRio.Visual;
using UnityEngine;

public class BubuKitchener_ProductsSanityScreenChecker : MonoBehaviour
{
    public static BubuKitchener_ProductsSanityScreenChecker Instance { get; private set; }
    
    public bool IsActive => gameObject.activeSelf;

    [SerializeField] private ParticleSystemCleaner splashFX;
    
    [SerializeField] private GameObject[] hands;
    [SerializeField] private Transform plate;

    [SerializeField] private ObjectSequence info;

    private ObjectSequence currentSetSequence;

    /// <summary>
    /// A click disables the clicked hand's collider, so the colliders are re-enabled every time the
    /// screen is shown.
    /// </summary>
    private void OnEnable()
    {
        foreach (var hand in hands)
        {
            hand.GetComponent<Collider2D>().enabled = true;
        }
    }

    public void Awake()
    {

        if (Instance != null && Instance != this)
        {
            Destroy(gameObject);
        }
        else
        {
            Instance = this;
        }

    }

    void Start()
    {
        foreach (var hand in hands)
        {
            hand.AddComponent<MouseEventSystem>().MouseEvent += OnHandClick;
        }
    }

    public Action OnProductVerified;
    public Action<bool> OnHandClickEvent;
    
    private void OnHandClick(GameObject target, MouseEventType type)
    {
        if (type != MouseEventType.MouseDown)
        {
            return;
        }

        // Without the includeInactive argument, only active ingredients are checked, meaning those
        // revealed during the round.
        var productIDComponents = currentSetSequence.CurrentChild.GetComponentsInChildren<BubuKitchener_ProductID>();
        
        // good starts true, so a set with no active ingredients counts as healthy.
        bool good = true;

        foreach (var child in productIDComponents)
        {
            Debug.Log(child.name + " is " + (child.ItsHealthy ? "healthy" : "not healthy"));
            if (!child.ItsHealthy)
            {
                good = false;
                break;
            }
        }
        
        var index = Array.IndexOf(hands, target);
        
        // The clicked hand cannot be clicked again, but the other hand stays clickable, so the
        // player can still choose it after a wrong answer.
        target.GetComponent<PolygonCollider2D>().enabled = false;
        
        // For example, one unhealthy ingredient makes good false, so only hand 1, at index 1,
        // counts as correct.
        OnHandClickEvent?.Invoke((good && index == 0) || (!good && index == 1));
        
        // Only a correct answer starts the splash that leads to closing the screen; a wrong answer
        // leaves the screen open.
        if ((good && index == 0) || (!good && index == 1))
        {
            var fx = Instantiate(splashFX, plate.position, Quaternion.identity);
            fx.ParticleSystemDone += BubuKitchener_ProductsSanityScreenChecker_ParticleSystemDone;
            
            Debug.Log("GOOD!");
            
        }
        else
        {
            Debug.Log("BAD!");
        }
    }

    private void BubuKitchener_ProductsSanityScreenChecker_ParticleSystemDone(ParticleSystemEvent target)
    {
        StartCoroutine(doBack());
    }

    IEnumerator doBack()
    {
        yield return new WaitForEndOfFrame();
        
        // All tweens are reversed together, so the loops below wait roughly as long as the longest
        // one.
        var screenTweens = gameObject.GetComponentsInChildren<DOTweenAnimation>();
        
        foreach (var sc_tween in screenTweens)
        {
            sc_tween.tween.PlayBackwards();
        }

        foreach (var sc_tween in screenTweens)
        {
            while (sc_tween.tween.IsPlaying())
            {
                yield return new WaitForEndOfFrame();
            }
        }
        
        Debug.Log("Transition finished!");
    
        OnProductVerified?.Invoke();
        
        // Clearing currentSetSequence makes the next AssertData create a fresh clone.
        Destroy(currentSetSequence.gameObject);
        
        currentSetSequence = null;
        info = null;
        
        gameObject.SetActive(false);

    }
    
    /// <summary>
    /// Keeps the given sequence as the template, but builds a clone only when none exists yet.
    /// </summary>
    public void AssertData(ObjectSequence info)
    {
        this.info = info;
        if (currentSetSequence == null)
        {
            currentSetSequence = createOrderedProduct();
        }
    }

    private ObjectSequence createOrderedProduct()
    {
        var set = Instantiate(info, plate.position, Quaternion.identity);

        var spriteRenderers = set.GetComponentsInChildren<SpriteRenderer>();

        foreach (var spriteRenderer in spriteRenderers)
        {
            // Moves every cloned sprite onto that named sorting layer.
            spriteRenderer.sortingLayerName = "layer9";
        }
        
        // Parenting to the plate and zeroing the local position puts the clone exactly at the
        // plate's origin.
        set.transform.SetParent(plate);
        set.transform.localPosition = Vector3.zero;
        return set;
    }
}
