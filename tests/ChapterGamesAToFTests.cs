// The chapter games A_LetterChoose to FigureStuff, played to their end through the mouse as a child would.
using System.Linq;
using SelbeRio.Visual;
using UnityEngine;
using Xunit;
using static Program.Tests.ChapterGamesAToFScene;

namespace Program.Tests
{
    public class ChapterGamesAToFTests
    {
        // ---- A_LetterChoose: click every picture whose word starts with A ----

        static A_LetterElement[] LetterScene(int lives)
        {
            Host.ChapterGame(2, 5);
            Host.Make<A_LetterHeadManager>("head", h => h.headAnimation = h.gameObject.AddComponent<Animator>());
            // Each element is built with the same picture names (a0, a1, a2, b0, b1), so the names
            // are collected from element 0 only. They then give one clip per picture: five clips
            // in that order.
            var names = new System.Collections.Generic.List<string>();
            var elements = new A_LetterElement[3];
            for (int i = 0; i < 3; i++)
            {
                var go = new GameObject("element" + i);
                // With i * 3 - 3 the three elements stand at x -3, 0 and 3, apart from one another
                // so a click lands on just one.
                go.transform.position = new Vector3(i * 3 - 3, 0, 0);
                // The collider gives the element something for Host.ClickOn to hit.
                go.AddComponent<BoxCollider2D>();
                // 3 pictures with A, 2 without: the bad pictures are drawn from the bad sub-sequence.
                foreach (var (side, count) in new[] { ("a", 3), ("b", 2) })
                {
                    // Each element holds two children, "a" then "b". Each child is an
                    // ObjectSequence of pictures carrying a desintegration effect; Shown reads
                    // that nesting as element, side, picture.
                    var sub = new GameObject(side);
                    sub.transform.SetParent(go.transform, false);
                    for (int j = 0; j < count; j++)
                    {
                        var picture = new GameObject(side + j);
                        picture.transform.SetParent(sub.transform, false);
                        picture.AddComponent<_2dxFX_DesintegrationFX>();
                        // The i == 0 guard keeps the names list at five entries instead of
                        // fifteen.
                        if (i == 0) names.Add(picture.name);
                    }
                    sub.AddComponent<ObjectSequence>();
                }
                elements[i] = go.AddComponent<A_LetterElement>();
            }
            var sequence = new GameObject("letterSequence").AddComponent<A_LetterSequence>();
            // Host.Set writes the named member, so the sequence gets the three elements without a
            // public field.
            Host.Set(sequence, "letterElements", elements);
            var game = new GameObject("game").AddComponent<A_LetterChoose>();
            game.bigStarFX = Host.Effect();
            game.lifeHud = Host.Lives(lives);
            Host.Set(game, "letterSequence", sequence);
            // The clips line up one to one with the picture names gathered above.
            game.clips = names.Select(n => Host.Clip(n)).ToArray();
            game.elementGoodClickClip = Host.Clip("good");
            game.elementBadClickClip = Host.Clip("bad");
            return elements;
        }

        /// <summary>
        /// An element counts as shown when it is not in transition and the picture now selected in
        /// its current side has its Desintegration below 0.5. The chooser in the tests only clicks
        /// such elements.
        /// </summary>
        static bool Shown(A_LetterElement e)
        {
            // The chain is element, current side ("a" or "b"), that side's current picture, its
            // effect. Any of these missing would throw here.
            return !e.InTransition && e.CurrentChild.GetComponent<ObjectSequence>().CurrentChild.GetComponent<_2dxFX_DesintegrationFX>().Desintegration < 0.5f;
        }

        /// <summary>
        /// With one life, the chooser must never pick a picture without A. It returns null while
        /// any element is in transition and otherwise the first good element that is shown.
        /// </summary>
        [Fact]
        public void LetterChooseIsWonByClickingEveryPictureWithA()
        {
            // Several draws of the sets: a set that asks for more pictures than the draw has left must still end.
            for (int seed = 0; seed < 20; seed++)
            {
                // Seeding Unity's Random makes each of the 20 draws repeatable, so a failing seed
                // can be replayed.
                Random.InitState(seed);
                A_LetterElement[] elements = LetterScene(1);
                PlayUntilOver(() => elements.Any(e => e.InTransition) ? null
                    : elements.Where(e => e.isGoodElement && Shown(e)).Select(e => e.gameObject).FirstOrDefault());
                Assert.Equal("c2o5g.mp4", Outcome());
                // Besides reaching the outcome, no exception may have been recorded by Player
                // during any of the draws.
                Assert.Empty(Player.Exceptions);
            }
        }

        [Fact]
        public void LetterChooseGoesOnAfterAHitch()
        {
            // One life, so the game only reaches its outcome if play carries on after the first
            // good click.
            A_LetterElement[] elements = LetterScene(1);
            Player.RunFor(1f);
            A_LetterElement first = elements.First(e => e.isGoodElement);
            Host.ClickOn(first.gameObject);
            // HitchNear is given the clicked element's Desintegration value and 1. The same
            // chooser as the winning test must then still bring the game to its end.
            Host.HitchNear(() => first.desintegrationFX.Desintegration, 1);
            PlayUntilOver(() => elements.Any(e => e.InTransition) ? null
                : elements.Where(e => e.isGoodElement && Shown(e)).Select(e => e.gameObject).FirstOrDefault());
            Assert.Equal("c2o5g.mp4", Outcome());
        }

        [Fact]
        public void LetterChooseIsLostByClickingAPictureWithoutA()
        {
            A_LetterElement[] elements = LetterScene(1);
            Player.RunFor(1f);
            // With one life, a single click on a picture without A is enough to end the game.
            Host.ClickOn(elements.First(e => !e.isGoodElement).gameObject);
            Assert.Equal("c2o5b.mp4", Outcome());
        }

        // ---- BearGameQuestionManager: hear a place and click it; the bear walks there ----

