/*
 * Reads a game's scene name (as ScoreKeeper stores it) into its chapter and game numbers.
 */
namespace SelbeRio.Interface.Scorekeeping
{
    public interface ISceneNameHandler
    {
        int[] parse(string name);
    }
}
