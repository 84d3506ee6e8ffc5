using System;
using System.Linq;
using SelbeRio.Common;
using SelbeRio.Visual;
using UnityEngine;
using Xunit;
using static Program.Tests.ChapterPart2Scene;

namespace Program.Tests
{
    public class ChapterGamesPart2Tests
    {
        // ---- FishingMain: dip the hook on the fish that carry the target letter ----

        static FishingMain FishingGame(int hearts, int toFish)
        {
            Camera.main.gameObject.AddComponent<OBNORIXCam>();
            Fish fish = Prefab<Fish>("Fish", f => { f.rightFishHookPositions = f.leftFishHookPositions = new[] { Vector3.zero }; });
            Transform kind = Point("0", Vector3.zero, fish.transform);
            Host.Sprite("body", Vector3.zero, kind).tag = "Fish";
            Host.Sequence("letters", 3, Vector3.zero, kind);
            Make<FishSpawner>("FishSpawner", s =>
            {
                s.fishPrefab = fish;
                s.letterSequence = Host.Sequence("letterSequence", 3, new Vector3(0, -4, 0));
                s.point_A = Point("A", new Vector3(-4, 0, 0));
                s.point_B = Point("B", new Vector3(4, 0, 0));
                s.duration = 4; s.repeatRate = 0.5f; s.maxFishOnPath = 1;
            });
            FishingHook hook = Make<FishingHook>("Hook", h =>
            {
                h.transform.position = new Vector3(0, 3, 0);
                h.waveObject = Player.NewPrefab("Wave");
                h.hookHead = Host.Sprite("hookHead", new Vector3(0, 3, 0), h.transform);
                h.hookHead.GetComponent<BoxCollider2D>().isTrigger = true;
                h.hookHead.AddComponent<Rigidbody2D>().isKinematic = true;
                h.up_Y = 0; h.bottom_Y = 3; h.hookMuveDuration = 0.25f;
            });
            return Make<FishingMain>("FishingMain", g =>
            {
                g.clickFXClip = Host.Clip("click"); g.goodFXClip = Host.Clip("good");
                g.endFXClip = Host.Clip("end"); g.badFXClip = Host.Clip("bad");
                g.lifeHud = Lives(hearts); g.hook = hook; g.poofFX = Host.Effect(); g.ofFishing = toFish;
            });
        }

        /// <summary>Waits for a fish near the middle whose letter is (or is not) the target one and
        /// clicks on it, so the hook dips there.</summary>
        static void FishOne(bool good)
        {
            Fish fish = null;
            Assert.True(Player.RunUntil(() => (fish = UnityEngine.Object.FindObjectsOfType<Fish>().FirstOrDefault(f =>
                Mathf.Abs(f.transform.position.x) < 2 && f.transform.parent == null && (f.LetterSequence.CurrentChildIndex == 0) == good)) != null, 60));
            Host.ClickOn(fish.gameObject);
            Assert.True(Player.RunUntil(() => fish == null, 3));
        }

        [Fact]
        public void FishingIsWonByHookingTargetLettersAndLostByOthers()
        {
            Begin(3, 1);
            FishingMain game = FishingGame(3, 2);
            FishOne(true);
            FishOne(true);
            Assert.Equal(2, game.fished);
            Assert.Equal("c3o1g.mp4", Host.Outcome());
            Assert.Empty(Player.Exceptions);

            Begin(3, 1);
            FishingGame(1, 2);
            FishOne(false);
            Assert.Equal("c3o1b.mp4", Host.Outcome());
        }
    }
}
