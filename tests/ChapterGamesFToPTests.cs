/*
 * Tests that play the chapter mini-games from Fishing to PlateSequence through a simulated player.
 * Each game has a builder that assembles its scene from prefabs, points, sprites, clips, effects
 * and a lives display, then returns the game component. A helper waits with Player.RunUntil until
 * the game can be played, then clicks the chosen object through Host.ClickOn. Most Facts call
 * Host.ChapterGame before building, play a winning run with three hearts and expect the "g" video
 * from Host.Outcome, then rebuild with one heart and expect the "b" video after a single wrong
 * click. The chapter and game numbers passed to ChapterGame reappear in the expected name:
 * ChapterGame(3, 1) pairs with "c3o1g.mp4". Winning runs also require Player.Exceptions to be
 * empty.
 */
using System;
using System.Linq;
using SelbeRio.Common;
using SelbeRio.Visual;
using UnityEngine;
using Xunit;
using static Program.Tests.ChapterGamesFToPScene;

namespace Program.Tests
{
    public class ChapterGamesFToPTests
    {
        // ---- FishingMain: dip the hook on the fish that carry the target letter ----

        static FishingMain FishingGame(int hearts, int toFish)
        {
            Camera.main.gameObject.AddComponent<OBNORIXCam>();
            // Both hook position arrays hold only the origin, so the hook has a single place to go
            // on either side of a fish.
            Fish fish = Prefab<Fish>("Fish", f => { f.rightFishHookPositions = f.leftFishHookPositions = new[] { Vector3.zero }; });
            // The child named "0" holds the fish's body sprite, tagged "Fish", and a three-letter
            // sequence. All of them sit at the fish's origin.
            Transform kind = Point("0", Vector3.zero, fish.transform);
            Host.Sprite("body", Vector3.zero, kind).tag = "Fish";
            Host.Sequence("letters", 3, Vector3.zero, kind);
            // Fish travel from A at x -4 to B at x 4 over 4 units of time, with at most one on the
            // path. That path crosses the |x| < 2 window FishOne waits for.
            Host.Make<FishSpawner>("FishSpawner", s =>
            {
                s.fishPrefab = fish;
                // The spawner's own three-letter sequence, placed at y -4 below the path.
                s.letterSequence = Host.Sequence("letterSequence", 3, new Vector3(0, -4, 0));
                s.point_A = Point("A", new Vector3(-4, 0, 0));
                s.point_B = Point("B", new Vector3(4, 0, 0));
                s.duration = 4; s.repeatRate = 0.5f; s.maxFishOnPath = 1;
            });
            // The hook head is a trigger collider with a kinematic Rigidbody2D. Unity raises 2D
            // trigger events only when one of the two colliders has a Rigidbody2D.
            FishingHook hook = Host.Make<FishingHook>("Hook", h =>
            {
                h.transform.position = new Vector3(0, 3, 0);
                h.waveObject = Player.NewPrefab("Wave");
                h.hookHead = Host.Sprite("hookHead", new Vector3(0, 3, 0), h.transform);
                h.hookHead.GetComponent<BoxCollider2D>().isTrigger = true;
                h.hookHead.AddComponent<Rigidbody2D>().isKinematic = true;
                h.up_Y = 0; h.bottom_Y = 3; h.hookMuveDuration = 0.25f;
            });
            return Host.Make<FishingMain>("FishingMain", g =>
            {
                g.clickFXClip = Host.Clip("click"); g.goodFXClip = Host.Clip("good");
                g.endFXClip = Host.Clip("end"); g.badFXClip = Host.Clip("bad");
                // ofFishing is set from toFish. The winning run uses 2 and expects fished to equal
                // 2 after two good catches.
                g.lifeHud = Host.Lives(hearts); g.hook = hook; g.poofFX = Host.Effect(); g.ofFishing = toFish;
            });
        }

        /// <summary>Waits for a fish near the middle whose letter is (or is not) the target one and
        /// clicks on it, so the hook dips there.</summary>
        static void FishOne(bool good)
        {
            Fish fish = null;
            // The lambda assigns fish as it searches, so the match is kept once the wait succeeds.
            // A fish counts only if it is within 2 of the centre and still has no parent. Letter
            // index 0 stands for the target letter, so good picks index 0 and !good picks any
            // other.
            Assert.True(Player.RunUntil(() => (fish = UnityEngine.Object.FindObjectsOfType<Fish>().FirstOrDefault(f =>
                Mathf.Abs(f.transform.position.x) < 2 && f.transform.parent == null && (f.LetterSequence.CurrentChildIndex == 0) == good)) != null, 60));
            Host.ClickOn(fish.gameObject);
            // Unity's overloaded == treats a destroyed object as null, so this waits up to 3 for
            // the clicked fish to be removed.
            Assert.True(Player.RunUntil(() => fish == null, 3));
        }

