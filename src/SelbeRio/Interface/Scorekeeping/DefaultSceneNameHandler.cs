/*
 * Builds and parses scene names of the form "cap{chapter}game{game}".
 */
using System;
using SelbeRio.Interface.Scorekeeping;

namespace  SelbeRio.Interface.Scorekeeping
{
    public class DefaultSceneNameHandler : ISceneNameHandler
    {
        public DefaultSceneNameHandler()
        {
        }

        public string contruct(int cap, int game)
        {
            return "cap" + cap + "game" + game;
        }

        /// <summary>
        /// For example, "cap3game12" splits on "game" into "cap3" and "12" and gives {3, 12}; a
        /// name lacking either marker throws on the index.
        /// </summary>
        public int[] parse(string name)
        {
            int[] ret = new int[2];
            string[] split = name.Split(new[]{"game"},StringSplitOptions.None);
            ret[1] = int.Parse(split[1]);
            ret[0] = int.Parse(split[0].Split(new[]{"cap"}, StringSplitOptions.None)[1]);
            return ret;
        }
    }
}