        static BearGameQuestionManager BearScene(int lives)
        {
            Host.ChapterGame(1, 2);
            Host.Make<AskedQuestions>("askedQuestions");
            // The bear stands below the places, at y -3, and walks to the place that is clicked.
            var bear = Host.Sprite("bear", new Vector3(0, -3, 0));
            Host.Make<Bear>(bear, b =>
            {
                // Host.Set writes the bear's non-public distance and speed; the bear also gets its
                // own desintegration effect.
                Host.Set(b, "distance", 10f);
                Host.Set(b, "speed", 1f);
                Host.Set(b, "desintegrationFX", bear.AddComponent<_2dxFX_DesintegrationFX>());
            });
            var sets = new GameObject("sets");
            // Two sets, each with two places named "place{set}a" and "place{set}b", at x -3 and 3.
            // That makes four place names in all, the count the winning test checks.
            for (int i = 0; i < 2; i++)
            {
                var set = new GameObject("set" + i);
                set.transform.SetParent(sets.transform, false);
                string[] places = { "place" + i + "a", "place" + i + "b" };
                for (int j = 0; j < places.Length; j++)
                {
                    var shape = Host.Sprite(places[j], new Vector3(j * 6 - 3, 0, 0), set.transform);
                    shape.AddComponent<_2dxFX_DesintegrationFX>();
                    shape.AddComponent<ClickableShape>();
                }
                var definition = set.AddComponent<SetDefinition>();
                // The sounds and placeNameArray are built from the same places array, so index k
                // of one matches index k of the other.
                definition.setSounds = places.Select(n => Host.Clip(n)).ToArray();
                Host.Set(definition, "placeNameArray", places);
            }
            var game = new GameObject("game").AddComponent<BearGameQuestionManager>();
            game.relisteButton = Host.Sprite("relisten", new Vector3(0, 4, 0));
            game.lifeHud = Host.Lives(lives);
            game._elementGoodClickClip = Host.Clip("good");
            game._elementBadClickClip = Host.Clip("bad");
            // The sets become children of one ObjectSequence that the game steps through.
            Host.Set(game, "setsSequences", sets.AddComponent<ObjectSequence>());
            Host.Set(game, "toAsk", 2);
            return game;
        }

        /// <summary>The place the game asks for (or, with wrong, another one) once it takes clicks.</summary>
        static GameObject AskedPlace(BearGameQuestionManager game, bool wrong = false)
        {
            var set = Host.Get<SetDefinition>(game, "setDefinition");
            // No place is offered until four things hold: the current set exists, it can be
            // clicked, the bear is READY, and the mouse processor captures events. Until then the
            // caller waits.
            if (set == null || !set.canClick || Bear.Instance.bearState != Bear.BearState.READY
                || !SelbeRio.Events.MouseEventProccessor.Instance.captureEvents) return null;
            // currentAskedPlace indexes placeNameArray, which gives the name of the place asked
            // right now.
            string asked = Host.Get<string[]>(set, "placeNameArray")[set.currentAskedPlace];
            // "!= wrong" turns the match into a mismatch when wrong is true. As each set has two
            // shapes, the wrong pick is the set's other place.
            return set.GetComponentsInChildren<ClickableShape>().First(s => (s.ShapePlaceString == asked) != wrong).gameObject;
        }

        [Fact]
        public void BearGameIsWonByClickingTheAskedPlaces()
        {
            BearGameQuestionManager game = BearScene(1);
            var clicked = new System.Collections.Generic.List<string>();
            PlayUntilOver(() =>
            {
                GameObject place = AskedPlace(game);
                // The names of every place clicked are kept so the test can count the distinct
                // ones afterwards.
                if (place != null) clicked.Add(place.name);
                return place;
            });
            Assert.Equal("c1o2g.mp4", Outcome());
            // toAsk 2 plays two sets of two asks.
            Assert.Equal(4, clicked.Distinct().Count());
        }

        [Fact]
        public void BearGameIsLostByClickingAnotherPlace()
        {
            BearGameQuestionManager game = BearScene(1);
            // The place lookup must turn non-null within 10 before the wrong click is made.
            // Otherwise the click would hit nothing that the game reads.
            Assert.True(Player.RunUntil(() => AskedPlace(game) != null, 10f));
            // With one life, clicking the other place of the set must end the game.
            Host.ClickOn(AskedPlace(game, wrong: true));
            Assert.Equal("c1o2b.mp4", Outcome());
        }

        // ---- BubuKitchenerMain: collect the ordered dish's two ingredients, then judge it healthy or not ----

        static DG.Tweening.DOTweenAnimation Tween(GameObject go)
        {
            // Host.Make adds the DOTween component and runs the setup on it.
            return Host.Make<DG.Tweening.DOTweenAnimation>(go, t =>
            {
                // The tween scales to 1.2 in x and y over 0.3. autoPlay false leaves starting it
                // to the game, and autoKill false keeps the tween after it finishes so it can be
                // played again.
                t.animationType = DG.Tweening.DOTweenAnimationType.Scale;
                t.endValueV3 = new Vector3(1.2f, 1.2f, 1f);
                t.duration = 0.3f;
                t.autoPlay = false;
                t.autoKill = false;
            });
        }