        [Fact]
        public void FishingIsWonByHookingTargetLettersAndLostByOthers()
        {
            Host.ChapterGame(3, 1);
            // Three hearts, and two fish needed to win.
            FishingMain game = FishingGame(3, 2);
            FishOne(true);
            FishOne(true);
            Assert.Equal(2, game.fished);
            Assert.Equal("c3o1g.mp4", Host.Outcome());
            Assert.Empty(Player.Exceptions);

            Host.ChapterGame(3, 1);
            // With one heart, the single wrong fish in the next step decides the game.
            FishingGame(1, 2);
            FishOne(false);
            Assert.Equal("c3o1b.mp4", Host.Outcome());
        }

        // ---- FlowerMembership: water the blinking flower with the can of its character ----

        static FlowerMembership FlowerGame(int hearts)
        {
            // The cans are made under the camera, so their local positions are relative to it: x
            // -2 and 2, y -3, z 10.
            Transform cam = Camera.main.transform;
            string[] names = { "A", "B" };
            CanHolder[] cans = names.Select((n, i) => Host.Make<CanHolder>("can" + n, c =>
            {
                c.transform.localPosition = new Vector3(-2 + 4 * i, -3, 10);
                c.gameObject.AddComponent<SpriteRenderer>().sprite = new Sprite();
                c.gameObject.AddComponent<BoxCollider2D>();
                Point("water", c.transform.position, c.transform);
                // Because isFrom is set, each can starts at y -8 and slides up to y -3 in 0.5.
                // When the slide completes it calls OnTweenComplete.
                var slideIn = c.gameObject.AddComponent<DG.Tweening.DOTweenAnimation>();
                slideIn.animationType = DG.Tweening.DOTweenAnimationType.LocalMove;
                slideIn.isFrom = true; slideIn.endValueV3 = new Vector3(-2 + 4 * i, -8, 10); slideIn.duration = 0.5f;
                slideIn.hasOnComplete = true; slideIn.onComplete.AddListener(c.OnTweenComplete);
                // Only the character name differs between the two cans. Can A has i = 0 and sits
                // at x -2; can B has i = 1 and sits at x 2.
                c.charName = n; c.distance = 1; c.time = 0.05f; c.rotation = 30; c.offset_Y = 1;
            }, cam)).ToArray();
            // Two gardens sit at x 0 and x 20. Each holds one row with flower A at local x -3 and
            // flower B at local x 3.
            GardenFlower[] gardens = new GardenFlower[2];
            for (int g = 0; g < 2; g++)
            {
                gardens[g] = Host.Make<GardenFlower>("garden" + g, garden =>
                {
                    garden.transform.position = new Vector3(20 * g, 0, 0);
                    var row = new MultidimensionalFlowerArray(2);
                    for (int i = 0; i < 2; i++) row.elements[i] = Host.Make<Flower>("flower" + names[i], f =>
                    {
                        f.transform.localPosition = new Vector3(-3 + 6 * i, 2, 0);
                        f.gameObject.AddComponent<SpriteRenderer>();
                        // The blink fades alpha to 0.3 and back in an endless yoyo. It is not
                        // played automatically.
                        var blink = f.gameObject.AddComponent<DG.Tweening.DOTweenAnimation>();
                        blink.animationType = DG.Tweening.DOTweenAnimationType.Fade;
                        blink.endValueFloat = 0.3f; blink.loops = -1; blink.loopType = DG.Tweening.LoopType.Yoyo; blink.autoPlay = false;
                        f.membershipName = names[i];
                    }, garden.transform);
                    garden.gardenFlowersArray = new[] { row };
                    garden.toAsk = 1;
                });
            }
            // Only the first garden is active when the game starts.
            gardens[1].gameObject.SetActive(false);
            return Host.Make<FlowerMembership>("FlowerMembership", game =>
            {
                game.lifeHud = Host.Lives(hearts); game.goodFXClip = Host.Clip("good"); game.badFXClip = Host.Clip("bad");
                game.cans = cans; game.gardens = gardens; game.cam = cam;
            });
        }

        /// <summary>Waits until the cans are back in place and clicks the one whose character is (or is not) the blinking flower's.</summary>
        static void Water(FlowerMembership game, GardenFlower garden, bool right)
        {
            // Waits up to 10 until every can reports isReseted, which happens before each click.
            Assert.True(Player.RunUntil(() => game.cans.All(c => c.isReseted), 10));
            // The can is chosen by comparing its charName with the membership name of the garden's
            // selected flower. With only two cans, right = false picks the other character.
            Host.ClickOn(game.cans.First(c => (c.charName == garden.SelectedFlower.membershipName) == right).gameObject);
        }

        [Fact]
        public void FlowersAreWonByWateringWithTheMatchingCanAndLostByOthers()
        {
            Host.ChapterGame(2, 4);
            FlowerMembership game = FlowerGame(3);
            // round / 2 maps rounds 0 and 1 to garden 0 and rounds 2 and 3 to garden 1.
            for (int round = 0; round < 4; round++) Water(game, game.gardens[round / 2], true);
            Assert.Equal("c2o4g.mp4", Host.Outcome());
            // Four correct waterings must leave all three hearts.
            Assert.Equal(3, game.lifeHud._currentLifes);
            Assert.Empty(Player.Exceptions);

            Host.ChapterGame(2, 4);
            game = FlowerGame(1);
            Water(game, game.gardens[0], false);
            Assert.Equal("c2o4b.mp4", Host.Outcome());
        }

