/*
 * Whether a chapter-screen element is a lesson movie or a game.
 */
namespace SelbeRio.Interface.CapitolInterface
{
    public enum CapElementType
    {
        LESSON,
        GAME
    }
}
