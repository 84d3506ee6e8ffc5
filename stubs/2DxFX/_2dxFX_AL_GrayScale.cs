// Stand-in for the 2DxFX component _2dxFX_AL_GrayScale: a plain component the code only adds and looks for (no rendering).
using UnityEngine;

/// <summary>The grey-scale effect (AL variant); only its presence matters.</summary>
public class _2dxFX_AL_GrayScale : MonoBehaviour
{
}
