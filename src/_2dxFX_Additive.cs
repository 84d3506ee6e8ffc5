/*
 * Applies the additive shader to this object's SpriteRenderer or Image and keeps the shader's
 * _Alpha property in step with the _Alpha field. OnEnable creates a Sprites/Default material to
 * restore later. It then either builds a private material from the shader or points ForceMaterial
 * at that shader and applies it. XUpdate, run each frame or through CallUpdate, finds the
 * components again if needed and swaps materials when ForceMaterial is set or cleared, with
 * ShaderChange recording which kind is applied. It then writes the inverted alpha. OnDisable, and
 * OnDestroy in edit mode, put the default material back, and the SpriteRenderer always wins when
 * both components exist.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;



[AddComponentMenu("2DxFX/Standard/Additive")]
[ExecuteInEditMode]
[System.Serializable]
public class _2dxFX_Additive : MonoBehaviour
{
    /// <summary>
    /// When false, XUpdate stops writing _Alpha; OnEnable sets it back to true whenever no
    /// ForceMaterial is given.
    /// </summary>
    [HideInInspector]
    public bool ActiveChange = true;
    /// <summary>
    /// Externally supplied material; its shader is overwritten with the additive one and it is
    /// applied in place of a private copy.
    /// </summary>
    [HideInInspector]
    public Material ForceMaterial = null;
    /// <summary>
    /// Material this component creates and owns; it is destroyed before each replacement in
    /// XUpdate.
    /// </summary>
    private Material tempMaterial;
    /// <summary>
    /// Sprites/Default material restored on disable or edit-mode destroy.
    /// </summary>
    private Material defaultMaterial;

    string shader = "2DxFX/Standard/Additive";
    /// <summary>
    /// Opacity from 0 to 1; the shader receives 1 minus this, so 1 sends 0 and 0.3 sends 0.7.
    /// </summary>
    [HideInInspector]
    [Range(0.0f, 1.0f)]
    public float _Alpha = 1.0f;

    private Image CanvasImage;
    private SpriteRenderer CanvasSpriteRenderer;

    /// <summary>
    /// 0 means a private material or none is applied, 1 means ForceMaterial is; XUpdate flips it
    /// when ForceMaterial is set or cleared.
    /// </summary>
    [HideInInspector]
    public int ShaderChange;

    //-----------------------------------------------------------------
    [HideInInspector]
    public bool ActiveUpdate = true;
    //-----------------------------------------------------------------

    // CHANGE CANVAS
    void Awake()
    {
        // Awake runs before OnEnable, so these caches are ready when OnEnable assigns the first
        // material.
        if (this.gameObject.GetComponent<Image>() != null)
        {
            this.CanvasImage = this.gameObject.GetComponent<Image>();
        }
        if (this.gameObject.GetComponent<SpriteRenderer>() != null)
        {
            this.CanvasSpriteRenderer = this.gameObject.GetComponent<SpriteRenderer>();
        }


    }

    // Use this for initialization
    void Start()
    {
        // Forces 0 so the first XUpdate applies an assigned ForceMaterial whatever value was
        // serialized.
        ShaderChange = 0;
        this.XUpdate();
    }


    /// <summary>
    /// Lets other code refresh the material and alpha once while ActiveUpdate is false.
    /// </summary>
    public void CallUpdate()
    {
        this.XUpdate();
    }

    // Update is called once per frame
    void Update()
    {
        if (ActiveUpdate)
        {
            this.XUpdate();
        }
    }


    // Update System of my shader
    void XUpdate()
    {

        // Looks the components up again in case they were added after Awake.
        if (this.CanvasImage == null)
        {
            if (this.gameObject.GetComponent<Image>() != null)
            {
                this.CanvasImage = this.gameObject.GetComponent<Image>();
            }
        }
        if (this.CanvasSpriteRenderer == null)
        {
            if (this.gameObject.GetComponent<SpriteRenderer>() != null)
            {
                this.CanvasSpriteRenderer = this.gameObject.GetComponent<SpriteRenderer>();
            }
        }

        // Error Checker 
        if (ShaderChange == 0 && ForceMaterial != null)
        {
            // The flag makes this block run once per assignment, not every frame, until
            // ForceMaterial is cleared.
            ShaderChange = 1;

            if (tempMaterial != null) DestroyImmediate(tempMaterial);
            if (this.CanvasSpriteRenderer != null)
            {
                this.CanvasSpriteRenderer.sharedMaterial = ForceMaterial;
            }
            else if (this.CanvasImage != null)
            {
                this.CanvasImage.material = ForceMaterial;
            }

            ForceMaterial.hideFlags = HideFlags.None;
            ForceMaterial.shader = Shader.Find(shader);
        }


        // ForceMaterial was cleared after being applied, so a fresh private material replaces it
        // and the flag returns to 0.
        if (ForceMaterial == null && ShaderChange == 1)
        {
            // Delete Temp Material
            if (tempMaterial != null) DestroyImmediate(tempMaterial);

            // Apply New Material
            tempMaterial = new Material(Shader.Find(shader));
            tempMaterial.hideFlags = HideFlags.None;
            if (this.CanvasSpriteRenderer != null)
            {
                this.CanvasSpriteRenderer.sharedMaterial = tempMaterial;
            }
            else if (this.CanvasImage != null)
            {
                this.CanvasImage.material = tempMaterial;
            }

            ShaderChange = 0;


        }
        // End Checker -------------------------

        //---------------------------------------------------------------------

        if (ActiveChange)
        {
            // Writes to whatever material the renderer holds now, so an applied ForceMaterial
            // changes for every object using it.
            if (this.CanvasSpriteRenderer != null)
            {
                this.CanvasSpriteRenderer.sharedMaterial.SetFloat("_Alpha", 1 - _Alpha);
            }
            else if (this.CanvasImage != null)
            {
                this.CanvasImage.material.SetFloat("_Alpha", 1 - _Alpha);
            }
        }


    }




    // Reset
    void OnDestroy()
    {

        // Only in edit mode is the owned material destroyed and the default restored; in play mode
        // nothing is undone here.
        if (!Application.isPlaying && Application.isEditor)
        {
            if (tempMaterial != null) DestroyImmediate(tempMaterial);

            // activeSelf is false when this object itself was deactivated, and then the restore is
            // skipped.
            if (this.gameObject.activeSelf)
            {
                if (defaultMaterial != null)
                {
                    if (this.CanvasSpriteRenderer != null)
                    {
                        this.CanvasSpriteRenderer.sharedMaterial = defaultMaterial;
                        this.CanvasSpriteRenderer.sharedMaterial.hideFlags = HideFlags.None;
                    }
                    else if (this.CanvasImage != null)
                    {
                        this.CanvasImage.material = defaultMaterial;
                        this.CanvasImage.material.hideFlags = HideFlags.None;
                    }
                }
            }
        }
    }

    // Reset 
    void OnDisable()
    {

        // Restores only when activeSelf is true, which holds when just this component is disabled
        // or a parent is deactivated.
        if (this.gameObject.activeSelf)
        {
            if (defaultMaterial != null)
            {

                if (this.CanvasSpriteRenderer != null)
                {
                    this.CanvasSpriteRenderer.sharedMaterial = defaultMaterial;
                    this.CanvasSpriteRenderer.sharedMaterial.hideFlags = HideFlags.None;
                }
                else if (this.CanvasImage != null)
                {
                    this.CanvasImage.material = defaultMaterial;
                    this.CanvasImage.material.hideFlags = HideFlags.None;
                }
            }

        }

    }

    //update
    void OnEnable()
    {
        // Created once and kept across disable and enable cycles.
        if (defaultMaterial == null) defaultMaterial = new Material(Shader.Find("Sprites/Default"));

        // Without ForceMaterial, each enable builds a new private material in place of the last one
        // and turns ActiveChange back on.
        if (ForceMaterial == null)
        {
            ActiveChange = true;
            if (tempMaterial != null) DestroyImmediate(tempMaterial);
            tempMaterial = new Material(Shader.Find(shader));
            tempMaterial.hideFlags = HideFlags.None;

            if (this.CanvasSpriteRenderer != null)
            {
                this.CanvasSpriteRenderer.sharedMaterial = tempMaterial;
            }
            else if (this.CanvasImage != null)
            {
                this.CanvasImage.material = tempMaterial;
            }

        }
        else
        {
            // ForceMaterial is switched to the additive shader and applied directly, with no copy
            // made.
            ForceMaterial.shader = Shader.Find(shader);
            ForceMaterial.hideFlags = HideFlags.None;

            if (this.CanvasSpriteRenderer != null)
            {
                this.CanvasSpriteRenderer.sharedMaterial = ForceMaterial;
            }
            else if (this.CanvasImage != null)
            {
                this.CanvasImage.material = ForceMaterial;
            }

        }


    }

}
