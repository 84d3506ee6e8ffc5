namespace SelbeRio.Interface.CapitolInterface
{
    public enum CapElementType
    {
        LESSON,
        GAME
    }
}