        static BubuKitchener_LevelGenerator KitchenScene(int lives)
        {
            Host.ChapterGame(3, 2);
            // The ingredients: name and whether it is healthy.
            var healthy = new System.Collections.Generic.Dictionary<string, bool>
                { { "tomato", true }, { "cheese", true }, { "flour", true }, { "egg", true }, { "sugar", false } };
            var food = new GameObject("food");
            // Pizza has one ingredient set (tomato + cheese). Pancake has two: flour + egg, and
            // flour + sugar. The second pancake set holds sugar, the one unhealthy ingredient.
            string[][][] dishes = { new[] { new[] { "tomato", "cheese" } }, new[] { new[] { "flour", "egg" }, new[] { "flour", "sugar" } } };
            for (int type = 0; type < 2; type++)
            {
                var dish = new GameObject(type == 0 ? "pizza" : "pancake");
                dish.transform.SetParent(food.transform, false);
                foreach (string[] ingredients in dishes[type])
                {
                    // Each set is named by joining its ingredients with "+", for example
                    // "flour+sugar".
                    var set = new GameObject(string.Join("+", ingredients));
                    set.transform.SetParent(dish.transform, false);
                    foreach (string name in ingredients)
                    {
                        var id = Host.Sprite(name, Vector3.zero, set.transform).AddComponent<BubuKitchener_ProductID>();
                        id.itsHealthy = healthy[name];
                        // The ingredient ids start inactive. KitchenMove reads them through
                        // GetComponentsInChildren without a flag, and that call skips inactive
                        // children.
                        id.gameObject.SetActive(false);
                    }
                }
                dish.AddComponent<ObjectSequence>();
            }
            // One clickable product per ingredient name, five in all, placed 2 apart at y -3. Each
            // has a scale tween.
            var products = healthy.Keys.Select((name, i) =>
            {
                GameObject go = Host.Sprite(name, new Vector3(i * 2 - 4, -3, 0));
                Tween(go);
                // Product and ingredient objects share names through Host.Sprite, and KitchenMove
                // matches them by that name.
                return go.AddComponent<BubuKitchener_ClickableProduct>();
            }).ToArray();
            var screen = new GameObject("sanityScreen");
            // The sanity screen starts inactive; KitchenMove reads its IsActive to know when the
            // dish must be judged.
            screen.SetActive(false);
            var sanity = screen.AddComponent<BubuKitchener_ProductsSanityScreenChecker>();
            // Two hands, at x -3 and 3. KitchenMove clicks hands[0] for a healthy dish and
            // hands[1] for one with an unhealthy ingredient.
            Host.Set(sanity, "hands", new[] { -3, 3 }.Select(x =>
            {
                GameObject hand = Host.Sprite("hand", new Vector3(x, 2, 0), screen.transform);
                // DestroyImmediate removes the box collider at once, before the polygon collider
                // is added. GetComponent<Collider2D>() in KitchenMove then finds only the polygon
                // collider.
                Object.DestroyImmediate(hand.GetComponent<BoxCollider2D>());
                hand.AddComponent<PolygonCollider2D>();
                return hand;
            }).ToArray());
            Host.Set(sanity, "plate", new GameObject("plate").transform);
            Host.Set(sanity, "splashFX", Host.Effect());
            Host.Make<BubuKitchener_BubuController>("bubu", b =>
            {
                b.bubuFaceSequence = Host.Sequence("face", 3);
                Host.Set(b, "armAnimation", Tween(new GameObject("arm")));
            });
            var generator = new GameObject("levelGenerator").AddComponent<BubuKitchener_LevelGenerator>();
            Host.Set(generator, "sanityScreen", sanity);
            Host.Set(generator, "productRemoveFX", Host.Effect());
            Host.Set(generator, "foodTypeSeqeunce", food.AddComponent<ObjectSequence>());
            Host.Set(generator, "clickableProducts", products);
            // With toAsk 3 the game asks three dishes. Each costs two ingredient clicks and one
            // hand click, which gives the 9 clicks the winning test expects.
            Host.Set(generator, "toAsk", 3);
            var kids = new GameObject("kids");
            Host.Sequence("boy", 2, default, kids.transform);
            Host.Sequence("girl", 2, default, kids.transform);
            Host.Make<BubuKitchenerMain>("game", g =>
            {
                Host.Set(g, "bk__levelGenerator", generator);
                g.kids = kids.AddComponent<ObjectSequence>();
                g.relistenButton = Host.Sprite("relisten", new Vector3(0, 4, 0));
                // The clip arrays have sizes 1 and 2, the same as the number of ingredient sets
                // under pizza and pancake.
                g.clips = new[] { new MultidimensionalAudioClipArray(1), new MultidimensionalAudioClipArray(2) };
                g.clips[0].elements[0] = Host.Clip("SBpizza0");
                g.clips[1].elements[0] = Host.Clip("pancake0");
                g.clips[1].elements[1] = Host.Clip("SBpancake1");
                g.lifeHud = Host.Lives(lives);
                g.elementBadClip = Host.Clip("bad");
                g.elementGoodClip = Host.Clip("good");
            });
            return generator;
        }

        /// <summary>The next right click: an ordered ingredient, or the hand that judges the dish.</summary>
        static GameObject KitchenMove(BubuKitchener_LevelGenerator generator)
        {
            // Host.Get reads the named non-public members of the generator and the screen.
            var sanity = Host.Get<BubuKitchener_ProductsSanityScreenChecker>(generator, "sanityScreen");
            var hands = Host.Get<GameObject[]>(sanity, "hands");
            var dish = Host.Get<ObjectSequence>(sanity, "currentSetSequence");
            if (sanity.IsActive)
            {
                // While the screen is up, nothing is clicked until a dish set is known and every
                // hand's collider is enabled again.
                if (dish == null || hands.Any(h => !h.GetComponent<Collider2D>().enabled)) return null;
                // The dish is healthy only if all its ingredients are. For example, flour + sugar
                // has sugar false, so hands[1] is chosen, while tomato + cheese gives hands[0].
                bool good = dish.CurrentChild.GetComponentsInChildren<BubuKitchener_ProductID>().All(p => p.itsHealthy);
                return hands[good ? 0 : 1];
            }
            var ordered = Host.Get<BubuKitchener_ProductID[]>(generator, "askedProductsArr");
            // Before the generator has asked for a dish, askedProductsArr is null and the move
            // waits.
            if (ordered == null) return null;
            var asked = ordered.Select(p => p.name).ToArray();
            return Host.Get<BubuKitchener_ClickableProduct[]>(generator, "clickableProducts")
                .Where(p => p.gameObject.activeSelf && asked.Contains(p.name)).Select(p => p.gameObject).FirstOrDefault();
        }

        [Fact]
        public void BubuKitchenerIsWonByCollectingAndJudgingEveryDish()
        {
            BubuKitchener_LevelGenerator generator = KitchenScene(1);
            int clicks = 0;
            PlayUntilOver(() =>
            {
                GameObject next = KitchenMove(generator);
                if (next != null) clicks++;
                return next;
            });
            Assert.Equal("c3o2g.mp4", Outcome());
            // 3 dishes times (2 ingredients + 1 hand) = 9 clicks.
            Assert.Equal(9, clicks);
        }

