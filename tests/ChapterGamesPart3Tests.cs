using System;
using System.Linq;
using SelbeRio.Visual;
using UnityEngine;
using Xunit;
using static Program.Tests.ChapterPart3Scene;

namespace Program.Tests
{
    public class ChapterGamesPart3Tests
    {
        // ---- R_WordMainController: click the part of the flag whose word is shown ----

        static R_WordMainController WordGame(int hearts)
        {
            GameObject prefab = Player.NewPrefab("Flag");
            Flag flag = prefab.AddComponent<Flag>();
            flag.flag = new GameObject("full");
            flag.flag.transform.SetParent(prefab.transform);
            flag.flag.SetActive(false);
            flag.wordsSequence = new ObjectSequence[3];
            flag.clickableObjects = new GameObject[3];
            for (int i = 0; i < 3; i++)
            {
                flag.wordsSequence[i] = Host.Sequence("words" + i, 2, Vector3.zero, prefab.transform);
                flag.wordsSequence[i].gameObject.SetActive(false);
                flag.clickableObjects[i] = Host.Sprite("part" + i, new Vector3(-3 + 3 * i, 0, 0), prefab.transform);
            }
            flag.SPAWN_Y = 10; flag.SCREEN_Y = 0; flag.moveDuration = 0.5f;
            return Make<R_WordMainController>("R_Word", g =>
            {
                g.lifeHud = Lives(hearts);
                g.goodFXClip = Host.Clip("good"); g.badFXClip = Host.Clip("bad");
                ParticleSystemCleaner stars = Host.Effect();
                g.starsParticleFX = new[] { stars, stars, stars };
                g.flagSpawner = new GameObject("FlagSpawner").AddComponent<FlagSpawner>();
                g.flagSpawner.flagPrefab = flag;
                g.toAsk = 3;
            });
        }

        /// <summary>The flag on screen once it can be clicked, and the index of its shown word.</summary>
        static (Flag flag, int word) ReadyFlag()
        {
            Flag flag = null;
            Assert.True(Player.RunUntil(() => (flag = UnityEngine.Object.FindObjectOfType<Flag>()) != null && flag.canClick, 10));
            return (flag, Array.FindIndex(flag.wordsSequence, s => s.gameObject.activeSelf));
        }

        [Fact]
        public void WordFlagsAreWonByClickingTheShownWordAndLostByWrongParts()
        {
            Begin(5, 2);
            WordGame(3);
            for (int round = 0; round < 3; round++)
            {
                var (flag, word) = ReadyFlag();
                if (round == 0) Host.ClickOn(flag.clickableObjects[(word + 1) % 3]);
                Host.ClickOn(flag.clickableObjects[word]);
                Assert.True(flag.flag.activeSelf);
            }
            Assert.Equal("c5o2g.mp4", Host.Outcome());
            Assert.Empty(Player.Exceptions);

            Begin(5, 2);
            WordGame(2);
            var (first, shown) = ReadyFlag();
            Host.ClickOn(first.clickableObjects[(shown + 1) % 3]);
            Host.ClickOn(first.clickableObjects[(shown + 2) % 3]);
            Assert.Equal("c5o2b.mp4", Host.Outcome());
        }
    }
}
