using UnityEngine;
using Xunit;

namespace Game.Tests.Player
{
    /// <summary>The options and the debug settings by taps on the player's touch screen: the language popup, the volume bar, the sliders and the debug screen's OnGUI confirm.</summary>
    public sealed class OptionsAndDebugByTapsTests : PlayerTest
    {
        /// <summary>
        /// Prefixes of the hub, the options menu and the debug screen objects, as they appear in
        /// tap commands and in screen dumps.
        /// </summary>
        const string Hub = "PlayerSceneMainNew/";
        const string Menu = "OptionSceneMain/Menu/";
        const string Debug = "DebugSettingsMain/";

        [Fact]
        public void PickingJapaneseInTheOptionsShowsMyRoomsHeaderInJapanese()
        {
            SavePlayer("Lingo", 1);
            using (StartAndWaitForTheTitle(out _))
            {
                // Opens the options through ButtonSet and dumps the screen, then selects index 0
                // of the language popup and goes back. The first dump lists Japanese then English
                // with English selected, so index 0 picks Japanese; the second dump shows the hub
                // header's label in sys1's Japanese text.
                string[] screens = Play("click " + Hub + "rootMenu/ButtonSet", "wait 200", "screen",
                    "select " + Menu + "PopupLanguage 0", "click " + Menu + "ButtonBack", "wait 200", "screen");
                Assert.Contains("  " + Menu + "PopupLanguage: popup \"English\" of [\"Japanese\", \"English\"]\n", screens[0]);
                Assert.Contains(Label(Hub + "uiHeader/WindowLife/ButtonAdReleased/LabelAdReleased", LocalizedDataManager.GetText("sys1", SystemLanguage.Japanese)), screens[1]);
            }
        }

        [Fact]
        public void SlidingTheMusicBarSetsThePlayingVolume_BackSavesIt()
        {
            SavePlayer("Volume", 1);
            using (StartAndWaitForTheTitle(out _))
            {
                string screen = Play("click " + Hub + "rootMenu/ButtonSet", "wait 200", "slide " + Menu + "SliderMusicVolume 0.4", "screen")[0];
                Assert.Contains("  " + Menu + "SliderMusicVolume: slider 0.4\n", screen);
                AudioSource music = SoundManager.Instance.transform.Find("BGM").GetComponent<AudioSource>();
                Assert.True(music.isPlaying);
                // Sliding to 0.4 sets the playing music source's volume at once.
                Assert.Equal(0.4f, music.volume);
                Play("click " + Menu + "ButtonBack", "wait 200");
                // Only after Back is the volume found saved, as fVolBGM in the JSON under the
                // "opt" key.
                Assert.Equal(0.4f, JsonUtility.FromJson<OptionData>(PlayerPrefs.GetString("opt")).fVolBGM);
            }
        }

        [Fact]
        public void TheDebugSliderShowsItsValue_ResetAllConfirmedOnItsOnGUIButtonBringsANewPlayersRegistration()
        {
            SavePlayer("Keeper", 1);
            // Starts directly on scene 5, the debug settings screen.
            using (StartAfresh(scene: 5))
            {
                string[] screens = Play("wait 2", "click " + Debug + "Tabs/ButtonInGame", "slide " + Debug + "MenuGO_InGame/SliderALONELerpValue 0.35", "screen",
                    "click " + Debug + "Tabs/ButtonSystem", "click " + Debug + "MenuGO_System/ButtonResetAll", "wait 2", "screen",
                    "click \"GUI/RESET ALL DATA?\"", "wait 2", "click " + Debug + "ButtonBack", "wait 300", "screen");
                Assert.Contains("  " + Debug + "MenuGO_InGame/SliderALONELerpValue: slider 0.35\n", screens[0]);
                // The slider's value shows in its text label with two decimals: 0.35 prints as
                // "0.35".
                Assert.Contains("  " + Debug + "MenuGO_InGame/TextALONELerpValue: label \"" + 0.35f.ToString("f2") + "\"\n", screens[0]);
                Assert.Contains("  \"GUI/RESET ALL DATA?\": button\n", screens[1]);
                // After the OnGUI confirm and Back, 300 frames reach the hub's first-play menu. No
                // GUI item is left in the dump, and the saved name is empty.
                Assert.Contains("  " + Hub + "firstPlayMenu/ButtonDecision: button\n", screens[2]);
                Assert.DoesNotContain("GUI/", screens[2]);
                Assert.Equal("", GlobalData.Instance.sPlayerName);
            }
        }
    }
}
