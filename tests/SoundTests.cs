/*
 * Tests of SoundManager: clips are added to layers, played as audible sounds and tracked until
 * they end, stopped, reused from a pool, taken out of a layer and queued in playlists. Most tests
 * call SoundManager.reset first, so sounds from earlier tests are not counted. One test runs the
 * Init scene through GlobalInit to check that a saved SFX volume reaches the SoundManager of the
 * next scene.
 */
using SelbeRio.Interface;
using SelbeRio.Interface.Data;
using SelbeRio.Interface.Navigation;
using SelbeRio.Sound;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

namespace Program.Tests
{
    public class SoundTests
    {
        [Fact]
        public void SoundPlaysOnItsLayerUntilTheClipEndsAndStopAllStopsIt()
        {
            Host.Start();
            SoundManager.reset();
            SoundManager sm = SoundManager.getInstance();
            SoundClip voice = sm.addSound(Host.Clip("hello", 1f), SoundManager.VOICE);
            sm.Play(voice);
            Player.Step();
            Assert.True(sm.IsPlaying(voice));
            Assert.NotEmpty(sm.getAudibleSoundsByLayer(SoundManager.VOICE));
            Assert.Empty(sm.getAudibleSoundsByLayer(SoundManager.SFX));
            // The clip is 1 second long, so after 1.2 seconds it must have ended by itself.
            Player.RunFor(1.2f);
            Assert.False(sm.IsPlaying(voice));

            sm.Play(voice);
            Player.Step();
            Assert.True(sm.IsPlaying(voice));
            sm.StopAll();
            Assert.False(sm.IsPlaying(voice));
        }

        [Fact]
        public void TheSavedVolumesReachTheSoundManagerOfTheNextScene()
        {
            Host.Start("Init");
            Host.Product(product => product.VERSION_STRING = "1.0.0.0");
            // The volume is set before GlobalInit runs, and the manager of the next scene must
            // pick up 0.25 from the saved settings.
            SaveDataManager.getInstance().sfxVolume = 0.25f;
            GameObject loadingScreen = Player.NewPrefab("LoadingScreen");
            loadingScreen.AddComponent<LoadingScreen>();
            new GameObject("INIT").AddComponent<GlobalInit>().loadingScreenPrefab = loadingScreen;
            Player.Step();
            SoundManager first = SoundManager.getInstance();
            first.Play(first.addSound(Host.Clip("click"), SoundManager.SFX));
            // Waits up to 10 for the load to reach the VideoPlayer scene.
            Assert.True(Player.RunUntil(() => SceneManager.GetActiveScene().name == "VideoPlayer", 10f));

            SoundManager next = SoundManager.getInstance();
            // The new scene brings a new SoundManager instance, and the saved volume must still
            // apply to its SFX layer.
            Assert.NotSame(first, next);
            next.Play(next.addSound(Host.Clip("click"), SoundManager.SFX));
            Assert.Equal(0.25f, next.getAudibleSoundsByLayer(SoundManager.SFX)[0].ActualVolume);
        }

        [Fact]
        public void APlayedSoundIsListedOnceAndAPooledOneIsReusedWithoutDuplicates()
        {
            Host.Start();
            SoundManager.reset();
            SoundManager sm = SoundManager.getInstance();
            SoundClip click = sm.addSound(Host.Clip("click"));
            // With the third argument true, the same AudibleSound must come back after the first
            // play ends, and the list must again hold one entry, not two.
            AudibleSound first = sm.Play(click, sm.DefaultGameObject, true);
            Assert.Single(sm.getAudibleSounds());
            Player.RunFor(1f);
            Assert.Empty(sm.getAudibleSounds());
            Assert.Same(first, sm.Play(click, sm.DefaultGameObject, true));
            Assert.Single(sm.getAudibleSounds());
        }

        [Fact]
        public void PlayingAgainOrMovingAPausedSoundCompletesItOnceAtItsEnd()
        {
            Host.Start();
            SoundManager.reset();
            SoundManager sm = SoundManager.getInstance();
            AudibleSound sound = sm.Play(sm.addSound(Host.Clip("song", 1f)));
            int completed = 0;
            sound.SoundComplete += s => completed++;
            Player.RunFor(0.5f);
            // Playing again at 0.5 seconds must not restart the 1-second clip: by 1.2 seconds it
            // has completed exactly once.
            sound.Play();
            Player.RunFor(0.7f);
            Assert.Equal(1, completed);

            sound.Play();
            sound.Pause();
            // While paused, moving to 0.5 and running for 1 second must not complete it; after
            // Play, the remaining half second and a margin of 0.1 complete it a second time.
            sound.Position = 0.5f;
            Player.RunFor(1f);
            Assert.Equal(1, completed);
            sound.Play();
            Player.RunFor(0.6f);
            Assert.Equal(2, completed);
        }

        [Fact]
        public void AClipLeavesItsLayerAndAPlaylistJumpsBeforeItPlays()
        {
            Host.Start();
            SoundManager.reset();
            SoundManager sm = SoundManager.getInstance();
            SoundClip click = sm.addSound(Host.Clip("click"));
            // Setting ParentLayer to null must also remove the clip from the default layer.
            click.ParentLayer = null;
            Assert.Null(click.ParentLayer);
            Assert.False(sm.defaultLayer.hasSound(click));

            SoundPlaylist playlist = sm.createPlaylist(sm.addSounds(Host.Clips("note", 2)));
            // stopAndGoto(1) must start the playlist at its second clip, note1, with exactly one
            // audible sound for it.
            playlist.stopAndGoto(1);
            Assert.True(playlist.isPlaying);
            Assert.Single(sm.getAudibleSoundByName("note1"));
        }
    }
}
