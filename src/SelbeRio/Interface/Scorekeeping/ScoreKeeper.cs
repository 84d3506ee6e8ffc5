/*
 * Keeps per-game scores for one profile in a JSON save file named "<profile>_points.sav" in the
 * configured save folder. createInstance must run before getInstance, which otherwise throws.
 * Every write is flushed straight away. Keys are game names; getScoresStartingWith reads keys in
 * the cap/game form and parses them with the scene-name handler to find each game's slot.
 */
using UnityEngine;
using SelbeRio.Data;

namespace SelbeRio.Interface.Scorekeeping
{
    public class ScoreKeeper
    {

        public string profileName;
        private bool highScoreOnly;
        private SelbeRio.Interface.Scorekeeping.ISceneNameHandler sceneNameHandler;
        private JSONSaveFile saveFile;
        private static ScoreKeeper instance;

        private ScoreKeeper(string profileName, bool saveHighScoreOnly, SelbeRio.Interface.Scorekeeping.ISceneNameHandler handler)
        {
            // The profile key is written and flushed at creation, so the save file has content
            // before any score is set.
            saveFile = new JSONSaveFile(ProductConfig.getInstance().SAVEFILE_FOLDER_NAME, profileName+"_points.sav", true, false); 
            saveFile["profile"] = profileName;
            saveFile.flush();
            this.highScoreOnly = saveHighScoreOnly;
            this.sceneNameHandler = handler;
            this.profileName = profileName;
        }

        public static ScoreKeeper getInstance()
        {
            if ( instance == null )
            {
                throw new System.Exception("ScoreKeeper not initalized!");
            }

            return instance;
        }

        public static void CleanUp()
        {
            instance = null;
        }

        /// <summary>
        /// Replaces any previous instance; the old one's scores are already on disk because each
        /// write flushes.
        /// </summary>
        public static void createInstance(string profileName, bool saveHighScoreOnly, SelbeRio.Interface.Scorekeeping.ISceneNameHandler handler)
        {
            instance = new ScoreKeeper(profileName, saveHighScoreOnly, handler);
        }

        public void ClearSavedData()
        {
            // Deletes the file under My Documents/<folder>/<profile>_points.sav, then starts a new
            // save file that holds only the profile key.
            string path = System.Environment.GetFolderPath(System.Environment.SpecialFolder.MyDocuments) + "/" + ProductConfig.getInstance().SAVEFILE_FOLDER_NAME + "/" + profileName + "_points.sav";
            if ( System.IO.File.Exists(path))
            {
                System.IO.File.Delete(path);
            }
            saveFile = new JSONSaveFile(ProductConfig.getInstance().SAVEFILE_FOLDER_NAME, profileName + "_points.sav", true, false); 
            saveFile["profile"] = profileName;
            saveFile.flush();
        }

        public void setScore( string game, float score)
        {
            // In high-score mode an equal or higher stored score is kept: with 80 stored, 75 is
            // ignored and 90 is written; a game with no entry is always written.
            if ( saveFile.curSaveFile.m_Dict.ContainsKey(game) && highScoreOnly && saveFile[game].AsFloat >= score )
                return;
            saveFile[game].AsFloat=score;
            saveFile.flush();
        }

        public void setScore( string game, int score)
        {
            setScore(game,(float)score);

        }

        public float getScore( string game)
        {
            // A game with no entry reads as 0, the same as a stored score of 0.
            if ( !saveFile.curSaveFile.m_Dict.ContainsKey(game) )
                return 0;
            return saveFile[game].AsFloat;
        }

        public float[] getScoresForCap(int cap, int expected)
        {
            // Chapter 2 gives the prefix "cap2game", which "cap12game…" keys do not match.
            return getScoresStartingWith("cap" + cap + "game", expected);
        }

        public float[] getScoresStartingWith(string startWith, int expectedCount)
        {
			System.Collections.Generic.List<float> scores = new System.Collections.Generic.List<float>();

			// Pre-filling zeros makes games without a saved score read as 0 at their position.
			for ( int i = 0; i<expectedCount; i++)
			{
				scores.Add(0);
			}

            foreach ( string key in saveFile.curSaveFile.m_Dict.Keys)
            {
                if ( key.StartsWith(startWith))
                {
                    // Game numbers are 1-based: game 3 fills index 2, and a game 7 with
                    // expectedCount 5 grows the list to 7; a game 0 gives index -1 and throws.
                    int index = sceneNameHandler.parse(key)[1]-1;
					while ( index > scores.Count-1 )
					{
						scores.Add(0);
					}
					scores[index]=saveFile[key].AsFloat;
                }
            }

			// The mismatch is only logged; the longer array is still returned.
			if ( scores.Count != expectedCount )
			{
				UnityEngine.Debug.LogWarning("Saved scores count and expectedCount do not match!");
			}

            return scores.ToArray();
        }
    }
}
