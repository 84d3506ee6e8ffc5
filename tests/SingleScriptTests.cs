// Scripts that each run on their own, outside a whole game: the scrolling background, FlappyChar,
// the debug scene button and the letter spawner that feeds Bubu.
using System.Collections.Generic;
using SelbeRio.Characters;
using SelbeRio.Common;
using SelbeRio.Interface;
using SelbeRio.Interface.DebugUtils;
using SelbeRio.Interface.InterfacePlayList;
using SelbeRio.Visual;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

namespace Program.Tests
{
    public class SingleScriptTests
    {
        [Fact]
        public void TheBackgroundScrollsLeftAndWrapsAfterOneTile()
        {
            Host.Start();
            var background = new GameObject("background");
            background.transform.position = new Vector3(1, 2, 0);
            BackgroundRepeater repeater = background.AddComponent<BackgroundRepeater>();
            repeater.scrollSpeed = 2f;
            repeater.tileSizeZ = 10f;
            // At 2 units a second, 2 seconds move the background 4 units left, from x = 1 to x =
            // -3.
            Player.RunFor(2f);
            Assert.Equal(1f - 4f, background.transform.position.x, 2);
            // Five more seconds make 14 units in all; one tile of 10 is wrapped away, so x is
            // again 1 - 4 = -3, and y stays at 2.
            Player.RunFor(5f);
            Assert.Equal(1f - 4f, background.transform.position.x, 2);
            Assert.Equal(2f, background.transform.position.y);
        }

        [Fact]
        public void FlappyCharJumpsOnAClickButNotOnAClickOnTheCloseButton()
        {
            Host.ChapterGame(1, 1);
            ActionList.currentChapter.currentIndex = 1;
            Camera.main.gameObject.AddComponent<OBNORIXCam>();
            Host.Sprite("close", new Vector3(4, 3, 0)).AddComponent<GameCloseButton>();
            FlappyChar flappy = new GameObject("char").AddComponent<FlappyChar>();
            Rigidbody2D body = flappy.GetComponent<Rigidbody2D>();
            // With gravity off, the only change in vertical velocity can come from a jump.
            body.gravityScale = 0f;
            flappy.Init();
            Player.Step();

            // A click at (-4, -3), away from the close button at (4, 3), must give an upward
            // velocity.
            Player.Click(new Vector3(-4, -3, 0));
            float jumped = body.velocity.y;
            Assert.True(jumped > 0f);
            Host.ClickOn(GameObject.Find("close"));
            // A click on the close button must leave the velocity exactly as the first jump left
            // it.
            Assert.Equal(jumped, body.velocity.y);
        }

        [Fact]
        public void TheDebugSceneButtonShowsAndLoadsTheSceneItsObjectNames()
        {
            Host.Start();
            var go = new GameObject("cap3game2");
            // The object stays inactive until the label, the Button and DebugSceneButton are all
            // on it, so the script is enabled only once they exist.
            go.SetActive(false);
            var label = new GameObject("label");
            label.transform.SetParent(go.transform);
            label.AddComponent<Text>();
            go.AddComponent<Button>();
            go.AddComponent<DebugSceneButton>();
            go.SetActive(true);
            // The label must show the object's own name, and after the click and one step the
            // scene of that name must be active.
            Assert.Equal("cap3game2", label.GetComponent<Text>().text);
            go.GetComponent<Button>().Click();
            Player.Step();
            Assert.Equal("cap3game2", SceneManager.GetActiveScene().name);
        }

        [Fact]
        public void TheLetterSpawnerFeedsGoodElementsToBubuUntilNoneAreLeft()
        {
            Host.Start("Llettergame");
            var bubu = Host.Sprite("bubu", new Vector3(3, 0, 0));
            bubu.AddComponent<Animator>();
            bubu.AddComponent<BubuController>().animator = bubu.GetComponent<Animator>();
            GameObject basket = Host.Sprite("basket", new Vector3(-3, 0, 0));

            GameObject prefab = Player.NewPrefab("element");
            // Two sequences, "0" with 5 elements and "1" with 9; in the end the spawns of kind 1
            // must number 9.
            ObjectSequence bad = Host.Sequence("0", 5, Vector3.zero, prefab.transform);
            ObjectSequence good = Host.Sequence("1", 9, Vector3.zero, prefab.transform);
            L_FruitElementSequence element = prefab.AddComponent<L_FruitElementSequence>();
            element.BadElementSequence = bad;
            element.GoodElementSequence = good;

            var go = new GameObject("spawner");
            // The spawner stays inactive while its private fields clickableElements and
            // letterElementPrefab are set by reflection and its events are hooked, so the first
            // spawn already sees all of them.
            go.SetActive(false);
            L_LetterSequenceSpawner spawner = go.AddComponent<L_LetterSequenceSpawner>();
            var spawnerType = typeof(L_LetterSequenceSpawner);
            spawnerType.GetField("clickableElements", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).SetValue(spawner, new[] { basket, bubu });
            spawnerType.GetField("letterElementPrefab", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).SetValue(spawner, element);
            var spawned = new List<string>();
            var answers = new List<bool>();
            bool done = false;
            spawner.OnSpawn += name => spawned.Add(name);
            spawner.OnTargetClick += right => answers.Add(right);
            spawner.OnNoMoreElements += () => done = true;
            go.SetActive(true);
            Player.Step();

            Assert.Single(spawned);
            // SequenceOrderList gives the kind of each spawn. This first click goes to the wrong
            // target on purpose, kind 1 to the basket and kind 0 to Bubu, and must give a false
            // answer and the bubu10bad animator state.
            int kind = spawner.SequenceOrderList[0];
            Host.ClickOn(kind == 1 ? basket : bubu);
            Assert.Equal(new[] { false }, answers);
            Assert.True(bubu.GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).IsName("bubu10bad"));

            // Each round clicks the right target for the latest spawn and waits up to 3 for the
            // next spawn or the end; 14 rounds cover the 5 plus 9 elements.
            for (int round = 0; !done && round < 14; round++)
            {
                kind = spawner.SequenceOrderList[spawned.Count - 1];
                Host.ClickOn(kind == 1 ? bubu : basket);
                Player.RunUntil(() => done || spawned.Count > round + 1, 3f);
            }
            Assert.True(done);
            // Among all the spawns made, exactly nine were of kind 1, the nine good elements.
            Assert.Equal(9, spawner.SequenceOrderList.GetRange(0, spawned.Count).FindAll(k => k == 1).Count);
        }
    }
}