        [Fact]
        public void BubuKitchenerIsLostByAnIngredientNotOrdered()
        {
            BubuKitchener_LevelGenerator generator = KitchenScene(1);
            // One step lets the generator fill askedProductsArr before it is read.
            Player.Step();
            var asked = Host.Get<BubuKitchener_ProductID[]>(generator, "askedProductsArr").Select(p => p.name).ToArray();
            // Of five products at most two are asked, so First always finds one that was not
            // ordered.
            Host.ClickOn(Host.Get<BubuKitchener_ClickableProduct[]>(generator, "clickableProducts").First(p => !asked.Contains(p.name)).gameObject);
            Assert.Equal("c3o2b.mp4", Outcome());
        }

        // ---- BusGameManaager: put as many children on the bus as the sentence asks, then press the light ----

        static BusGameManaager BusScene(int lives)
        {
            Host.ChapterGame(4, 1);
            var busObject = new GameObject("bus");
            // The bus starts at x -8, left of the station at x 0; the game's endX of 8 lies to its
            // right.
            busObject.transform.position = new Vector3(-8, 0, 0);
            var bus = busObject.AddComponent<Bus>();
            bus.stationX = 0;
            bus.moveDuration = 0.5f;
            bus.busNumberSequence = Host.Sequence("busNumber", 5, default, busObject.transform);
            var game = new GameObject("game").AddComponent<BusGameManaager>();
            game.bus = bus;
            game.stationX = 0;
            game.endX = 8;
            // The children who get on leave with the bus: the five questions take ten of them.
            game.kids = Enumerable.Range(0, 10).Select(i => Host.Sprite("kid" + i, new Vector3(i - 4.5f, -3, 0))).ToArray();
            game.trafficLight = Host.Sprite("trafficLight", new Vector3(4, 3, 0));
            game.reload = Host.Sprite("reload", new Vector3(-4, 3, 0));
            game.relistenButton = Host.Sprite("relisten", new Vector3(0, 4, 0));
            game.lightSequence = Host.Sequence("light", 3, new Vector3(6, 3, 0));
            game.busClips = Host.Clips("bus", 5);
            game.goodFXClip = Host.Clip("good");
            game.badFXClip = Host.Clip("bad");
            game.clickFXClip = Host.Clip("click");
            game.starsFX = Host.Effect();
            game.lifeHud = Host.Lives(lives);
            // One step runs the game's start before the scene is handed to a test.
            Player.Step();
            return game;
        }

        /// <summary>Places the sentence asks for (the question's index).</summary>
        static int BusAsked(BusGameManaager game)
        {
            // The test takes the randomizer's last block as the number of children the sentence
            // asks for.
            return Host.Get<SelbeRio.GameUtil.Randomizer>(game, "questionRandomnes").randomRule.getLastBlock();
        }

        [Fact]
        public void BusGameIsWonByBoardingAsManyChildrenAsEachSentenceAsks()
        {
            BusGameManaager game = BusScene(1);
            var asked = new System.Collections.Generic.List<int>();
            PlayUntilOver(() =>
            {
                // No click while the bus moves or while the game's canClick is false.
                if (game.bus.busState == Bus.BusState.MOVING || !Host.Get<bool>(game, "canClick")) return null;
                // One kid is boarded per call: the first kid still active, until kidsCount reaches
                // the asked number.
                if (game.bus.kidsCount < BusAsked(game)) return game.kids.First(k => k.activeSelf);
                // The asked count is recorded only when the light is pressed, so each question is
                // listed once.
                asked.Add(BusAsked(game));
                return game.trafficLight;
            });
            Assert.Equal("c4o1g.mp4", Outcome());
            // Sorted, the counts must be exactly 0 to 4, so each count was asked once over the
            // five questions.
            Assert.Equal(new[] { 0, 1, 2, 3, 4 }, asked.OrderBy(n => n));
        }

        [Fact]
        public void BusGameIsLostByPressingTheLightWithTheWrongCount()
        {
            BusGameManaager game = BusScene(1);
            Assert.True(Player.RunUntil(() => game.bus.busState == Bus.BusState.STAND, 5f));
            // The boarded count must differ from the asked one. If 0 is asked, one kid is boarded;
            // if 1 to 4 is asked, no kid is boarded, and 0 differs from all of them.
            if (BusAsked(game) == 0) Host.ClickOn(game.kids[0]);
            Host.ClickOn(game.trafficLight);
            Assert.Equal("c4o1b.mp4", Outcome());
        }

        // ---- C_SequenceGame: a picture whose word has c goes to the letter C, any other to the trash ----

        static C_SequenceGame CScene(int lives)
        {
            Host.ChapterGame(3, 4);
            GameObject prefab = Player.NewPrefab("sequence");
            // The first inner sequence holds the words with c and the second the others. CTarget
            // relies on that order through child index 0.
            string[][] words = { new[] { "cat", "car", "cup" }, new[] { "dog", "sun" } };
            foreach (string[] side in words)
            {
                var inner = new GameObject(side[0] == "cat" ? "withC" : "withoutC");
                inner.transform.SetParent(prefab.transform, false);
                foreach (string word in side) Host.Sprite(word, Vector3.zero, inner.transform);
                inner.AddComponent<ObjectSequence>();
            }
            var game = new GameObject("game").AddComponent<C_SequenceGame>();
            game.objectSequencePrefab = prefab.AddComponent<C_Sequence>();
            game.objectSequencePrefab.start_x = 8;
            // SelectMany flattens the words in order, so the clips are cat, car, cup, dog, sun.
            game.clips = words.SelectMany(w => w).Select(w => Host.Clip(w)).ToArray();
            game.c_letter = Host.Sprite("C", new Vector3(-5, -3, 0));
            Tween(game.c_letter);
            game.trash = Host.Sprite("trash", new Vector3(5, -3, 0));
            game.relistenButton = Host.Sprite("relisten", new Vector3(0, 4, 0));
            game.bubuHead = Host.Sequence("bubuHead", 3, new Vector3(0, 3, 0));
            game._bar = new GameObject("bar").AddComponent<ScalingBar>();
            game.duration = 0.5f;
            game.toAsk = 4;
            game.starsFX = Host.Effect();
            game.poofFX = Host.Effect();
            game.goodFXClip = Host.Clip("good");
            game.badFXClip = Host.Clip("bad");
            game.lifeHud = Host.Lives(lives);
            return game;
        }

