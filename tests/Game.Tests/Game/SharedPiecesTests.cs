/*
 * Tests of the save data, the localized texts and the per-frame updates. Each test gets its own
 * PlayerPrefs file in the temp folder. The previous path is put back and the file deleted on
 * Dispose. Restart stands for a new start of the player: PlayerPrefs reload from the file and the
 * GlobalData and SaveDataManager singletons are disposed, so the test reads them afresh through
 * Instance. It runs in the constructor and in Dispose, so no test sees or leaves store state from
 * another.
 */
using System;
using System.IO;
using UnityEngine;
using Xunit;

namespace Game.Tests.Game
{
    /// <summary>The save data, the localized texts and the managed updates, through the game's own classes.</summary>
    public sealed class SharedPiecesTests : IDisposable
    {
        /// <summary>
        /// The GUID in the name keeps every test's file apart.
        /// </summary>
        readonly string m_prefsPath = Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid().ToString("N") + ".json");
        readonly string m_previousPrefsPath = PlayerPrefs.FilePath;

        public SharedPiecesTests()
        {
            PlayerLoopHost.Reset();
            PlayerPrefs.FilePath = m_prefsPath;
            Restart();
        }

        public void Dispose()
        {
            Restart();
            PlayerPrefs.FilePath = m_previousPrefsPath;
            File.Delete(m_prefsPath);
        }

        /// <summary>As a new start of the player: unsaved preferences are gone and the game's stores reload.</summary>
        static void Restart()
        {
            // Preferences reload before the stores are disposed, so the stores that read them next
            // see only what was saved.
            PlayerPrefs.Reload();
            GlobalData.Instance.Dispose();
            SaveDataManager.Instance.Dispose();
        }

        [Fact]
        public void NewSaveGetsTheDefaultsAndSavedDataReadsBackAfterARestart()
        {
            GlobalData data = GlobalData.Instance;
            // A new file counts as a first play. The defaults are level 0, the Mogu machine in use
            // and owned, ShellBall not owned, and the system language. The correction call keeps
            // Mogu because it is owned.
            Assert.True(SaveDataManager.Instance.IsFirstPlay());
            Assert.Equal(0, data.iGameLevel);
            Assert.Equal((int)eMachineType.Mogu, data.iMachineType);
            Assert.Equal(eShopItemState.Have, data.GetMachineState(eMachineType.Mogu));
            Assert.NotEqual(eShopItemState.Have, data.GetMachineState(eMachineType.ShellBall));
            Assert.Equal((int)Application.systemLanguage, data.iLanguage);
            data.CorrectCurrentMachineAndColorIfNotHave();
            Assert.Equal((int)eMachineType.Mogu, data.iMachineType);

            data.sPlayerName = "alice";
            data.iGold = 1500;
            data.fVolSE = 0.5f;
            // Two advances read back below as 2000, so each advance here adds 1000; that level
            // leaves RollerBattler unlocked.
            data.AdvanceGameLevel();
            data.AdvanceGameLevel();
            data.SetColorState(eMachineType.Mogu, eMachineColor.Red, eShopItemState.Have);
            data.SaveAll();
            // Set after SaveAll and never saved, so after the restart the gold reads back as 1500,
            // not 1.
            data.iGold = 1;
            Restart();

            data = GlobalData.Instance;
            Assert.False(SaveDataManager.Instance.IsFirstPlay());
            Assert.Equal("alice", data.sPlayerName);
            Assert.Equal(1500, data.iGold);
            Assert.Equal(0.5f, data.fVolSE);
            Assert.Equal(2000, data.iGameLevel);
            Assert.Equal(eShopItemState.Unlocked, data.GetMachineState(eMachineType.RollerBattler));
            Assert.Equal(eShopItemState.Have, data.GetMachineState(eMachineType.Mogu));
            Assert.Equal(eShopItemState.Have, data.GetColorState(eMachineType.Mogu, eMachineColor.Red));
        }

        [Fact]
        public void LocalizedTextIsJapaneseForJapaneseAndEnglishOtherwise()
        {
            Assert.Equal("ルームは既に存在します、入室してください。", LocalizedDataManager.GetText("err3", SystemLanguage.Japanese));
            Assert.Equal("The room already exists. Please join it.", LocalizedDataManager.GetText("err3", SystemLanguage.English));
            // Any language other than Japanese, here French, falls back to English.
            Assert.Equal("The room already exists. Please join it.", LocalizedDataManager.GetText("err3", SystemLanguage.French));
            GlobalData.Instance.iLanguage = (int)SystemLanguage.Japanese;
            // Without a language argument, the text follows GlobalData's iLanguage.
            Assert.Equal("ルームは既に存在します、入室してください。", LocalizedDataManager.GetText("err3"));
            Assert.Equal(string.Empty, LocalizedDataManager.GetText("no such id"));

            // The marker for a substituted string stays for the caller; the empty marker reads as nothing.
            Assert.Contains(LocalizedDataManager.TagReplace, LocalizedDataManager.GetText("sys55", SystemLanguage.English));
            // Inline JSON stands in for the text table, one entry with ID, JP and EN fields. The
            // finally block clears it so later lookups use the normal table.
            LocalizedDataManager.DebugJsonURLTextData = "{\"data\":[{\"ID\":\"x\",\"JP\":\"<tag:empty>\",\"EN\":\"x\"}]}";
            try
            {
                Assert.Equal(string.Empty, LocalizedDataManager.GetText("x", SystemLanguage.Japanese));
                Assert.Equal("x", LocalizedDataManager.GetText("x", SystemLanguage.English));
            }
            finally
            {
                LocalizedDataManager.DebugJsonURLTextData = null;
            }
        }

        [Fact]
        public void ManagedUpdatesRunEachFrameForEnabledBehavioursOnly()
        {
            BugFixWW running = new GameObject("running").AddComponent<BugFixWW>();
            BugFixWW disabled = new GameObject("disabled").AddComponent<BugFixWW>();
            disabled.enabled = false;
            GameObject inactive = new GameObject("inactive");
            BugFixWW onInactive = inactive.AddComponent<BugFixWW>();
            inactive.SetActive(false);

            // Each frame of an enabled BugFixWW moves its z by -3, so three frames give -9. A
            // disabled one stays at 0, and so does one on an inactive object.
            PlayerLoopHost.RunFrames(3);
            Assert.Equal(-9f, running.transform.localPosition.z);
            Assert.Equal(0f, disabled.transform.localPosition.z);
            Assert.Equal(0f, onInactive.transform.localPosition.z);

            running.enabled = false;
            disabled.enabled = true;
            // Switching takes effect on the next frame. The first keeps -9, and the newly enabled
            // one reaches -6 after two frames.
            PlayerLoopHost.RunFrames(2);
            Assert.Equal(-9f, running.transform.localPosition.z);
            Assert.Equal(-6f, disabled.transform.localPosition.z);
        }
    }
}
