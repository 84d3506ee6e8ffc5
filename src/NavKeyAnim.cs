/*
 * Slides the navigation menu items down to y -100 when the revista's detailed view opens and back
 * to 0 when it closes; Start applies the closed position at once.
 */
using UnityEngine;
using DG.Tweening;
using SelbeRio.Interface.VirtualRevista;

public class NavKeyAnim : MonoBehaviour {
	
public RectTransform[] navMenuItems;
public VirtualRevista v_Revista;

void Start () {
	
	v_Revista.DetailedViewEnabled += V_Revista_DetailedViewEnabled;
	V_Revista_DetailedViewEnabled(false);
}

void V_Revista_DetailedViewEnabled (bool enabled)
{
	foreach(RectTransform nmi in navMenuItems){
		// Killing running tweens first keeps quick toggles from stacking animations.
		nmi.DOKill();
		nmi.DOAnchorPosY(enabled ? -100f : 0f,0.25f).SetEase(Ease.OutBack);
	}
}
}