        /// <summary>The letter for a picture with c, the trash for the others; null until the picture has arrived.</summary>
        static GameObject CTarget(C_SequenceGame game, bool wrong = false)
        {
            var spawned = Host.Get<C_Sequence>(game, "spawnedSequence");
            // Nothing is offered until the game can click and the spawned sequence has reached
            // READY.
            if (!game.canClick || spawned == null || spawned.sequenceState != C_Sequence.State.READY) return null;
            // Child index 0 is the "withC" side. With wrong false it maps to the letter and any
            // other index maps to the trash; wrong true swaps the two.
            return (spawned.CurrentChildIndex == 0) != wrong ? game.c_letter : game.trash;
        }

        [Fact]
        public void CSequenceIsWonBySortingEveryPicture()
        {
            C_SequenceGame game = CScene(1);
            PlayUntilOver(() => CTarget(game));
            Assert.Equal("c3o4g.mp4", Outcome());
            // All four asks were played, and the spawned sequences are gone at the end.
            Assert.Equal(4, game.asked);
            Assert.Empty(Object.FindObjectsOfType<C_Sequence>());
        }

        [Fact]
        public void CSequenceIsLostByPuttingAPictureOnTheWrongSide()
        {
            // Two lives, so the first wrong side only costs one.
            C_SequenceGame game = CScene(2);
            Assert.True(Player.RunUntil(() => CTarget(game) != null, 5f));
            GameObject wrong = CTarget(game, wrong: true);
            Host.ClickOn(wrong);
            Host.ClickOn(wrong); // the same wrong place again costs nothing
            // Two clicks on the same wrong place leave one of two lives, as the comment above
            // says.
            Assert.Equal(1, game.lifeHud._currentLifes);
            // A right click moves on to the next picture. The next wrong click then takes the last
            // life.
            Host.ClickOn(CTarget(game));
            Assert.True(Player.RunUntil(() => CTarget(game) != null, 5f));
            Host.ClickOn(CTarget(game, wrong: true));
            Assert.Equal("c3o4b.mp4", Outcome());
        }

        // ---- CandySort: swap candies until each row holds one kind ----

        static CandySequenceRow[] CandyScene()
        {
            Host.ChapterGame(1, 6);
            var rows = new CandySequenceRow[3];
            for (int r = 0; r < 3; r++)
            {
                var row = new GameObject("row" + r);
                var candies = new CandySequence[3];
                for (int p = 0; p < 3; p++)
                {
                    // Candies are placed row-major at x -2, 0, 2 and y 2, 0, -2 for rows 0 to 2.
                    // Each candy gets three kind children, and its current child index is its
                    // kind.
                    var candy = Host.Sprite("candy" + r + p, new Vector3(p * 2 - 2, 2 - r * 2, 0), row.transform);
                    for (int kind = 0; kind < 3; kind++) Host.Sprite("kind" + kind, candy.transform.position, candy.transform);
                    Tween(candy);
                    candies[p] = candy.AddComponent<CandySequence>();
                }
                rows[r] = row.AddComponent<CandySequenceRow>();
                rows[r].rowIndex = r;
                // Only row 1, the middle one, is flagged as mid row.
                rows[r].isMidRow = r == 1;
                rows[r].candyRowArray = new CandySequenceRowArray(3) { elements = candies };
                rows[r].midPoints = new[] { new GameObject("up").transform, new GameObject("down").transform };
                // The up and down points sit at x 3, right of the row's last candy, 1 above and 1
                // below the row's centre.
                rows[r].midPoints[0].position = new Vector3(3, 3 - r * 2, 0);
                rows[r].midPoints[1].position = new Vector3(3, 1 - r * 2, 0);
            }
            var controller = new GameObject("rows").AddComponent<CandyRowController>();
            controller.rows = rows;
            controller.clickFXClip = Host.Clip("click");
            controller.swapFXClip = Host.Clip("swap");
            controller.badSwapFXClip = Host.Clip("badSwap");
            // The scene saves the list empty; the game fills it.
            Host.Make<CandySort>("game", g => { g.rowsController = controller; g.candiesIndexes = new System.Collections.Generic.List<int>(); });
            return rows;
        }

        /// <summary>The fewest swaps that sort the rows: neighbours in a row, or the last ones of neighbouring rows.</summary>
        static System.Collections.Generic.List<(int, int)> CandySwaps(int[] kinds)
        {
            // Positions are numbered 0 to 8 row by row. The edges are neighbours in a row plus the
            // last column between rows (2-5, 5-8), the same swaps the summary names.
            var edges = new[] { (0, 1), (1, 2), (3, 4), (4, 5), (6, 7), (7, 8), (2, 5), (5, 8) };
            // A state is the nine kinds joined as digits. "from" maps each state reached to its
            // parent and the swap that led to it; the start has a null parent.
            var from = new System.Collections.Generic.Dictionary<string, (string, (int, int))> { { string.Concat(kinds), (null, (0, 0)) } };
            var queue = new System.Collections.Generic.Queue<string>();
            queue.Enqueue(string.Concat(kinds));
            // Breadth-first search: states are taken in the order found, so the first sorted state
            // dequeued is reached with the fewest swaps. If no state with each row of one kind can
            // be reached, the queue runs empty and Dequeue throws.
            while (true)
            {
                string state = queue.Dequeue();
                // A state is sorted when each row's three digits are equal.
                if (Enumerable.Range(0, 3).All(r => state[r * 3] == state[r * 3 + 1] && state[r * 3] == state[r * 3 + 2]))
                {
                    var swaps = new System.Collections.Generic.List<(int, int)>();
                    // The path is walked back through the parents to the start. Each swap is
                    // inserted at the front, so the list comes out in play order. For example,
                    // "001110222" becomes "000111222" with the single swap (2, 5).
                    for (; from[state].Item1 != null; state = from[state].Item1) swaps.Insert(0, from[state].Item2);
                    return swaps;
                }
                foreach (var (a, b) in edges)
                {
                    char[] next = state.ToCharArray();
                    (next[a], next[b]) = (next[b], next[a]);
                    string key = new string(next);
                    // States already reached are skipped, so each state is queued once and the
                    // search ends.
                    if (from.ContainsKey(key)) continue;
                    from[key] = (state, (a, b));
                    queue.Enqueue(key);
                }
            }
        }

