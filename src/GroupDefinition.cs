/// <summary>
/// Serializable int array; the snowman game reads entries 0 and 1 as Randomizer bounds.
/// </summary>
[System.Serializable]
public class GroupDefinition
{
    public int[] group;
}
