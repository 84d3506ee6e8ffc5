/*
 * Tests of ScoreKeeper, a singleton created for a player name that stores scores under keys such
 * as cap1game3. Start deletes the ScoreTests folder under My Documents, so no scores from an
 * earlier run can leak in. The first test sets scores, drops the instance with CleanUp and creates
 * it again to read them back, then clears the data. The second test checks the keeper created with
 * true as its second argument.
 */
using System;
using System.IO;
using SelbeRio.Interface;
using SelbeRio.Interface.Scorekeeping;
using UnityEngine;
using Xunit;

namespace Program.Tests
{
    public class ScoreTests
    {
        static void Start()
        {
            Host.Start();
            ProductConfig config = new GameObject("Config").AddComponent<ProductConfig>();
            config.SAVEFILE_FOLDER_NAME = "ScoreTests";
            // DoNotVerify returns the path even when the folder does not exist yet.
            string folder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments, Environment.SpecialFolderOption.DoNotVerify), "ScoreTests");
            if (Directory.Exists(folder)) Directory.Delete(folder, true);
        }

        [Fact]
        public void ScoresAreKeptPerChapterAndReadBackAfterARestart()
        {
            Start();
            ScoreKeeper.createInstance("ana", false, new DefaultSceneNameHandler());
            ScoreKeeper.getInstance().setScore("cap1game1", 3);
            ScoreKeeper.getInstance().setScore("cap1game3", 5);
            ScoreKeeper.getInstance().setScore("cap2game1", 7);
            ScoreKeeper.getInstance().setScore("cap10game2", 9);

            ScoreKeeper.CleanUp();
            ScoreKeeper.createInstance("ana", false, new DefaultSceneNameHandler());
            // getScoresForCap(1, 3) lists games 1..3 of chapter 1; game 2 was never set and reads
            // 0, which gives 3, 0, 5.
            Assert.Equal(new float[] { 3, 0, 5 }, ScoreKeeper.getInstance().getScoresForCap(1, 3));
            Assert.Equal(new float[] { 7, 0, 0 }, ScoreKeeper.getInstance().getScoresForCap(2, 3));
            // Keys for cap10 must not mix with those for cap1: chapter 10 returns only its own
            // game 2 score of 9.
            Assert.Equal(new float[] { 0, 9 }, ScoreKeeper.getInstance().getScoresForCap(10, 2));
            Assert.Equal(0, ScoreKeeper.getInstance().getScore("cap3game1"));

            ScoreKeeper.getInstance().ClearSavedData();
            Assert.Equal(0, ScoreKeeper.getInstance().getScore("cap1game1"));
        }

        [Fact]
        public void AHighScoreKeeperKeepsOnlyABetterScore()
        {
            Start();
            ScoreKeeper.createInstance("ion", true, new DefaultSceneNameHandler());
            ScoreKeeper.getInstance().setScore("cap2game4", 6f);
            // A lower score of 2 set after 6 must leave 6 stored, while a later 8 replaces it.
            ScoreKeeper.getInstance().setScore("cap2game4", 2f);
            Assert.Equal(6f, ScoreKeeper.getInstance().getScore("cap2game4"));
            ScoreKeeper.getInstance().setScore("cap2game4", 8f);
            Assert.Equal(8f, ScoreKeeper.getInstance().getScore("cap2game4"));
        }
    }
}
