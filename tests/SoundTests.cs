using SelbeRio.Sound;
using UnityEngine;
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
            Player.RunFor(1.2f);
            Assert.False(sm.IsPlaying(voice));

            sm.Play(voice);
            Player.Step();
            Assert.True(sm.IsPlaying(voice));
            sm.StopAll();
            Assert.False(sm.IsPlaying(voice));
        }
    }
}
