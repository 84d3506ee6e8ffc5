// Shared helpers for the tests: they play the host, as the Unity player would.
using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Program.Tests
{
    public static class Host
    {
        /// <summary>Starts a fresh player in the named scene with a main camera and a temporary home folder.</summary>
        public static void Start(string scene = "Init")
        {
            string home = Path.Combine(Path.GetTempPath(), "program-tests-home");
            Environment.SetEnvironmentVariable("HOME", home);
            Application.root = Path.Combine(home, "unity");
            Debug.echo = false;
            Debug.Lines.Clear();
            Player.Reset(scene);
            var cam = new GameObject("Main Camera") { tag = "MainCamera" };
            cam.transform.position = new Vector3(0, 0, -10);
            cam.AddComponent<Camera>();
        }

        /// <summary>A blank clip of the given length, as an imported sound would be.</summary>
        public static AudioClip Clip(string name, float seconds)
        {
            return AudioClip.Create(name, (int)(seconds * 44100), 1, 44100, false);
        }
    }
}
