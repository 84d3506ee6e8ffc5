/*
 * A word card that slides into place and later dissolves itself. Move counts the vowels in the
 * current word before the tween starts, so the answer is ready by the time the wands appear.
 * ExecuteDestroy dissolves every child effect at once. Only the coroutine for the last effect
 * raises OnElementDestroyed and destroys the object, which lets the spawner bring in the next
 * card.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using SelbeRio.Visual;
using UnityEngine;

public class VowelsElement : ObjectSequence 
{
	[SerializeField] private Ease moveType = Ease.Linear;
	[SerializeField] private GameObject particle;
	[SerializeField] private float elementMoveDuration;
    public int VowelsCount { get; private set; }

    public Action OnElementReachedPosition;
    public Action OnElementDestroyed;

    public void Move(Vector3 position)
    {
        // The count is taken from the child that is visible at this moment, so
        // setCurrentChildIndex must be called before Move.
        VowelsCount = CountVowels();
        // OnElementReachedPosition is raised from the tween's completion callback, which comes
        // elementMoveDuration seconds after Move.
        transform.DOMove(position, elementMoveDuration, false).SetEase(moveType).OnComplete(delegate
        {
            if (OnElementReachedPosition == null) return;
            OnElementReachedPosition();
        });
    }

    public void ExecuteDestroy()
    {
        _2dxFX_DesintegrationFX[] fx = GetComponentsInChildren<_2dxFX_DesintegrationFX>();
        int idx = 0;
        int count = fx.Length;
        
        foreach (_2dxFX_DesintegrationFX t in fx)
        {
            // isLast is true only for the final array entry. That entry alone finishes the card,
            // so the destroy event fires once.
            bool isLast= ++idx == count;
            StartCoroutine(DoFXIntegration(1, t, isLast));
        }
        // The particle object is switched off at the start of the dissolve, not at its end.
        particle.SetActive(false);
    }

    IEnumerator DoFXIntegration(int side, _2dxFX_DesintegrationFX desintegrationFx, bool isLastItem)
    {
        float maxNumber = side == 1 ? 1f : 0f;
        while (true)
        {
            // The value rises by deltaTime per frame and stops within 0.025 of 1, which takes
            // about a second from 0.
            desintegrationFx.Desintegration += 0.01f*Time.deltaTime*side*100;

            if ((desintegrationFx.Desintegration - maxNumber) * side > -0.025f)
            {
                break;
            }

            yield return null;
        }
        if (!isLastItem) yield break;
        
        Debug.Log("All transition's done!\nLoading...");
        // The wait before the event and Destroy lets the effect's final value show for a frame.
        yield return new WaitForEndOfFrame();
        
        if (OnElementDestroyed != null) OnElementDestroyed();
        Destroy(gameObject);
    }
    
	private int CountVowels()
	{
        var vowels = new HashSet<char>
        {
            'a',
            'e',
            'i',
            'o',
            'u'
        };

        // Vowels are counted in the child GameObject's name. Only lowercase a, e, i, o and u are
        // counted, so "casa" gives 2 and an uppercase 'A' is not counted.
        string currentWord = CurrentChild.name;
		int count = currentWord.Count(c => vowels.Contains(c));

        Debug.LogFormat("Your total number of vowels is: {0}", count);
		return count;
	}
}
