// Stand-in for the 2DxFX component _2dxFX_DesintegrationFX: a plain component with the fields the code sets (no rendering).
using UnityEngine;

/// <summary>The disintegration effect: Desintegration goes from 0 (whole) to 1 (gone).</summary>
public class _2dxFX_DesintegrationFX : MonoBehaviour
{
    public float _Alpha = 1f;
    public float Desintegration = 0f;
}
