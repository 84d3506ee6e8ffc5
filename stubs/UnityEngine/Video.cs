// Stand-in for the Unity engine's video module: a VideoPlayer that shows nothing. No movie files
// ship, so every movie lasts VideoPlayer.movieLength seconds (UNITY_STUB_MOVIE_SECONDS, default 3).
using System;
using System.Collections.Generic;

namespace UnityEngine.Video
{
    public class VideoPlayer : Behaviour
    {
        public static float movieLength = float.TryParse(Environment.GetEnvironmentVariable("UNITY_STUB_MOVIE_SECONDS"), out float s) ? s : 3f;
        static readonly List<VideoPlayer> s_Playing = new List<VideoPlayer>();

        public delegate void EventHandler(VideoPlayer source);
        public event EventHandler loopPointReached;

        [SerializeField] public string url = "";
        [SerializeField] public bool isLooping;
        bool m_Playing;

        public bool isPlaying { get { return m_Playing && !m_Destroyed; } }
        public double time { get; set; }
        public double length { get { return movieLength; } }

        public void Play()
        {
            if (time >= length) time = 0;
            m_Playing = true;
            if (!s_Playing.Contains(this)) s_Playing.Add(this);
            Debug.Log("[video] " + url);
        }

        public void Pause() { m_Playing = false; }

        public void Stop() { m_Playing = false; time = 0; }

        /// <summary>Advances every playing movie; at its end it raises loopPointReached and stops unless it loops.</summary>
        internal static void Advance(float dt)
        {
            foreach (VideoPlayer p in s_Playing.ToArray())
            {
                if (!p.isPlaying) { s_Playing.Remove(p); continue; }
                if (!p.isActiveAndEnabled) continue;
                p.time += dt;
                if (p.time < p.length) continue;
                if (p.isLooping) p.time -= p.length;
                else { p.time = p.length; p.m_Playing = false; s_Playing.Remove(p); }
                p.loopPointReached?.Invoke(p);
            }
        }
    }
}
