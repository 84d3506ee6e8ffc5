/*
 * Settings panel for quality level and two volume sliders. The first Activate runs Init, which
 * fetches the settings, looks up the Canvas and wires the buttons. Each Activate then loads the
 * current values into the controls. The arrow buttons move a pending quality index within
 * QualitySettings.names, and Apply writes it to the settings and QualitySettings and closes the
 * panel 0.1 s later. Slider changes write straight to the settings.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using SelbeRio.Interface;
using UnityEngine.Events;

namespace SelbeRio.Interface.UI
{
    public class SettingsCanvas : InterfaceCanvasElement
    {


        public Text qualityText;

        public Button[] qualityButtons;

        public Button applyButton;
        public Button closeButton;

        public Slider sfxVolumeSlider;
        public Slider voiceVolumeSlider;

        private SelbeRio.Data.ISettings settings;

        private bool initDone = false;

        private int currentQualityIndex;

        protected void Init()
        {
            settings = SelbeRio.Data.SettingsFactory.Settings;
            // Runs the base Awake so canvas is looked up before the panel is first shown.
            Awake();
            initDone = true;
            // Button 0 lowers the quality and button 1 raises it, so the array needs at least two
            // entries.
            qualityButtons[0].onClick.AddListener(delegate
            {
                changeQuality(-1);
            });
            qualityButtons[1].onClick.AddListener(delegate
            {
                changeQuality(1);
            });
            applyButton.onClick.AddListener(applyVisuals);
            closeButton.onClick.AddListener(closeMe);


        }

        public override void closeMe()
        {

            gameObject.SetActive(false);

            dispatchClosed();
        }


        private void applyVisuals()
        {
            // The close is scheduled first but runs 0.1 s later, after the quality change below
            // has been applied.
            Invoke("closeMe", 0.1f);
            if (currentQualityIndex != settings.QualityLevel)
            {
                settings.QualityLevel = currentQualityIndex;
                QualitySettings.SetQualityLevel(currentQualityIndex);
            }


        }

        private void changeQuality(int direction)
        {
            // With four levels at index 3, +1 gives 4, which is not below 4, so it is ignored; at
            // index 0, -1 is ignored too.
            if (currentQualityIndex + direction < 0 || currentQualityIndex + direction >= QualitySettings.names.Length)
                return;

            currentQualityIndex += direction;
            qualityText.text = QualitySettings.names[currentQualityIndex];


        }

        private void sfxVolumeChange(float newVolume)
        {
            settings.sfxVolume = newVolume;
        }

        private void voiceVolumeChange(float newVolume)
        {
            settings.voiceVolume = newVolume;
        }

        public override void Activate()
        {

            if (!initDone)
                Init();
            SelbeRio.Events.MouseEventProccessor.Instance.captureEvents = false;
            qualityText.text = settings.QualityLevelName;
            // The pending index starts from the level actually active in QualitySettings.
            currentQualityIndex = QualitySettings.GetQualityLevel();

            // Listeners are removed before the sliders take the stored values, so setting them
            // does not write back through the handlers, and repeated Activate calls do not stack
            // listeners.
            if (sfxVolumeSlider != null)
                sfxVolumeSlider.onValueChanged.RemoveAllListeners();

            if (voiceVolumeSlider != null)
                voiceVolumeSlider.onValueChanged.RemoveAllListeners();

            if (sfxVolumeSlider != null)
                sfxVolumeSlider.value = settings.sfxVolume;
            if (voiceVolumeSlider != null)
                voiceVolumeSlider.value = settings.voiceVolume;

            if (sfxVolumeSlider != null)
                sfxVolumeSlider.onValueChanged.AddListener(sfxVolumeChange);

            if (voiceVolumeSlider != null)
                voiceVolumeSlider.onValueChanged.AddListener(voiceVolumeChange);

            SelbeRio.Events.MouseEventProccessor.Instance.captureEvents = false;

            gameObject.SetActive(true);


        }


    }
}