        // ---- GlovesSpawner: click the glove without a pair ----

        static GlovesSpawner GlovesGame(int hearts, params int[] asks)
        {
            // The glove prefab has three child sprites, one for each kind a glove can show.
            Glove glove = Prefab<Glove>("Glove");
            for (int i = 0; i < 3; i++) Host.Sprite(i.ToString(), Vector3.zero, glove.transform);
            return Host.Make<GlovesSpawner>("GlovesSpawner", g =>
            {
                g.lifeHud = Host.Lives(hearts);
                g.goodFXClip = Host.Clip("good"); g.badFXClip = Host.Clip("bad"); g.succesFXClip = Host.Clip("success");
                g.gloveFXParticle = Host.Effect();
                g.glovePrefab = glove;
                // Five landing places from x -6 to x 6 in steps of 3, at y -2.
                g.screenPositions = Enumerable.Range(0, 5).Select(i => Point("place" + i, new Vector3(-6 + 3 * i, -2, 0))).ToArray();
                // askSequence gives the number of gloves in each round. The winning run passes 3
                // and 5, which PickGlove expects in turn.
                g.askSequence = asks; g.spawn_Y = 8; g.distance = 1; g.time = 0.05f;
            });
        }

        /// <summary>Waits until the gloves have landed and clicks one whose kind is (or is not) shown only once.</summary>
        static void PickGlove(int count, bool alone)
        {
            Glove[] gloves = null;
            // Waits until exactly count gloves are clickable, so the whole round has landed.
            Assert.True(Player.RunUntil(() => (gloves = UnityEngine.Object.FindObjectsOfType<Glove>().Where(g => g.canClick).ToArray()).Length == count, 10));
            // A glove is alone when no other glove shares its CurrentChildIndex. For three gloves
            // of kinds 0, 0 and 2, alone picks kind 2 and !alone picks one of the 0s.
            Host.ClickOn(gloves.First(g => (gloves.Count(o => o.CurrentChildIndex == g.CurrentChildIndex) == 1) == alone).gameObject);
        }

        [Fact]
        public void GlovesAreWonByPickingTheOddGloveAndLostByPairedOnes()
        {
            Host.ChapterGame(4, 2);
            GlovesSpawner game = GlovesGame(3, 3, 5);
            PickGlove(3, true);
            PickGlove(5, true);
            Assert.Equal("c4o2g.mp4", Host.Outcome());
            // step is expected to equal the number of rounds played.
            Assert.Equal(2, game.step);
            Assert.Empty(Player.Exceptions);

            Host.ChapterGame(4, 2);
            // One heart and one round of three gloves.
            GlovesGame(1, 3);
            PickGlove(3, false);
            Assert.Equal("c4o2b.mp4", Host.Outcome());
        }

        // ---- I_FairyStart: at each crossing click the arrow with the letter I ----

        /// <summary>A crossing whose two arrows lead to next; null makes the goal.</summary>
        static I_ConnectionPoint Crossing(string name, Vector3 at, I_ConnectionPoint next)
        {
            return Host.Make<I_ConnectionPoint>(name, p =>
            {
                p.transform.position = at;
                // A null next marks the goal: it has no arrows and no reference points, and the
                // setup returns early.
                p.isLastPoint = next == null;
                if (next == null) { p._referencePoints = new I_ConnectionPoint[0]; p._referenceArrows = new I_ArrowSequence[0]; return; }
                // Both arrows lead to the same next crossing, so either click moves on. Only the
                // letter decides right or wrong.
                p._referencePoints = new[] { next, next };
                // The arrow targets are 2 left and 2 right of the crossing, both 2 up.
                p._referencePositions = new[] { Point(name + "left", at + new Vector3(-2, 2, 0)), Point(name + "right", at + new Vector3(2, 2, 0)) };
                p._referenceArrows = Enumerable.Range(0, 2).Select(i =>
                {
                    var arrow = new GameObject(name + "arrow" + i);
                    arrow.transform.position = at;
                    arrow.AddComponent<BoxCollider2D>();
                    // Six child sprites per arrow. Guide treats child index 5 as the letter I.
                    for (int l = 0; l < 6; l++) Host.Sprite(l.ToString(), at, arrow.transform);
                    return arrow.AddComponent<I_ArrowSequence>();
                }).ToArray();
                p._fadeDuration = 0.2f; p._moveDuration = 0.5f; p._apearDelay = 0.1f;
            });
        }

