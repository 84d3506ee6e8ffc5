/*
 * Refines an action: GAME_DIFICULTY opens a difficulty choice, PART is a lesson movie, NON_VISUAL
 * has no element on the chapter screen, NONE_BLOCKING_OUTRO lets a SCENE action's outro move on.
 */
namespace SelbeRio.Interface.InterfacePlayList
{
    public enum ActionSubType
    {
        NONE,
        GAME_DIFICULTY,
        PART,
        NON_VISUAL,
        NONE_BLOCKING_OUTRO
    }
}