        [Fact]
        public void CandySortIsWonBySwappingCandiesIntoRowsOfOneKind()
        {
            // Seed 3 gives a fixed draw. The Contains check below confirms this draw needs at
            // least one swap between rows.
            Random.InitState(3);
            CandySequenceRow[] rows = CandyScene();
            // One step lets the game draw the kinds before they are read.
            Player.Step();
            // At maps a position 0 to 8 to its row and column. It is evaluated anew before each
            // pair of clicks, so it reads whatever candy the row array holds then.
            CandySequence At(int i) => rows[i / 3].candyRowArray.elements[i % 3];
            // The cast works because CurrentChildIndex is 0, 1 or 2 here. Each kind becomes one
            // digit in the state string.
            var swaps = CandySwaps(Enumerable.Range(0, 9).Select(i => (int)At(i).CurrentChildIndex).ToArray());
            Assert.Contains(swaps, s => s.Item2 - s.Item1 == 3);
            foreach (var (a, b) in swaps)
            {
                // Over must still be false before each swap, so the win can only come with the
                // last one.
                Assert.False(Over);
                // Each pair of clicks waits until no candy is switching any more.
                Assert.True(Player.RunUntil(() => !Object.FindObjectsOfType<CandySequence>().Any(c => c.isSwitching), 5f));
                GameObject first = At(a).gameObject, second = At(b).gameObject;
                Host.ClickOn(first);
                Host.ClickOn(second);
            }
            Assert.Equal("c1o6g.mp4", Outcome());
        }

        // ---- ClickableObjectsGameController: click the picture, among four, that equals the main one ----

        static ClickableObjectSequence[] SameImageScene(int lives)
        {
            Host.ChapterGame(2, 1);
            var images = new ClickableObjectSequence[4];
            for (int i = 0; i < 4; i++)
            {
                // The four pictures sit at the corners: x -12 for i 0 and 1, x 12 for 2 and 3,
                // with y 3 for even i and -3 for odd i.
                var go = Host.Sprite("image" + i, new Vector3(i < 2 ? -12 : 12, i % 2 == 0 ? 3 : -3, 0));
                for (int j = 0; j < 5; j++) Host.Sprite("picture" + j, go.transform.position, go.transform);
                images[i] = go.AddComponent<ClickableObjectSequence>();
                Host.Set(images[i], "overlay", new GameObject("overlay"));
            }
            var manager = new GameObject("clickableManager").AddComponent<ClickableObjectGameplayManager>();
            Host.Set(manager, "starsFXEffect", Host.Effect());
            Host.Set(manager, "clickableObjects", images);
            Host.Set(manager, "mainSpriteObject", Host.Sequence("main", 5));
            // toAsk 3 matches the three clicks the winning test counts, one per right pick.
            Host.Set(manager, "toAsk", 3);
            var game = new GameObject("game").AddComponent<ClickableObjectsGameController>();
            game.clickableManager = manager;
            Host.Set(game, "lifeHud", Host.Lives(lives));
            game._elementApearClip = Host.Clip("appear");
            game._elementGoodClickClip = Host.Clip("good");
            game._elementBadClickClip = Host.Clip("bad");
            game._elementPickupClip = Host.Clip("pickup");
            return images;
        }

        /// <summary>A clickable picture equal to the main one (or, with wrong, one that differs).</summary>
        static GameObject SameImage(ClickableObjectSequence[] images, bool wrong = false)
        {
            var main = Host.Get<ObjectSequence>(Object.FindObjectOfType<ClickableObjectGameplayManager>(), "mainSpriteObject");
            // While any picture cannot be clicked, no pick is made.
            if (images.Any(i => !i.CanClick)) return null;
            // The picture whose current index equals the main sequence's is the right one; "!=
            // wrong" selects a differing one instead.
            return images.First(i => (i.CurrentChildIndex == main.CurrentChildIndex) != wrong).gameObject;
        }

        [Fact]
        public void ClickableObjectsIsWonByClickingTheEqualPictures()
        {
            ClickableObjectSequence[] images = SameImageScene(1);
            int clicks = 0;
            PlayUntilOver(() =>
            {
                GameObject next = SameImage(images);
                if (next != null) clicks++;
                return next;
            });
            Assert.Equal("c2o1g.mp4", Outcome());
            Assert.Equal(3, clicks);
        }

        [Fact]
        public void ClickableObjectsIsLostByClickingAnotherPicture()
        {
            ClickableObjectSequence[] images = SameImageScene(1);
            // The wrong pick is only made once all four pictures take clicks.
            Assert.True(Player.RunUntil(() => SameImage(images) != null, 5f));
            Host.ClickOn(SameImage(images, wrong: true));
            Assert.Equal("c2o1b.mp4", Outcome());
        }

        // ---- D_ElementSort: open the blue (left) or yellow (right) door for the falling item ----

