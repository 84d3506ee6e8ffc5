/*
 * Kind of a chapter play-list action: NONE is a placeholder the list stops on, PLAYLIST and JUMPER
 * open a game scene, MOVIE plays a movie, SCENE marks an action whose outro movie does not move the
 * list on.
 */
namespace SelbeRio.Interface.InterfacePlayList
{
    public enum ActionType
    {
        NONE,
        PLAYLIST,
        JUMPER,
        MOVIE,
        SCENE
    }
}
