using System.Linq;
using DG.Tweening;
using SelbeRio.Visual;
using UnityEngine;
using Xunit;
using static Program.Tests.Caiet3Part2;

namespace Program.Tests
{
    public class Caiet3GamesPart2Tests
    {
        // ---- HopscotchGame: select the squares whose pictures belong, check, Bubu hops to the next level ----

        static HopscotchGame Hopscotch(int levels, int hearts)
        {
            var game = Game<HopscotchGame>("c3cap2caiet3game9");
            game.lifeHud = Lives(hearts);
            game.starsFX = Host.Effect(0.2f);
            game.camTransform = Camera.main.transform;
            game.elementsClips = Voices("good0", "good1", "bad0", "bad1");
            game.goodFXClip = game.badFXClip = game.clickFX = game.jumpFX = Host.Clip("fx");
            game.levels = new HopscotchLevel[levels];
            for (int l = 0; l < levels; l++)
            {
                var go = new GameObject("Level" + l);
                go.SetActive(false);
                go.transform.position = new Vector3(20 * l, 0, 0);
                var squares = Enumerable.Range(0, 4).Select(i => Host.Sprite("square" + i, new Vector3(20 * l - 3 + 2 * i, 0, 0), go.transform)).ToArray();
                foreach (GameObject s in squares)
                {
                    Images("good", s.transform, "good0", "good1");
                    Images("bad", s.transform, "bad0", "bad1");
                    s.AddComponent<ObjectSequence>();
                }
                HopscotchRandom random = go.AddComponent<HopscotchRandom>();
                random.goodSequence = squares[0].transform.GetChild(0).GetComponent<ObjectSequence>();
                random.badSequence = squares[0].transform.GetChild(1).GetComponent<ObjectSequence>();
                HopscotchLevel level = go.AddComponent<HopscotchLevel>();
                level.random = random;
                level.bubu = Host.Sequence("bubu" + l, 3, new Vector3(20 * l - 6, 0, 0));
                level.starsFX = game.starsFX;
                level.checkButton = Host.Sprite("check" + l, new Vector3(20 * l, -3, 0));
                level.goodStuffs = 2;
                level.mouseEnterColor = Color.yellow;
                level.selectedColor = Color.green;
                level.cameraX = 20 * (l + 1);
                level.jumpForce = 1;
                level.jumptDuration = 0.25f;
                game.levels[l] = level;
            }
            Player.Step();
            return game;
        }

        [Fact]
        public void HopscotchIsWonBySelectingTheGoodSquaresOfEveryLevel()
        {
            HopscotchGame game = Hopscotch(2, 3);
            foreach (HopscotchLevel level in game.levels)
            {
                Until(() => level.gameObject.activeSelf && Mathf.Approximately(Camera.main.transform.position.x, level.transform.position.x));
                ObjectSequence[] squares = level.GetComponentsInChildren<ObjectSequence>().Where(s => s.transform.parent == level.transform).ToArray();
                // a square selected and unselected again is not counted
                Host.ClickOn(squares[0].gameObject);
                Host.ClickOn(squares[0].gameObject);
                foreach (ObjectSequence good in squares.Where(s => s.CurrentChildIndex == 0)) Host.ClickOn(good.gameObject);
                Host.ClickOn(level.checkButton);
            }
            Assert.Equal("c3c3o9g.mp4", Host.Outcome());
            Assert.Equal(3, game.lifeHud._currentLifes);
            Assert.Empty(Player.Exceptions);
        }

        [Fact]
        public void HopscotchIsLostWhenABadSquareIsCheckedWithTheLastLife()
        {
            HopscotchGame game = Hopscotch(1, 1);
            HopscotchLevel level = game.levels[0];
            ObjectSequence bad = level.GetComponentsInChildren<ObjectSequence>().First(s => s.transform.parent == level.transform && s.CurrentChildIndex == 1);
            Host.ClickOn(bad.gameObject);
            Host.ClickOn(level.checkButton);
            Assert.Equal("c3c3o9b.mp4", Host.Outcome());
        }

        // ---- ImagesWithLetterFGame: a pitched picture; say whether its word holds an f ----

        static ImagesWithLetterFGame LetterF(int hearts)
        {
            var game = Game<ImagesWithLetterFGame>("c3cap2caiet3game10");
            game.lifeHud = Lives(hearts);
            game.starsFX = Host.Effect(0.2f);
            game.goodFXClip = game.badFXClip = Host.Clip("fx");
            string[] names = { "fox", "fig", "cat", "dog" };
            game.imageSequencePrefab = Prefab("image", names);
            game.clips = Voices(names);
            game.clickableButtons = new[] { Host.Sprite("hasF", new Vector3(-3, -3, 0)), Host.Sprite("noF", new Vector3(3, -3, 0)) };
            foreach (GameObject b in game.clickableButtons) Image("hover", b.transform).SetActive(false);
            game.relistenButton = Host.Sprite("relisten", new Vector3(0, 3, 0));
            game.spawnPosition = new GameObject("spawn").transform;
            game.toAsk = 3;
            var pitcher = new GameObject("pitcher");
            pitcher.SetActive(false);
            DOTweenAnimation throwing = pitcher.AddComponent<DOTweenAnimation>();
            throwing.animationType = DOTweenAnimationType.Move;
            throwing.endValueV3 = new Vector3(0, 1, 0);
            throwing.duration = 0.5f;
            throwing.id = "PITCHER";
            throwing.autoKill = false;
            pitcher.SetActive(true);
            return game;
        }

        static ObjectSequence Pitched(ObjectSequence last)
        {
            ObjectSequence image = null;
            Until(() => (image = Object.FindObjectsOfType<ObjectSequence>().FirstOrDefault(s => s.name == "image(Clone)" && s != last)) != null);
            return image;
        }

        [Fact]
        public void ImagesWithLetterFIsWonByAnsweringEveryPicture()
        {
            ImagesWithLetterFGame game = LetterF(3);
            ObjectSequence image = null;
            for (int i = 0; i < game.toAsk; i++)
            {
                image = Pitched(image);
                bool hasF = image.CurrentChild.name.Contains("f");
                if (i == 0)
                {
                    // a wrong answer costs one life per picture
                    Host.ClickOn(game.clickableButtons[hasF ? 1 : 0]);
                    Host.ClickOn(game.clickableButtons[hasF ? 1 : 0]);
                }
                Host.ClickOn(game.clickableButtons[hasF ? 0 : 1]);
            }
            Assert.Equal("c3c3o10g.mp4", Host.Outcome());
            Assert.Equal(2, game.lifeHud._currentLifes);
            Assert.Empty(Player.Exceptions);
        }

        [Fact]
        public void ImagesWithLetterFIsLostByAWrongAnswerWithTheLastLife()
        {
            ImagesWithLetterFGame game = LetterF(1);
            ObjectSequence image = Pitched(null);
            Host.ClickOn(game.clickableButtons[image.CurrentChild.name.Contains("f") ? 1 : 0]);
            Assert.Equal("c3c3o10b.mp4", Host.Outcome());
        }
    }
}
