// Stand-in for the 2DxFX component _2dxFX_GrayScale: a plain component with the fields the code sets (no rendering).
using UnityEngine;

/// <summary>The grey-scale effect: _EffectAmount 1 is fully grey.</summary>
public class _2dxFX_GrayScale : MonoBehaviour
{
    public float _Alpha = 1f;
    public float _EffectAmount = 1f;
}
