// Stand-in for the 2DxFX component _2dxFX_NewTeleportation2: a plain component with the fields the code sets (no rendering).
using UnityEngine;

/// <summary>The teleportation effect: _Fade goes from 0 (shown) to 1 (gone). Not sealed and without
/// Awake, Start or Update, since project classes derive from it and declare their own Start.</summary>
public class _2dxFX_NewTeleportation2 : MonoBehaviour
{
    public float _Fade = 0f;
    public float _Alpha = 1f;
}