        static I_FairyStart FairyGame(int hearts)
        {
            I_Fairy fairy = Host.Make<I_Fairy>("Fairy", f => { f.transform.position = new Vector3(0, -4, 0); f.moveSpeed = 0.5f; });
            // Every path runs from a first crossing, to middle, to the goal. This chain is built
            // first so both first crossings can point to middle.
            I_ConnectionPoint middle = Crossing("middle", new Vector3(0, 0, 0), Crossing("goal", new Vector3(0, 4, 0), null));
            return Host.Make<I_FairyStart>("I_FairyStart", g =>
            {
                g._firstConnectionPoints = new[] { Crossing("first0", new Vector3(-5, -2, 0), middle), Crossing("first1", new Vector3(5, -2, 0), middle) };
                g._fairy = fairy; g.lifeHud = Host.Lives(hearts); g.goodFXClip = Host.Clip("good"); g.badFXClip = Host.Clip("bad");
            });
        }

        /// <summary>Waits until one of the crossings shows its arrows in place and clicks the one that
        /// shows (or does not show) the letter I; returns that crossing.</summary>
        static I_ConnectionPoint Guide(I_ConnectionPoint[] crossings, bool toI)
        {
            I_ConnectionPoint p = null;
            // A crossing is ready once every arrow has an I_ArrowMouseEventSystem component and
            // lies within 0.01 of its target position. The lambda keeps the first ready crossing
            // in p.
            Assert.True(Player.RunUntil(() => (p = crossings.FirstOrDefault(c => c._referenceArrows.Select((a, i) =>
                a.GetComponent<I_ArrowMouseEventSystem>() != null && Vector3.Distance(a.transform.position, c._referencePositions[i].position) < 0.01f).All(x => x))) != null, 10));
            // toI picks the arrow showing child 5; otherwise it picks one showing any other child.
            Host.ClickOn(p._referenceArrows.First(a => (a._currentChildIndex == 5) == toI).gameObject);
            return p;
        }

        [Fact]
        public void FairyIsWonByFollowingTheLetterIAndLostByOtherArrows()
        {
            Host.ChapterGame(1, 6);
            I_FairyStart game = FairyGame(3);
            // The first crossing clicked is kept so the next guides can reach middle through its
            // first reference point.
            I_ConnectionPoint first = Guide(game._firstConnectionPoints, true);
            // A wrong arrow at middle costs one heart but, with three hearts, does not end the
            // game. middle is waited on again for the right click.
            Guide(new[] { first._referencePoints[0] }, false);
            Guide(new[] { first._referencePoints[0] }, true);
            Assert.Equal("c1o6g.mp4", Host.Outcome());
            // One wrong click in the winning run leaves two of the three hearts.
            Assert.Equal(2, game.lifeHud._currentLifes);
            Assert.Empty(Player.Exceptions);

            Host.ChapterGame(1, 6);
            game = FairyGame(1);
            Guide(game._firstConnectionPoints, false);
            Assert.Equal("c1o6b.mp4", Host.Outcome());
        }

        // ---- JarFruitManager: continue the fruit pattern in the jars from the crates ----

        /// <summary>A sequence of four fruits (and an overlay when asked for) that fade in and out.</summary>
        static T Fruits<T>(string name, Vector3 at, bool overlay) where T : ObjectSequence
        {
            var go = new GameObject(name);
            go.transform.position = at;
            // Children 0 to 3 are the four fruits. When overlay is asked for, a fifth child at
            // index 4 holds the overlay FillJar watches.
            for (int i = 0; i < (overlay ? 5 : 4); i++)
                Host.Sprite(i == 4 ? "overlay" : i.ToString(), at, go.transform).AddComponent<_2dxFX_DesintegrationFX>().Desintegration = 1;
            return go.AddComponent<T>();
        }

        static JarFruitManager JarGame(int hearts, params int[] levels)
        {
            return Host.Make<JarFruitManager>("JarFruitManager", g =>
            {
                g.lifeHud = Host.Lives(hearts);
                g._elementClickClip = Host.Clip("click"); g._elementPickupClip = Host.Clip("pickup");
                g.starsFX = Host.Effect();
                // Eight jars, 2 apart from x -7, each with the overlay child.
                g.jarSequences = Enumerable.Range(0, 8).Select(i => Fruits<JarSequence>("jar" + i, new Vector3(-7 + 2 * i, 2, 0), true)).ToArray();
                // Three crates, 3 apart from x -3. They get colliders below so they can be
                // clicked.
                g.crates = Enumerable.Range(0, 3).Select(i => Fruits<ClickableCrate>("crate" + i, new Vector3(-3 + 3 * i, -3, 0), false)).ToArray();
                foreach (ClickableCrate crate in g.crates) crate.gameObject.AddComponent<BoxCollider2D>();
                // Each entry is the pattern length of one level.
                g.sequenceLevelCount = levels;
            });
        }

