/*
 * Checks three visual effects in a freshly started player: a full-screen fade overlay that covers
 * and uncovers the camera view and reports each end state through FadeEvent, a particle prefab
 * clone that raises ParticleSystemDone once and is then destroyed, and floating text made at a
 * given point. Each test calls Host.Start first, then advances the clock with Player.RunFor and
 * reads state between runs.
 */
using System.Collections.Generic;
using SelbeRio.Events;
using SelbeRio.Visual;
using SelbeRio.Visual.FadeScreen;
using UnityEngine;
using Xunit;

namespace Program.Tests
{
    public class EffectsTests
    {
        [Fact]
        public void FadeInOutCoversTheScreenRaisesCoveredThenInvisibleAndKillFadeHoldsIt()
        {
            Host.Start();
            FadeScreen fade = FadeScreen.CreateFadeScreen(FadeState.INVISIBLE, "foreground9");
            SpriteRenderer overlay = fade.GetComponent<SpriteRenderer>();
            Assert.Equal("foreground9", overlay.sortingLayerName);
            Assert.Equal(0f, overlay.color.a);
            Camera cam = Camera.main;
            // The overlay must at least span the camera's view: an orthographic view is
            // orthographicSize*2 high, and that height times aspect wide.
            Assert.True(overlay.bounds.size.y >= cam.orthographicSize * 2 && overlay.bounds.size.x >= cam.orthographicSize * 2 * cam.aspect);

            var heard = new List<(FadeState state, float alpha, float time)>();
            // Each event records the overlay alpha and the clock at the moment it is raised, so
            // order, final alpha and timing can all be checked afterwards.
            fade.FadeEvent += (target, state) => heard.Add((state, overlay.color.a, Time.time));
            fade.FadeInOut(0.7f, 0.5f);
            Player.RunFor(0.35f);
            // Halfway through the 0.7 s fade in, the alpha should be near 0.5; the wide range
            // absorbs the frame step size.
            Assert.InRange(overlay.color.a, 0.3f, 0.7f);
            Player.RunFor(1f);

            Assert.Equal(2, heard.Count);
            Assert.Equal(FadeState.VISIBLE, heard[0].state);
            Assert.Equal(1f, heard[0].alpha);
            // The covered event comes when the 0.7 s fade in ends, counted from the fade's start
            // at about time zero.
            Assert.InRange(heard[0].time, 0.68f, 0.74f);
            Assert.Equal(FadeState.INVISIBLE, heard[1].state);
            Assert.Equal(0f, heard[1].alpha);

            // as before die(1): the screen stays covered and the stopped fade raises nothing more
            heard.Clear();
            fade.FadeInOut(0.5f, 0.5f);
            Player.RunFor(0.5f);
            fade.KillFade(FadeState.VISIBLE, false);
            Player.RunFor(1f);
            // Only one event is heard in this run, and the overlay stays fully opaque after the
            // kill.
            Assert.Single(heard);
            Assert.Equal(1f, overlay.color.a);
        }

        [Fact]
        public void ParticleEffectRaisesDoneOnceWhenItsParticlesDieThenIsGone()
        {
            Host.Start();
            GameObject prefab = Player.NewPrefab("StarsFX");
            ParticleSystemCleaner stars = prefab.AddComponent<ParticleSystemCleaner>();
            GameObject sparks = new GameObject("Sparks");
            sparks.transform.SetParent(prefab.transform);
            ParticleSystem ps = sparks.AddComponent<ParticleSystem>();
            ParticleSystem.MainModule main = ps.main;
            main.duration = 1f;
            main.startLifetime = 0.5f;

            // Running a second first puts the clone's start at about t = 1, so done is expected
            // near 1 + 1 s duration + 0.5 s lifetime = 2.5 s.
            Player.RunFor(1f);
            ParticleSystemCleaner clone = Object.Instantiate(stars, Vector3.zero, Quaternion.identity);
            var done = new List<(ParticleSystemEvent target, float time)>();
            clone.ParticleSystemDone += target => done.Add((target, Time.time));

            Player.RunFor(1.4f);
            Assert.Empty(done);
            Assert.True(clone != null);
            Player.RunFor(1f);

            Assert.Single(done);
            Assert.Same(clone, done[0].target);
            Assert.InRange(done[0].time, 2.48f, 2.55f);
            // Unity's overloaded == on a destroyed object compares equal to null, so this passes
            // once the clone is gone.
            Assert.True(clone == null);
            Assert.Null(GameObject.Find("StarsFX(Clone)"));
        }

        [Fact]
        public void FloatingTextRisesFromWhereItIsMade()
        {
            Host.Start();
            // makeFloatingText names its object floatingT, which is how the test finds it.
            FloatingText.makeFloatingText("+1", new Vector3(3, 2, 0), Color.white, "font");
            GameObject text = GameObject.Find("floatingT");
            Assert.Equal(new Vector3(3, 2, 0), text.transform.position);
            Assert.Equal("+1", text.GetComponent<TextMesh>().text);
        }
    }
}
