// The chapter games of part 1, played to their end through the mouse as a child would.
using System.Linq;
using SelbeRio.Visual;
using UnityEngine;
using Xunit;
using static Program.Tests.ChapterPart1Scene;

namespace Program.Tests
{
    public class ChapterGamesPart1Tests
    {
        // ---- A_LetterChoose: click every picture whose word starts with A ----

        static A_LetterElement[] LetterScene(int lives)
        {
            Start("cap2game5", 1);
            Add<A_LetterHeadManager>("head", h => h.headAnimation = h.gameObject.AddComponent<Animator>());
            var names = new System.Collections.Generic.List<string>();
            var elements = new A_LetterElement[3];
            for (int i = 0; i < 3; i++)
            {
                var go = new GameObject("element" + i);
                go.transform.position = new Vector3(i * 3 - 3, 0, 0);
                go.AddComponent<BoxCollider2D>();
                // 3 pictures with A, 2 without: the bad pictures are drawn from the bad sub-sequence.
                foreach (var (side, count) in new[] { ("a", 3), ("b", 2) })
                {
                    var sub = new GameObject(side);
                    sub.transform.SetParent(go.transform, false);
                    for (int j = 0; j < count; j++)
                    {
                        var picture = new GameObject(side + j);
                        picture.transform.SetParent(sub.transform, false);
                        picture.AddComponent<_2dxFX_DesintegrationFX>();
                        if (i == 0) names.Add(picture.name);
                    }
                    sub.AddComponent<ObjectSequence>();
                }
                elements[i] = go.AddComponent<A_LetterElement>();
            }
            var sequence = new GameObject("letterSequence").AddComponent<A_LetterSequence>();
            Set(sequence, "letterElements", elements);
            var game = new GameObject("game").AddComponent<A_LetterChoose>();
            game.bigStarFX = Host.Effect();
            game.lifeHud = Lives(lives);
            Set(game, "letterSequence", sequence);
            game.clips = names.Select(n => Host.Clip(n)).ToArray();
            game.elementGoodClickClip = Host.Clip("good");
            game.elementBadClickClip = Host.Clip("bad");
            return elements;
        }

        static bool Shown(A_LetterElement e)
        {
            return !e.InTransition && e.CurrentChild.GetComponent<ObjectSequence>().CurrentChild.GetComponent<_2dxFX_DesintegrationFX>().Desintegration < 0.5f;
        }

        [Fact]
        public void LetterChooseIsWonByClickingEveryPictureWithA()
        {
            // Several draws of the sets: a set that asks for more pictures than the draw has left must still end.
            for (int seed = 0; seed < 20; seed++)
            {
                Random.InitState(seed);
                A_LetterElement[] elements = LetterScene(1);
                PlayUntilOver(() => elements.Any(e => e.InTransition) ? null
                    : elements.Where(e => e.isGoodElement && Shown(e)).Select(e => e.gameObject).FirstOrDefault());
                Assert.True(Over, seed + ": " + string.Join("\n", Player.Exceptions));
                Assert.Equal("c2o5g.mp4", Host.Outcome());
                Assert.Empty(Player.Exceptions);
            }
        }

        [Fact]
        public void LetterChooseIsLostByClickingAPictureWithoutA()
        {
            A_LetterElement[] elements = LetterScene(1);
            Player.RunFor(1f);
            Host.ClickOn(elements.First(e => !e.isGoodElement).gameObject);
            Assert.Equal("c2o5b.mp4", Host.Outcome());
        }
    }
}
