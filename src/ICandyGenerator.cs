/// <summary>
/// Base component type whose getElement supplies the next candy prefab.
/// </summary>
public abstract class ICandyGenerator : UnityEngine.MonoBehaviour {
    public abstract CandyCrushElement getElement();
}