        /// <summary>Waits until the asked jar (the last one shown) shows its question mark, then clicks the
        /// crate whose fruit continues (or does not continue) the pattern of the given length.</summary>
        static void FillJar(JarFruitManager game, int pattern, bool right)
        {
            JarSequence[] jars = game.jarSequences;
            int asked = 0;
            Assert.True(Player.RunUntil(() =>
            {
                // The asked jar is the last active one. With four jars shown, asked is 3.
                asked = jars.Count(j => j.gameObject.activeSelf) - 1;
                Transform overlay = jars[asked].transform.GetChild(4);
                // The jar is ready once its overlay is active and has fully formed (Desintegration
                // down to 0), and no jar is still in transition.
                return overlay.gameObject.activeSelf && overlay.GetComponent<_2dxFX_DesintegrationFX>().Desintegration <= 0 && !jars.Any(j => j.inTransition);
            }, 10));
            // A pattern of length n repeats every n jars, so the asked fruit equals the one n jars
            // earlier. For pattern 2 and asked jar 3, that is jar 1's fruit.
            uint fruit = jars[asked - pattern].CurrentChildIndex;
            // Crates are compared by the fruit index they show. right = false picks a crate with a
            // different fruit.
            Host.ClickOn(game.crates.First(c => (c.CurrentChildIndex == fruit) == right).gameObject);
        }

        [Fact]
        public void JarsAreWonByContinuingThePatternAndLostByOtherFruits()
        {
            Host.ChapterGame(5, 1);
            // Levels with patterns of 2, 3 and 3. The loop below fills three jars in each.
            JarFruitManager game = JarGame(3, 2, 3, 3);
            Host.HitchNear(() => game.jarSequences[0].CurrentChild.GetComponent<_2dxFX_DesintegrationFX>().Desintegration, 0);
            foreach (int pattern in game.sequenceLevelCount)
                for (int jar = 0; jar < 3; jar++) FillJar(game, pattern, true);
            Assert.Equal("c5o1g.mp4", Host.Outcome());
            Assert.Empty(Player.Exceptions);

            Host.ChapterGame(5, 1);
            game = JarGame(1, 2);
            FillJar(game, 2, false);
            Assert.Equal("c5o1b.mp4", Host.Outcome());
        }

        [Fact]
        public void JarCratesTakeNoClicksWhileTheLevelResets()
        {
            Host.ChapterGame(5, 1);
            // Two levels, each with a pattern of 2.
            JarFruitManager game = JarGame(3, 2, 2);
            for (int jar = 0; jar < 3; jar++) FillJar(game, 2, true);
            // This is the crate showing jar 7's fruit.
            GameObject crate = game.crates.First(c => c.CurrentChildIndex == game.jarSequences[7].CurrentChildIndex).gameObject;
            // Full hearts and a win at the end show that none of these clicks cost a life or upset
            // the next level.
            for (int i = 0; i < 100; i++) Host.ClickOn(crate); // clicks on through the level's end
            for (int jar = 0; jar < 3; jar++) FillJar(game, 2, true);
            Assert.Equal("c5o1g.mp4", Host.Outcome());
            Assert.Equal(3, game.lifeHud._currentLifes);
        }

        // ---- LeafGameMain: click the falling leaves that carry the letter T ----

        static LeafGameMain LeafGame(int hearts)
        {
            Leaf leaf = Prefab<Leaf>("Leaf");
            // The leaf carries a three-letter sequence and a two-shape sequence. Each of their
            // parts gets a disintegration effect.
            ObjectSequence letters = Host.Sequence("letters", 3, Vector3.zero, leaf.transform);
            ObjectSequence shape = Host.Sequence("leaf", 2, Vector3.zero, leaf.transform);
            foreach (GameObject part in letters.children.Concat(shape.children)) part.AddComponent<_2dxFX_DesintegrationFX>();
            // Leaf and spawner fields are assigned by name through Host.Set rather than directly.
            Host.Set(leaf, "leafLetterSequence", letters); Host.Set(leaf, "leafSequence", shape);
            Host.Set(leaf, "moveDuration", 4f); Host.Set(leaf, "jumpPower", 1f); Host.Set(leaf, "jumpDuration", 0.5f);
            LeafSpawner spawner = Host.Make<LeafSpawner>("LeafSpawner", sp =>
            {
                Host.Set(sp, "leafPrefab", leaf);
                // Leaves head to one of two destinations at x -5 or x 5, both at y -8. A basket
                // point sits at (7, -4).
                Host.Set(sp, "destinationTransforms", new[] { Point("left", new Vector3(-5, -8, 0)), Point("right", new Vector3(5, -8, 0)) });
                Host.Set(sp, "leafBasket", Point("basket", new Vector3(7, -4, 0)));
                Host.Set(sp, "leafeEffect", Host.Effect());
                Host.Set(sp, "spawnDelay", 0.3f); Host.Set(sp, "RANDOM_X_LIMIT", 6f); Host.Set(sp, "LEAF_SPAWN_Y", 7f);
            });
            return Host.Make<LeafGameMain>("LeafGameMain", g =>
            {
                g.lifeHud = Host.Lives(hearts); g.leafSpawner = spawner;
                g._elementClickClip = Host.Clip("click"); g._elementPickupClip = Host.Clip("pickup");
            });
        }