        static D_ElementSort DoorScene(int lives)
        {
            Host.ChapterGame(4, 3);
            // The main camera gets the OBNORIXCam component before the game uses it.
            Camera.main.gameObject.AddComponent<SelbeRio.Common.OBNORIXCam>();
            GameObject item = Player.NewPrefab("item");
            item.AddComponent<BoxCollider2D>();
            // The item has a collider and a Rigidbody2D, so it falls under physics onto the floor
            // below.
            item.AddComponent<Rigidbody2D>();
            foreach (string color in new[] { "blue", "yellow" })
            {
                var kind = new GameObject(color);
                kind.transform.SetParent(item.transform, false);
                for (int i = 0; i < 2; i++) new GameObject(color + i).transform.SetParent(kind.transform, false);
                kind.AddComponent<ObjectSequence>();
            }
            // The floor at y -4 is tagged "wall".
            Host.Sprite("floor", new Vector3(0, -4, 0)).tag = "wall";
            var game = new GameObject("game").AddComponent<D_ElementSort>();
            // The item prefab is an ObjectSequence of the two colour sequences, "blue" then
            // "yellow". DoorClick tells the colour from the current child's name.
            game.baseSequence = item.AddComponent<ObjectSequence>();
            game.Doors = new[] { Host.Sprite("blueDoor", new Vector3(-1.5f, 0, 0)), Host.Sprite("yellowDoor", new Vector3(1.5f, 0, 0)) };
            game.relistenButton = Host.Sprite("relistenButton", new Vector3(-4, 4, 0));
            // The clips are blue0, blue1, yellow0, yellow1, the same order as the items' own
            // children.
            game.clips = new[] { "blue0", "blue1", "yellow0", "yellow1" }.Select(n => Host.Clip(n)).ToArray();
            game.goodFXClip = Host.Clip("good");
            game.badFXClip = Host.Clip("bad");
            game.clapFX = Host.Clip("clap");
            game.toAsk = 3;
            game.lifeHud = Host.Lives(lives);
            // One step runs the game's start before the scene is handed to a test.
            Player.Step();
            return game;
        }

        /// <summary>Clicks the half of the screen of the falling item's colour (or the other one) once it can.</summary>
        static void DoorClick(D_ElementSort game, bool wrong = false)
        {
            // Both the game's canClick and a spawned item must be present, checked within 5,
            // before the colour is read.
            Assert.True(Player.RunUntil(() => Host.Get<bool>(game, "canClick") && Host.Get<ObjectSequence>(game, "spawnedSequence") != null, 5f));
            bool blue = Host.Get<ObjectSequence>(game, "spawnedSequence").CurrentChild.name == "blue";
            // The click goes at x -4 for blue and x 4 for yellow, on the side of the blue or
            // yellow door; wrong swaps the two.
            Player.Click(new Vector3(blue != wrong ? -4 : 4, 0, 0));
        }

        [Fact]
        public void ElementSortIsWonByOpeningTheDoorOfEachItemsColour()
        {
            D_ElementSort game = DoorScene(1);
            Host.ClickOn(game.relistenButton); // the relisten button is no side of the screen
            // After the relisten click, canClick must still be true, so that click was not taken
            // as a side of the screen.
            Assert.True(Host.Get<bool>(game, "canClick"));
            for (int i = 0; i < 3; i++)
            {
                DoorClick(game);
                // Each item has to be gone before the next one is clicked. The three rounds match
                // toAsk 3.
                Assert.True(Player.RunUntil(() => Host.Get<ObjectSequence>(game, "spawnedSequence") == null, 5f));
            }
            Assert.Equal("c4o3g.mp4", Outcome());
            // One "Good!" line per item, three in all.
            Assert.Equal(3, Debug.Lines.Count(l => l == "Good!"));
        }

        [Fact]
        public void ElementSortIsLostByOpeningTheOtherDoor()
        {
            D_ElementSort game = DoorScene(1);
            DoorClick(game, wrong: true);
            Assert.Equal("c4o3b.mp4", Outcome());
        }

        // ---- FacePuzzleGame: a face has one part hidden; click the piece that belongs to this face ----

        /// <summary>A face piece: its face holds the parts, each part the same part of every face.</summary>
        static FacePiece FacePart(string name, Vector3 position, int part)
        {
            // The piece's object holds a "face" ObjectSequence whose children are the parts eyes,
            // nose and mouth. Each part is an ObjectSequence of four faces, face0 to face3.
            GameObject go = Host.Sprite(name, position);
            var face = new GameObject("face");
            face.transform.SetParent(go.transform, false);
            foreach (string partName in new[] { "eyes", "nose", "mouth" })
            {
                var parts = new GameObject(partName);
                parts.transform.SetParent(face.transform, false);
                for (int i = 0; i < 4; i++) new GameObject("face" + i).AddComponent<SpriteRenderer>().transform.SetParent(parts.transform, false);
                parts.AddComponent<ObjectSequence>();
            }
            var piece = go.AddComponent<FacePiece>();
            piece.face = face.AddComponent<ObjectSequence>();
            // setCurrentChildIndex(part) chooses which part this piece shows: 0 eyes, 1 nose, 2
            // mouth.
            piece.face.setCurrentChildIndex(part);
            piece.questionMark = new GameObject("questionMark");
            piece.questionMark.AddComponent<SpriteRenderer>();
            // The question mark is a child of the piece.
            piece.questionMark.transform.SetParent(go.transform, false);
            return piece;
        }

        static FacePuzzleGame FaceScene(int lives)
        {
            Host.ChapterGame(5, 2);
            var game = new GameObject("game").AddComponent<FacePuzzleGame>();
            // The main face is three pieces showing parts 0, 1 and 2, stacked at y 3, 2 and 1,
            // with z 5.
            game.mainFace = Enumerable.Range(0, 3).Select(p => FacePart("main" + p, new Vector3(0, 3 - p, 5), p)).ToArray();
            // Four loose pieces at x -3, -1, 1 and 3, all showing part 0 at first.
            game.pieces = Enumerable.Range(0, 4).Select(i => FacePart("piece" + i, new Vector3(i * 2 - 3, -3, 0), 0)).ToArray();
            game.Rounds = 3;
            game.goodStarsFX = Host.Effect();
            game.goodFXClip = Host.Clip("good");
            game.badFXClip = Host.Clip("bad");
            game.lifeHud = Host.Lives(lives);
            return game;
        }

        /// <summary>A piece of the face the main face shows (or of another face), once pieces can be clicked.</summary>
        static GameObject FacePieceFor(FacePuzzleGame game, bool wrong = false)
        {
            if (!Host.Get<bool>(game, "canClick")) return null;
            // The face number is read from the first main part that is not a question. It is the
            // current child index of its current part sequence.
            uint face = game.mainFace.First(f => !f.isQuestion).face.GetCurrentSavedComponent<ObjectSequence>().CurrentChildIndex;
            // The piece whose current part shows the same face index is right; "!= wrong" picks
            // one that differs.
            return game.pieces.First(p => (p.face.GetCurrentSavedComponent<ObjectSequence>().CurrentChildIndex == face) != wrong).gameObject;
        }

