/*
 * Checks audio, hotkey, dialog and anchor code on the already started game shared by the
 * StartedGame collection, mostly by stepping it with StartedGame.Play until a condition holds or a
 * time runs out. Tests touch shared state such as the mute flag, playing sounds and open panels,
 * and put it back with StopAudio, SetMusicMute(false) in a finally, or Hide.
 */
using UnityEngine;
using Xunit;

namespace Game.Tests.Started
{
    /// <summary>Settings, hotkeys and dialogs, as a user uses them on the started game.</summary>
    [Collection("StartedGame")]
    public class SettingsTests : StartedGameTest
    {
        /// <summary>
        /// The game comes from the collection fixture, so every test here runs on the same started
        /// instance.
        /// </summary>
        public SettingsTests(StartedGame game) : base(game) { }

        [Fact]
        public void SavedVolumesComeBackAndTheMusicFadesInToThemAndTheSoundSliderSetsThem()
        {
            // Saved before this start (StartedGame): the battle music fades in to the table's 0.8 times 0.5.
            Assert.Equal(0.5f, AudioManager.instance.musicFactor);
            Assert.Equal(0.6f, AudioManager.instance.soundFactor);
            var bgm = AudioManager.instance.GetBgmAudioCtrlerByIndex(0).audioSource;
            // Play returns once the fading volume is within 0.001 of 0.4, or after 3 s, and a
            // failure message carries the volume it reached.
            Assert.True(StartedGame.Play(3f, () => bgm.isPlaying && Mathf.Abs(bgm.volume - 0.4f) < 0.001f), bgm.volume.ToString());

            // The pause panel's sound slider, moved twice, sets a playing sound to its table volume times the last value.
            AudioManager.instance.Play("fish_add_spd.ogg", true);
            AudioSource playing = null;
            // The source is found by clip name among all AudioSources; the clip name has no .ogg
            // extension, unlike the name passed to Play.
            Assert.True(StartedGame.Play(1f, () => (playing = System.Array.Find(Object.FindObjectsOfType<AudioSource>(),
                a => a.isPlaying && a.clip != null && a.clip.name == "fish_add_spd")) != null));
            // The click at (50, 670) must hit something, and the following 0.2 s lets the pause
            // panel appear under pause_Panel.
            Assert.True(UICamera.Click(new Vector3(50, 670)));
            StartedGame.Play(0.2f);
            var pause = GlobalObjs.s_curMainPanel.transform.Find("pause_Panel/BFPausePanel(Clone)").GetComponent<PrefabSlot>();
            var sound = pause.GetObj<OptionSettingSilder>("sound").GetComponent<UISlider>();
            // Two moves in a row: the playing volume must follow the last value, checked to three
            // decimals.
            sound.value = 0.5f;
            sound.value = 0.8f;
            Assert.Equal(0.8f, playing.volume, 3);
            UICamera.Click(pause.GetObj<Component>("continue").gameObject);
            AudioManager.instance.StopAudio("fish_add_spd.ogg", false);

            // An opponent's sound plays at the opponent factor, 0.5, of the same volume.
            AudioManager.instance.PlayWithDelay(0f, "fish_add_spd.ogg", true, true);
            Assert.True(StartedGame.Play(1f, () => System.Array.Exists(Object.FindObjectsOfType<AudioSource>(),
                a => a.isPlaying && a.clip != null && a.clip.name == "fish_add_spd" && Mathf.Abs(a.volume - 0.4f) < 0.001f)));
            AudioManager.instance.StopAudio("fish_add_spd.ogg", false);
        }

        [Fact]
        public void MusicStartedWhileMutedIsSilentAndATrackFadedOutNamesItself()
        {
            // Channel 3 is watched, and the mute is lifted in finally so a failing assert cannot
            // leave the shared game muted.
            var channel = AudioManager.instance.GetBgmAudioCtrlerByIndex(3);
            AudioManager.instance.SetMusicMute(true);
            try
            {
                AudioManager.instance.PlayBg("bgm_battle.ogg", 0.1f, true);
                Assert.True(StartedGame.Play(1f, () => channel.isPlaying));
                StartedGame.Play(0.3f);
                // After 0.3 s the 0.1 s fade-in is over, so a volume still at 0 shows the mute
                // held and not an unfinished fade.
                Assert.Equal(0f, channel.audioSource.volume);
            }
            finally
            {
                AudioManager.instance.SetMusicMute(false);
            }

            string stopped = null;
            // The callback gets the track's name once its 0.1 s fade-out ends.
            AudioManager.instance.StopBg("bgm_battle.ogg", 0.1f, name => stopped = name);
            Assert.True(StartedGame.Play(1f, () => stopped != null));
            Assert.Equal("bgm_battle.ogg", stopped);
        }

        [Fact]
        public void F4OpensTheGmPanelWhoseDialogHasTheSizeAskedForAndItsPictures()
        {
            // The key is held for exactly one 1/30 s frame, so a single press opens the panel.
            Input.SetKey(KeyCode.F4, true);
            StartedGame.Play(1 / 30f);
            Input.SetKey(KeyCode.F4, false);
            var gm = Object.FindObjectOfType<GMPanel>();
            Assert.NotNull(gm);
            var frame = gm.transform.Find("parentPanel/standerDlgparent/Bg").GetComponent<UISprite>();
            // The frame must be 800 by 600 and centred on its parent, and m_game.Count must find
            // no missing-atlas message.
            Assert.Equal(new Vector2(800, 600), new Vector2(frame.width, frame.height));
            Assert.Equal(Vector3.zero, frame.transform.localPosition);
            Assert.Equal(0, m_game.Count("can not find pic atlas"));
            gm.Hide();
        }

        [Fact]
        public void AScreenAnchorPlacesAtACornerOfTheScreen()
        {
            var at = ScreenAnchor.GetAnchorPos(ScreenAnchor.ScreenAnchorType.TopRight, new Vector3(-10, -20, 0), GlobalObjs.s_gamePanel);
            // TopRight adds the offset to half the screen size: on an 800 by 600 screen with
            // offset (-10, -20) the point is (390, 280, 0).
            Assert.Equal(new Vector3(Screen.width / 2f - 10, Screen.height / 2f - 20, 0), at);
        }
    }
}
