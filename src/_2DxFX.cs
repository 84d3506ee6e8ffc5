/*
 * Holds one static flag, ActiveShadow, shared program-wide rather than per instance.
 */
using UnityEngine;
using UnityEngine.UI;

public class _2DxFX : MonoBehaviour {

    public static bool ActiveShadow = true;

} 