        /// <summary>Waits for a leaf in view, apart from the others, whose letter is (or is not) T, and clicks it.</summary>
        static Leaf PickLeaf(bool t)
        {
            Leaf leaf = null;
            Assert.True(Player.RunUntil(() =>
            {
                Leaf[] leaves = UnityEngine.Object.FindObjectsOfType<Leaf>();
                // The wanted leaf has not been verified yet, has a letter index of 0 (the letter
                // T) or not as asked, lies within 3 of y 0, and is more than 1.5 from every other
                // leaf so the click reaches only it.
                leaf = leaves.FirstOrDefault(l => !l.verified && (l.LetterIndex == 0) == t && Mathf.Abs(l.transform.position.y) < 3
                    && leaves.All(o => o == l || Vector3.Distance(o.transform.position, l.transform.position) > 1.5f));
                return leaf != null;
            }, 30));
            Host.ClickOn(leaf.gameObject);
            // The click itself must mark the leaf verified.
            Assert.True(leaf.verified);
            return leaf;
        }

        [Fact]
        public void LeavesAreWonByTenLettersTAndLostByOthers()
        {
            Host.ChapterGame(6, 3);
            LeafGameMain game = LeafGame(3);
            Leaf first = PickLeaf(true);
            // Host.HitchNear gets the first leaf's disintegration value and 1. The leaf must then
            // be gone within 1.
            Host.HitchNear(() => first.GetComponentInChildren<_2dxFX_DesintegrationFX>().Desintegration, 1);
            Assert.True(Player.RunUntil(() => first == null, 1));
            // Nine more T leaves after the first make the ten the test name counts.
            for (int i = 1; i < 10; i++) PickLeaf(true);
            Assert.Equal("c6o3g.mp4", Host.Outcome());
            Assert.Equal(3, game.lifeHud._currentLifes);
            Assert.Empty(Player.Exceptions);

            Host.ChapterGame(6, 3);
            LeafGame(1);
            PickLeaf(false);
            Assert.Equal("c6o3b.mp4", Host.Outcome());
        }

        [Fact]
        public void LeavesNeverOutnumberTheirMaximum()
        {
            Host.ChapterGame(6, 3);
            LeafGame(3);
            int most = 0;
            // Records the highest number of leaves seen at once. The wait ends early once more
            // than five exist, which would fail the check.
            Player.RunUntil(() => (most = Math.Max(most, UnityEngine.Object.FindObjectsOfType<Leaf>().Length)) > 5, 10);
            // Requiring exactly 5 proves the count reached five and never went past it.
            Assert.Equal(5, most);
        }

        // ---- MouseLevelController: on each level click the object the question names ----

        static MouseLevelController MouseGame(int hearts)
        {
            string[] names = { "cheese", "hat", "boot" };
            // Two levels at x 0 and x 20. Each holds cheese, hat and boot at local x -4, 0 and 4,
            // each with a collider and a mouse Animator.
            MouseLevel[] levels = Enumerable.Range(0, 2).Select(l => Host.Make<MouseLevel>("level" + l, level =>
            {
                level.transform.position = new Vector3(20 * l, 0, 0);
                level.clickableObjects = names.Select((n, i) => Host.Make<ClickableObject>(n, o =>
                {
                    o.transform.localPosition = new Vector3(-4 + 4 * i, -1, 0);
                    o.gameObject.AddComponent<BoxCollider2D>();
                    o.mouseAnimator = Point("mouse", o.transform.position, o.transform).gameObject.AddComponent<Animator>();
                    Host.Set(o, "assignedString", n);
                }, level.transform)).ToArray();
                // Each level's questions are the three object names, with one clip per question.
                Host.Set(level, "questions", names);
                level.levelClips = Host.Clips("question", 3);
                Host.Set(level, "starsFX", Host.Effect());
            })).ToArray();
            // Only the first level is active at the start.
            levels[1].gameObject.SetActive(false);
            return Host.Make<MouseLevelController>("MouseLevelController", g =>
            {
                g.mouseLevels = levels;
                Host.Set(g, "_cam", Camera.main.transform);
                // levelIndex starts at -1.
                Host.Set(g, "levelIndex", -1);
                g.lifeHud = Host.Lives(hearts);
                g.relistenButton = Host.Sprite("relistenButton", new Vector3(7, 4, 0));
                g.badClips = Host.Clips("bad", 2); g.goodClip = Host.Clip("good"); g._mouseClip = Host.Clip("mouse");
            });
        }

        /// <summary>Waits until the level asks, then clicks the object it names (or another one).</summary>
        static void Answer(MouseLevel level, bool right)
        {
            // Waits until every object of the level can be clicked.
            Assert.True(Player.RunUntil(() => level.clickableObjects.All(o => o.canClick), 10));
            // An object is right when its AssignedString equals the level's current question.
            // right = false clicks another one.
            Host.ClickOn(level.clickableObjects.First(o => (o.AssignedString == level.currentQuestion) == right).gameObject);
        }

        [Fact]
        public void MouseLevelsAreWonByClickingTheNamedObjectsAndLostByOthers()
        {
            Host.ChapterGame(2, 7);
            MouseLevelController game = MouseGame(3);
            // A wrong answer with three hearts costs one heart. The same level is then answered
            // correctly, and the second level after it.
            Answer(game.mouseLevels[0], false);
            Answer(game.mouseLevels[0], true);
            Answer(game.mouseLevels[1], true);
            Assert.Equal("c2o7g.mp4", Host.Outcome());
            Assert.Equal(2, game.lifeHud._currentLifes);
            Assert.Empty(Player.Exceptions);

            Host.ChapterGame(2, 7);
            game = MouseGame(1);
            Answer(game.mouseLevels[0], false);
            Assert.Equal("c2o7b.mp4", Host.Outcome());
        }

