using DG.Tweening;
using SelbeRio.Events;
using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// An ingredient
/// </summary>
public class Ingredient : _2dxFX_NewTeleportation2  {

    public enum Type
    {
        CAN_BE_FRIED,
        CANNOT_BE_FRIED
    }


    public Type ingredientType;

    public event UnityAction<Ingredient.Type, Ingredient> DispatchIngredientClick;

    // Use this for initialization
    public void Start()
    {
        if (Application.isPlaying)
        {

            _Fade = 1f;

            DOTween.To(
                () => _Fade,
                   (x) => _Fade = x, 0f, 1f)
                .SetDelay(0.15f);

            gameObject.transform.parent.gameObject.GetOrAddComponent<MouseEventSystem>().MouseEvent += OnIngredientClick;
        }
    }

    /// <summary>
    /// Toggles the ingredient's alpha between full and half
    /// </summary>
    public void DoFade()
    {
        _Alpha = _Alpha < 1 ? 1f : 0.5f;
    }

    /// <summary>
    /// Make the ingredient gray
    /// </summary>
    public void AddGray()
    {
        gameObject.AddComponent<_2dxFX_AL_GrayScale>();
    }

    /// <summary>
    /// Triggered when the ingredient was clicked
    /// </summary>
    /// <param name="target">target of the event</param>
    /// <param name="type">the type of the event</param>
    private void OnIngredientClick(GameObject target, MouseEventType type)
    {
        if (type == MouseEventType.MOUSE_DOWN && _Fade == 0f)
        {
            if (DispatchIngredientClick != null)
            {
                DispatchIngredientClick(ingredientType, this);
            }
        }
    }
}