        [Fact]
        public void FacePuzzleIsWonByCompletingEachFace()
        {
            FacePuzzleGame game = FaceScene(1);
            PlayUntilOver(() => FacePieceFor(game));
            Assert.Equal("c5o2g.mp4", Outcome());
            Assert.Equal(3, game.asked);
        }

        [Fact]
        public void FacePuzzleIsLostByPiecesOfOtherFaces()
        {
            // Two lives, so a repeated wrong piece must cost only one of them.
            FacePuzzleGame game = FaceScene(2);
            Assert.True(Player.RunUntil(() => FacePieceFor(game) != null, 5f));
            GameObject wrong = FacePieceFor(game, wrong: true);
            Host.ClickOn(wrong);
            Host.ClickOn(wrong); // the same wrong piece again costs nothing
            Assert.Equal(1, game.lifeHud._currentLifes);
            // The last click goes to a piece that is neither the earlier wrong piece nor the right
            // one found now, which takes the last life.
            Host.ClickOn(game.pieces.Select(p => p.gameObject).First(p => p != wrong && p != FacePieceFor(game)));
            Assert.Equal("c5o2b.mp4", Outcome());
        }

        // ---- FigureStuffSequenceManager: count each kind of figure in a picture and click the number ----

        static FigureStuffSequenceManager FigureScene(int lives)
        {
            Host.ChapterGame(5, 6);
            var sets = new GameObject("sets");
            // Two sets of two figures. Each row gives squares, circles, triangles and rectangles
            // in that order, all from 1 to 4.
            int[][][] counts = { new[] { new[] { 1, 2, 3, 4 }, new[] { 2, 2, 1, 3 } }, new[] { new[] { 4, 1, 1, 2 }, new[] { 3, 4, 2, 1 } } };
            foreach (int[][] setCounts in counts)
            {
                var set = new GameObject("set");
                set.transform.SetParent(sets.transform, false);
                foreach (int[] c in setCounts)
                {
                    var figure = new GameObject("figure").AddComponent<FigureElement>();
                    figure.transform.SetParent(set.transform, false);
                    (figure.squares, figure.circles, figure.triangles, figure.rectangles) = (c[0], c[1], c[2], c[3]);
                }
                set.AddComponent<ObjectSequence>();
            }
            // One controller per figure type 0 to 3. Each controller counts one kind.
            var controllers = Enumerable.Range(0, 4).Select(type => Host.Make<FigureStuffController>("controller" + type, c =>
            {
                c.figureType = (FigureStuffController.FigureType)type;
                c.moveDuration = 0.3f;
                var figure = new GameObject("figure");
                figure.transform.SetParent(c.transform, false);
                // The controller's figure gets an icon that holds a four-step "number" sequence.
                Plain("number", 4, default, Host.Sprite("icon", default, figure.transform).transform);
                figure.AddComponent<ObjectSequence>();
                c.numbersLadder = new GameObject("ladder");
                c.numbersLadder.transform.SetParent(c.transform, false);
                // The ladder sits 8 above its controller.
                c.numbersLadder.transform.localPosition = new Vector3(0, 8, 0);
                // Four buttons on the ladder at x -3, -1, 1 and 3. Each is a four-step sequence,
                // and its current index + 1 is the number it shows.
                c.squareButtonsSequence = Enumerable.Range(0, 4).Select(i =>
                    Plain("button", 4, new Vector3(i * 2 - 3, 8, 0), c.numbersLadder.transform)).ToArray();
                // Each button gets a collider so clicks can reach it.
                foreach (var button in c.squareButtonsSequence) button.gameObject.AddComponent<BoxCollider2D>();
            })).ToArray();
            var game = new GameObject("game").AddComponent<FigureStuffSequenceManager>();
            game.figureStuffControllers = controllers;
            game.figureSet_Sequence = sets.AddComponent<ObjectSequence>();
            game.toAsk = 3; // more pictures than sets: the sets are drawn again
            game.starsFXParticles = Host.Effect();
            game.goodFXClip = Host.Clip("good");
            game.badFXClip = Host.Clip("bad");
            game.lifeHud = Host.Lives(lives);
            return game;
        }

        /// <summary>The number button of the ladder shown (or a wrong number), once it takes clicks.</summary>
        static GameObject FigureNumber(FigureStuffSequenceManager game, bool wrong = false)
        {
            // Only the controller now interactable is asked; with none, the move waits.
            FigureStuffController c = game.figureStuffControllers.FirstOrDefault(x => Host.Get<bool>(x, "interactable"));
            if (c == null) return null;
            // FiguresCountArray is indexed by the figure type, and the count is the number to
            // click.
            int count = c.currentActivedElement.FiguresCountArray[(int)c.figureType];
            // A count of 3 picks the button whose current index is 2; "!= wrong" picks another
            // number.
            return c.squareButtonsSequence.First(b => (b.CurrentChildIndex + 1 == count) != wrong).gameObject;
        }

        [Fact]
        public void FigureStuffIsWonByCountingEveryKindOfFigure()
        {
            FigureStuffSequenceManager game = FigureScene(1);
            int clicks = 0;
            PlayUntilOver(() =>
            {
                GameObject next = FigureNumber(game);
                if (next != null) clicks++;
                return next;
            });
            Assert.Equal("c5o6g.mp4", Outcome());
            // 3 pictures times 4 kinds of figure = 12 clicks.
            Assert.Equal(12, clicks);
        }

        [Fact]
        public void FigureStuffIsLostByAWrongNumber()
        {
            FigureStuffSequenceManager game = FigureScene(1);
            Assert.True(Player.RunUntil(() => FigureNumber(game) != null, 5f));
            // With one life, one wrong number must end the game.
            Host.ClickOn(FigureNumber(game, wrong: true));
            Assert.Equal("c5o6b.mp4", Outcome());
        }
    }
}
