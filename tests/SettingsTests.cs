/*
 * Tests of the saved settings: a SaveDataManager, reached through SettingsFactory, writes a
 * settings file in a test folder under My Documents, and a new manager reads it back. Restart
 * empties the private static instance field by reflection, so getInstance builds a fresh manager
 * as if the program had started again. The first test checks defaults, change events, rejected
 * values and the read-back. The second starts from an older file and checks that its values stay,
 * new keys get their defaults, and the file is rewritten with the newer version.
 */
using System;
using System.IO;
using System.Reflection;
using SelbeRio.Data;
using SelbeRio.Interface;
using SelbeRio.Interface.Data;
using SelbeRio.Sound;
using UnityEngine;
using Xunit;

namespace Program.Tests
{
    public class SettingsTests
    {
        const string Folder = "SettingsTests";

        /// <summary>A fresh start: the product config names the save file, no settings are saved yet.</summary>
        static string Start()
        {
            Host.Start();
            ProductConfig config = new GameObject("Config").AddComponent<ProductConfig>();
            config.SAVEFILE_FOLDER_NAME = Folder;
            config.SETTINGS_FILE_NAME = "settings.sav";
            string folder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments, Environment.SpecialFolderOption.DoNotVerify), Folder);
            if (Directory.Exists(folder)) Directory.Delete(folder, true);
            // SoundManager is reset as well, because a volume change is expected to reach its SFX
            // layer.
            SoundManager.reset();
            return Path.Combine(folder, "settings.sav");
        }

        /// <summary>Starts the program again: a new SaveDataManager reads the saved file.</summary>
        static ISettings Restart()
        {
            // With the static field set to null, the next getInstance creates a new manager that
            // loads whatever file is on disk.
            typeof(SaveDataManager).GetField("instance", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
            SettingsFactory.setSettingsReference(SaveDataManager.getInstance());
            return SettingsFactory.Settings;
        }

        [Fact]
        public void SettingsSavedByOneManagerAreReadBackByTheNextAndABadVolumeIsRefused()
        {
            string file = Start();
            ISettings settings = Restart();
            // With no file yet, the new manager must write one at once, holding defaults such as a
            // background volume of 0.126.
            Assert.True(File.Exists(file));
            Assert.Equal(0.126f, settings.backgroundVolume);
            Assert.Equal(QualitySettings.GetQualityLevel(), settings.QualityLevel);
            Assert.False(settings.playedIntro);

            int changes = 0;
            settings.SettingsChanged += delegate { changes++; };
            settings.sfxVolume = 0.3f;
            settings.voiceVolume = 0.45f;
            settings.QualityLevel = 1;
            settings.playedIntro = true;
            // Each of the four setters must raise SettingsChanged once.
            Assert.Equal(4, changes);
            Assert.Equal(0.3f, SoundManager.getInstance().getLayerByName("SFX").Volume);
            // A volume above 1 and a quality level equal to the length of QualitySettings.names,
            // one past the last level, must both throw.
            Assert.Throws<Exception>(() => settings.sfxVolume = 1.5f);
            Assert.Throws<Exception>(() => settings.QualityLevel = QualitySettings.names.Length);

            ISettings next = Restart();
            Assert.NotSame(settings, next);
            Assert.Equal(0.3f, next.sfxVolume);
            Assert.Equal(0.45f, next.voiceVolume);
            Assert.Equal(0.126f, next.backgroundVolume);
            Assert.Equal(1, next.QualityLevel);
            // The name read back for quality level 1 must be Low.
            Assert.Equal("Low", next.QualityLevelName);
            Assert.True(next.playedIntro);
        }

        [Fact]
        public void AnOldSettingsFileKeepsItsValuesAndGainsTheNewOnes()
        {
            string file = Start();
            Directory.CreateDirectory(Path.GetDirectoryName(file));
            // A version 5 file that sets two values and carries an extra RESOLUTION key.
            File.WriteAllText(file, "{ \"VERSION\": 5, \"SFX_VOLUME\": 0.25, \"PLAYED_INTRO\": true, \"RESOLUTION\": \"1280x720\" }");

            ISettings settings = Restart();
            Assert.Equal(0.25f, settings.sfxVolume);
            Assert.True(settings.playedIntro);
            Assert.True(settings.promptForUpdate);
            Assert.False(settings.AcceptedPrivacyPolicy);
            // Spaces are removed before the check so it holds however the rewritten JSON is
            // spaced; the file must now say version 8.
            Assert.Contains("\"VERSION\":8", File.ReadAllText(file).Replace(" ", ""));
        }
    }
}
