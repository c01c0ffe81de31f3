/*
 * Settings window for graphics quality, frame rate and audio volume, each stored in PlayerPrefs.
 * Start wires one listener per toggle child, restores the saved levels and volumes (both
 * defaulting to 1) and selects the matching toggles. Choosing level 2 in either group asks for
 * confirmation first. Confirming saves the level and raises set_graphic_quality; cancelling
 * reselects the current toggle. Init applies the saved volumes without opening the window.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace Fish
{
    public class Setting : WindowBase
    {
        public UIToggleGroup groupQuality;
        public UIToggleGroup groupFPS;
        public Slider sliderMusic;
        public Slider sliderEffect;
        int currQualityLevel;
        int currFPSLevel;
        /// <summary>
        /// Pending choices awaiting confirmation, kept apart from the current levels so cancel can
        /// restore them.
        /// </summary>
        int nextQualityLevel=2;
        int nextFPSLevel=2;
        public static void Init()
        {
            float music = PlayerPrefs.GetFloat("music_volume", 1);
            float effect = PlayerPrefs.GetFloat("effect_volume", 1);
            Audio.SetMusicVolume(music);
            Audio.SetEffectVolume(effect);
        }
        private void Start()
        {
            groupQuality.Refresh();
            int childCount = groupQuality.transform.childCount;
            for (int i = 0; i < childCount; i++)
            {
                // A for loop shares one variable across iterations, so each lambda needs its own
                // copy, or every toggle would report childCount.
                int index = i;
                groupQuality.transform.GetChild(i).GetComponent<Toggle>().onValueChanged.AddListener((bool value) =>
                {
                    OnSelectQuality(index, value);
                });
            }
            int quality = PlayerPrefs.GetInt("quality_level", 1);
            // Set before SelectQuality, so the toggle change it fires matches the current level
            // and returns early, with no dialog and no save.
            currQualityLevel = quality;
            SelectQuality(quality);

            groupFPS.Refresh();
            childCount = groupFPS.transform.childCount;
            for (int i = 0; i < childCount; i++)
            {
                int index = i;
                groupFPS.transform.GetChild(i).GetComponent<Toggle>().onValueChanged.AddListener((bool value) =>
                {
                    OnSelectFPS(index, value);
                });
            }
            int fps = PlayerPrefs.GetInt("fps_level", 1);
            currFPSLevel = fps;
            SelectFPS(fps);

            float music = PlayerPrefs.GetFloat("music_volume", 1);
            float effect = PlayerPrefs.GetFloat("effect_volume", 1);
            Audio.SetMusicVolume(music);
            Audio.SetEffectVolume(effect);

            // Slider values are set before listeners are attached, so restoring them does not
            // write PlayerPrefs again.
            sliderMusic.value = music;
            sliderEffect.value = effect;
            sliderMusic.onValueChanged.AddListener(OnMusic);
            sliderEffect.onValueChanged.AddListener(OnEffect);
        }
        private void OnMusic(float v)
        {
            Audio.SetMusicVolume(v);
            PlayerPrefs.SetFloat("music_volume", v);
        }
        private void OnEffect(float v)
        {
            Audio.SetEffectVolume(v);
            PlayerPrefs.SetFloat("effect_volume", v);
        }
        private void SelectQuality(int index)
        {
            // A saved level beyond the child count leaves the toggles as they are.
            if (index < groupQuality.transform.childCount)
                groupQuality.transform.GetChild(index).GetComponent<Toggle>().isOn=true;
        }
        private void SelectFPS(int index)
        {
            if (index < groupFPS.transform.childCount)
                groupFPS.transform.GetChild(index).GetComponent<Toggle>().isOn = true;
        }

        private void OnSelectQuality(int index,bool isOn)
        {
            // Toggles turning off also call here and are ignored. Example: current level 1, the
            // player picks 2 and the dialog opens; cancel reselects 1, whose callback returns on
            // index == currQualityLevel.
            if (!isOn) return;
            if (index == currQualityLevel) return;
            nextQualityLevel = index;
            if (nextQualityLevel == 2)
            {
                MessageBox.Inst.Show(OnSetQualityOK, OnSetQualityCancel, "上调画质可能会造成手机发热、卡顿、掉帧的情况，确认调整吗？");
            }
            else
            {
                OnSetQualityOK();
            }
        }
        private void OnSelectFPS(int index, bool isOn)
        {
            if (!isOn) return;
            if (index == currFPSLevel) return;
            nextFPSLevel = index;
            if (nextFPSLevel == 2)
            {
                MessageBox.Inst.Show(OnSetFPSOK, OnSetFPSCancel, "上调帧率可能会造成手机发热、卡顿、掉帧的情况，确认调整吗？");
            }
            else
            {
                OnSetFPSOK();
            }
        }
        void OnSetQualityOK()
        {
            currQualityLevel = nextQualityLevel;
            PlayerPrefs.SetInt("quality_level", nextQualityLevel);
            EventCenter.Trigger("set_graphic_quality",currQualityLevel);
        }
        void OnSetQualityCancel()
        {
            SelectQuality(currQualityLevel);
        }

        void OnSetFPSOK()
        {
            currFPSLevel = nextFPSLevel;
            PlayerPrefs.SetInt("fps_level", nextFPSLevel);
            EventCenter.Trigger("set_graphic_quality", currFPSLevel);
        }
        void OnSetFPSCancel()
        {
            SelectFPS(currFPSLevel);
        }
        public void OnBtnProtocol()
        {
            Popup.Show("ui_base", "user_protocol");
        }
        public void OnBtnPrivacy()
        {
            Popup.Show("ui_base", "privacy");
        }
        public void OnBtnDeleteAccount()
        {
            Framework4Unity.Instance.sdkInterface.DeleteAccount();
        }
        

    }
}
