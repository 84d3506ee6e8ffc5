/*
 * A candy piece that can pulse while selected and can explode. Explode hides its sprites and
 * spawns the effect prefab. After explosionLength seconds it removes the effect, clears
 * isExploding and raises ExplosionDone; the game destroys the candy in response.
 */
using DG.Tweening;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

public class CandyCrushElement : MonoBehaviour
{
	public event UnityAction<CandyCrushElement> ExplosionDone;
	public bool matchable;
	public bool movable;
	public int type;
	public int index;
	[ReadOnly]
	public bool isExploding=false;
	public SpriteRenderer[] sRenderers;
	public GameObject explodeEffectPrefab;

	private Tween tween;
	private Vector3 originalScale;

	void Awake()
	{
		originalScale = transform.localScale;
	}

	public override String ToString()
	{
		return "Type=" + type;
	}

	/// <summary>
	/// isExploding stays true for the whole delay, which keeps the owning cell not ready; a second
	/// call during that time returns at once.
	/// </summary>
	public virtual void Explode()
	{
		if (isExploding)
		{
			return;
		}
		foreach (var spriteRend in sRenderers)
		{
			spriteRend.enabled = false;
		}
		GameObject explosion = Instantiate(explodeEffectPrefab, transform.position, Quaternion.identity);
		StartCoroutine(delayDoneEvent(explosion));
		isExploding = true;
	}

	IEnumerator delayDoneEvent(GameObject explosion)
	{
		yield return new WaitForSeconds(CandyCrushConfig.getInstance().explosionLength);
		Destroy(explosion);
		isExploding = false;
		if(ExplosionDone!=null)
		{
			ExplosionDone(this);
		}
	}

	/// <summary>
	/// Scales toward selectedScale and back endlessly; UnSelect kills this tween and restores the
	/// scale captured in Awake.
	/// </summary>
	public virtual void Select()
	{
		tween = transform.DOScale(CandyCrushConfig.getInstance().selectedScale,
			CandyCrushConfig.getInstance().selectedAnimLength)
			.SetEase(Ease.Linear)
			.SetLoops(-1, LoopType.Yoyo);
	}

	public virtual void UnSelect()
	{
		tween.Kill();
		transform.localScale = originalScale;
	}
}
