/*
 * Checks ScalePulser on a plain object: pulsing by 0.5 over 1 second must swing the x scale
 * between 1 and 1.5, and endPulsating must settle it back at Vector3.one within a second.
 */
using SelbeRio.Interface;
using UnityEngine;
using Xunit;

namespace Program.Tests
{
    public class TweenTests
    {
        [Fact]
        public void ScalePulserReachesItsAmountComesBackAndStopsAtTheOldScale()
        {
            Host.Start();
            var go = new GameObject("button");
            ScalePulser pulser = go.AddComponent<ScalePulser>();
            pulser.startPulsating(new Vector3(0.5f, 0.5f, 0), 1f);
            float max = 0f, min = 2f;
            for (int frame = 0; frame < 90; frame++)
            {
                Player.Step();
                max = Mathf.Max(max, go.transform.localScale.x);
                // The minimum counts only after frame 45, past the first peak, so it measures the
                // return to 1 rather than the starting scale.
                if (frame > 45) min = Mathf.Min(min, go.transform.localScale.x);
            }
            Assert.Equal(1.5f, max);
            Assert.Equal(1f, min);

            pulser.endPulsating();
            Player.RunFor(1f);
            Assert.Equal(Vector3.one, go.transform.localScale);
        }
    }
}
