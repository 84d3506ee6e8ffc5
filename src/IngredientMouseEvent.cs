using SelbeRio.Events;

/// <summary>
/// The event dispatched by an Ingredient on Click
/// </summary>
[System.Serializable]
public class IngredientMouseEvent : GenericMouseEvent<Ingredient>
{
}