        // ---- OznGame: pick the five objects of one kind among all those shown ----

        static OznGame OznBoard(int hearts, int toAsk)
        {
            // The shake settings are set on the prefab before any copy is made.
            Ozn ozn = Prefab<Ozn>("Ozn", o => { o.shakeDuration = 0.3f; o.shakeStrength = 20; o.shakeVibrato = 5; });
            for (int i = 0; i < 4; i++) Host.Sprite(i.ToString(), Vector3.zero, ozn.transform);
            // The border point sits under the first kind's sprite.
            ozn.border = Point("border", Vector3.zero, ozn.transform.GetChild(0)).gameObject;
            // The prefab starts at scale 0. ShownOzn waits for the copies to reach a scale above
            // 0.99.
            ozn.transform.localScale = Vector3.zero;
            return Host.Make<OznGame>("OznGame", g =>
            {
                g.goodFXClip = Host.Clip("good"); g.badFXClip = Host.Clip("bad"); g.clickFXClip = Host.Clip("click");
                g.lifeHud = Host.Lives(hearts);
                g.oznDestroyFX = Host.Effect(); g.oznGoodFX = Host.Effect();
                // Eight points, 2 apart from x -7, one for each object shown.
                g.points = Enumerable.Range(0, 8).Select(i => Point("point" + i, new Vector3(-7 + 2 * i, 0, 0))).ToArray();
                g.oznPrefab = ozn; g.toAsk = toAsk;
            });
        }

        /// <summary>Waits until the eight objects have grown in and returns them with the kind shown five times.</summary>
        static (Ozn[] shown, uint kind) ShownOzn()
        {
            Ozn[] shown = null;
            // Ready means eight objects exist, each has grown in and its current child has a
            // MouseEventSystem component.
            Assert.True(Player.RunUntil(() => (shown = UnityEngine.Object.FindObjectsOfType<Ozn>()).Length == 8
                && shown.All(o => o.transform.localScale.x > 0.99f && o.CurrentChild.GetComponent<SelbeRio.Events.MouseEventSystem>() != null), 10));
            // Objects are grouped by kind, and the kind with exactly five objects is the asked
            // one. With kinds 1, 1, 1, 1, 1, 3, 0, 2, that is kind 1.
            return (shown, shown.GroupBy(o => o.CurrentChildIndex).First(k => k.Count() == 5).Key);
        }

        [Fact]
        public void OznIsWonByPickingEachRoundsFiveAndLostByOthers()
        {
            Host.ChapterGame(3, 5);
            OznGame game = OznBoard(3, 2);
            for (int round = 0; round < game.toAsk; round++)
            {
                var (shown, kind) = ShownOzn();
                Ozn[] good = shown.Where(o => o.CurrentChildIndex == kind).ToArray();
                // The first good object is clicked three times in all (twice here, once in the
                // loop). Full hearts at the end show the repeats cost nothing.
                Host.ClickOn(good[0].gameObject);
                Host.ClickOn(good[0].gameObject);
                foreach (Ozn o in good) Host.ClickOn(o.gameObject);
            }
            Assert.Equal("c3o5g.mp4", Host.Outcome());
            Assert.Equal(3, game.lifeHud._currentLifes);
            Assert.Empty(Player.Exceptions);

            Host.ChapterGame(3, 5);
            OznBoard(1, 1);
            var (all, asked) = ShownOzn();
            // Any object of another kind is a wrong pick.
            Host.ClickOn(all.First(o => o.CurrentChildIndex != asked).gameObject);
            Assert.Equal("c3o5b.mp4", Host.Outcome());
        }

        // ---- PlateSequenceController: choose the box with the plate's missing count, then the right part ----

