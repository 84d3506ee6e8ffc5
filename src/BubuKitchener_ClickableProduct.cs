/*
 * A clickable product. The first mouse-down after Activate restarts the product's tween and
 * reports its ID and itself through OnProductClickDelegate; later clicks are ignored until
 * Activate runs again. The level generator assigns the ID from the product's array index.
 * HandleResult hides the product on a good result. On a bad result it waits for the tween to stop,
 * then greys the product out at half alpha.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using SelbeRio.Events;
using UnityEngine;
using UnityEngine.UI;

public class BubuKitchener_ClickableProduct : MonoBehaviour
{
    [SerializeField, ReadOnly] private int id;

    public int ID
    {
        get => id;
        set => id = value;
    }

    public int[] ProductsID_array { get; set; }

    public Action<int, BubuKitchener_ClickableProduct> OnProductClickDelegate;

    /// <summary>
    /// This flag blocks repeat clicks, and only Activate clears it.
    /// </summary>
    private bool clicked = false;
    
    private void Start()
    {
        gameObject.GetOrAddComponent<MouseEventSystem>().MouseEvent += OnProductClick;
        // The tween is fetched in Start, and both OnProductClick and IsTweenPlaying depend on it.
        productTween = GetComponent<DOTweenAnimation>();
    }

    private void OnProductClick(GameObject target, MouseEventType type)
    {
        if (type != MouseEventType.MouseDown)
        {
            return;
        }
        if (clicked)
        {
            return;
        }
        productTween.DORestart();
        StartCoroutine(waitForTweenDoneRoutine());
        clicked = true;
    }

    private DOTweenAnimation productTween;

    IEnumerator waitForTweenDoneRoutine()
    {
        productTween.DORestart();
        // The delegate is invoked within the click's frame, before the coroutine first yields.
        OnProductClickDelegate?.Invoke(ID, this);
        yield return productTween.tween.WaitForCompletion();
    }

    public bool IsTweenPlaying => productTween.tween.IsPlaying();

    /// <summary>
    /// Activate removes the grayscale effect and restores full alpha, which undoes the greying from
    /// a bad result. It also re-enables clicking.
    /// </summary>
    public void Activate()
    {
        gameObject.SetActive(true);
        var grayScale = gameObject.GetOrAddComponent<_2dxFX_GrayScale>();
        grayScale._EffectAmount = 0;
        grayScale._Alpha = 1;
        clicked = false;
    }

    public void HandleResult(bool good)
    {
        if (good)
        {
            gameObject.SetActive(false);
        }
        else
        {
            StartCoroutine(handleResultRoutine());
        }
    }

    IEnumerator handleResultRoutine()
    {
        // This loop polls every frame, so the grey appears only after the click tween has
        // finished.
        while (IsTweenPlaying)
        {
            yield return null;
        }

        var grayScale = gameObject.GetOrAddComponent<_2dxFX_GrayScale>();
        grayScale._EffectAmount = 1;
        grayScale._Alpha = 0.5f;
    }
}
