// Stand-in for the 2DxFX component _2dxFX_Shiny_Reflect: a plain component the code only adds and looks for (no rendering).
using UnityEngine;

/// <summary>The shiny reflection effect; only its presence matters.</summary>
public class _2dxFX_Shiny_Reflect : MonoBehaviour
{
}