        static PlateSequenceController PlateGame(int hearts, int groups)
        {
            ObjectSequence plate = Prefab<ObjectSequence>("Plate");
            // Plates are found by the "plate" tag in NextPlate and CompletePlate.
            plate.tag = "plate";
            var slideIn = plate.gameObject.AddComponent<DG.Tweening.DOTweenAnimation>();
            slideIn.animationType = DG.Tweening.DOTweenAnimationType.Move;
            // The plate moves to (0, 2, 0). autoKill is off so the tween is kept after it
            // finishes. NextPlate treats y at 2 as arrived.
            slideIn.endValueV3 = new Vector3(0, 2, 0); slideIn.duration = 0.5f; slideIn.autoKill = false;
            for (int g = 0; g < groups; g++)
            {
                // Each group holds two shapes of three parts. Group and plate are both
                // ObjectSequences, so ShownShape can go from plate to group to shape.
                Transform group = Point("group" + g, Vector3.zero, plate.transform);
                for (int k = 0; k < 2; k++)
                {
                    Transform shape = Point("shape" + k, Vector3.zero, group);
                    for (int i = 0; i < 3; i++) Point(i.ToString(), new Vector3(-1 + i, 0, 0), shape).gameObject.AddComponent<SpriteRenderer>();
                }
                group.gameObject.AddComponent<ObjectSequence>();
            }
            return Host.Make<PlateSequenceController>("PlateSequenceController", c =>
            {
                c.lifeHud = Host.Lives(hearts);
                c.starsFX = Host.Effect(); c.sparkleFX = Host.Effect(); c.starsFXParicle = Host.Effect();
                c.goodFXClip = Host.Clip("good"); c.badFXClip = Host.Clip("bad"); c.spawnFXClip = Host.Clip("spawn"); c.clapFX = Host.Clip("clap");
                c.boxShapes = Enumerable.Range(0, 2).Select(b =>
                {
                    // Two boxes, at x -4 and x 4. Each has three slot points 1.5 apart at y -4.
                    GameObject box = Host.Sprite("box" + b, new Vector3(-4 + 8 * b, -2, 0));
                    box.GetComponent<BoxCollider2D>().size = new Vector2(2, 2);
                    for (int i = 0; i < 3; i++) Point("slot" + i, new Vector3(-5.5f + 8 * b + 1.5f * i, -4, 0), box.transform);
                    return box;
                }).ToArray();
                c.platePrefab = plate; c.spawn_Y = 8;
            });
        }

        /// <summary>Waits until a new plate has come down and returns it.</summary>
        static ObjectSequence NextPlate(ObjectSequence last)
        {
            GameObject[] plates = null;
            // Waits for exactly one tagged plate that is not the previous one and has come down to
            // y 2.
            Assert.True(Player.RunUntil(() => (plates = GameObject.FindGameObjectsWithTag("plate")).Length == 1
                && plates[0].GetComponent<ObjectSequence>() != last && plates[0].transform.position.y <= 2.001f, 10));
            return plates[0].GetComponent<ObjectSequence>();
        }

        /// <summary>The shown shape of a plate (of its shown group).</summary>
        static Transform ShownShape(ObjectSequence plate)
        {
            // The plate's current child is a group; that group's current child is the shape on
            // view.
            return plate.CurrentChild.GetComponent<ObjectSequence>().CurrentChild.transform;
        }

        /// <summary>Clicks the box whose count is the plate's missing parts, then the part that completes the plate, twice.</summary>
        static void CompletePlate(PlateSequenceController game, ObjectSequence plate)
        {
            Transform shape = ShownShape(plate);
            // Missing parts are the inactive children of the shown shape.
            int missing = shape.Cast<Transform>().Count(part => !part.gameObject.activeSelf);
            // Box 0 is for one missing part and box 1 for two.
            Transform box = game.boxShapes[missing - 1].transform;
            Host.ClickOn(box.gameObject);
            // A transform is in a slot when it lies within 0.001 of one of the chosen box's slot
            // points.
            Func<Transform, bool> inSlot = t => box.Cast<Transform>().Any(slot => Vector3.Distance(slot.position, t.position) < 0.001f);
            Transform part = null;
            if (missing == 1)
                Assert.True(Player.RunUntil(() => inSlot(part = shape.GetChild(1)), 5));
            else
                Assert.True(Player.RunUntil(() => (part = GameObject.FindGameObjectsWithTag("plate").Select(p => p.transform)
                    .FirstOrDefault(p => p != plate.transform && inSlot(p) && ShownShape(p.GetComponent<ObjectSequence>()).name == shape.name)) != null, 5));
            GameObject placed = (missing == 1 ? part : ShownShape(part.GetComponent<ObjectSequence>()).GetChild(2)).gameObject;
            Host.ClickOn(placed);
            Host.ClickOn(placed); // a second click on the part on its way counts for nothing
        }

        [Fact]
        public void PlatesAreWonByTheRightBoxAndPartAndLostByWrongBoxes()
        {
            Host.ChapterGame(4, 6);
            UnityEngine.Random.InitState(2); // a seed with plates of both kinds: one and two parts missing
            PlateSequenceController game = PlateGame(3, 4);
            ObjectSequence plate = null;
            // Four rounds, each waiting for a plate other than the one just completed.
            for (int round = 0; round < 4; round++) CompletePlate(game, plate = NextPlate(plate));
            Assert.Equal("c4o6g.mp4", Host.Outcome());
            // Four completed plates must leave all three hearts.
            Assert.Equal(3, game.lifeHud._currentLifes);
            Assert.Empty(Player.Exceptions);

            Host.ChapterGame(4, 6);
            // One heart and a single group.
            game = PlateGame(1, 1);
            plate = NextPlate(null);
            int missing = ShownShape(plate).Cast<Transform>().Count(part => !part.gameObject.activeSelf);
            // 2 - missing picks the other box: index 1 for one missing part, index 0 for two.
            Host.ClickOn(game.boxShapes[2 - missing]);
            Assert.Equal("c4o6b.mp4", Host.Outcome());
        }
    }
}
