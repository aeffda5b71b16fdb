using Cute;
using Stage;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    // The settings pages: the sound quality saved is read back at the next start, and the notice page
    // tells the server its guerrilla flag before it keeps the flags.
    [Collection("Engine")]
    public class SettingsTests
    {
        // The scene at a start: the quality manager (its Start sets the levels from the saved data)
        // and the audio manager that the option load hands the volumes to.
        static LocalData.OptionData Start()
        {
            WorkData.SetUp();
            GameObject.Find("_System").AddComponent<QualityManager>();
            new GameObject("AudioManager").AddComponent<AudioManager>();
            Engine.Frame();
            return LocalData.instance.option;
        }

        // The volumes saved and applied are LiveStageAndSoundTests' part.
        [Fact]
        public void SoundQualityIsReadBackAfterARestart()
        {
            LocalData.OptionData option = Start();
            // The saved data outlives a test run: no quality saved yet.
            Toolbox.SavedataManager.DeleteKey("SOUNDQUALIY");
            // The quality page's radio at its first index (level 1).
            option.SetSoundQuality(0 + 1);
            option.Save();

            option = Start();
            Assert.Equal(QualityManager.SoundQualityLevel.Level_1, QualityManager.GetSoundQualityLevel());
            option.Load();
            Assert.Equal(1, (int)option.GetSoundQuality());
        }

        [Fact]
        public void NoticePageSendsTheGuerrillaFlagAndKeepsTheFlags()
        {
            LocalData.OptionData option = Start();
            option.isNoticeGuerrilla = true;
            option.isNoticeStamina = true;
            // The page as its prefab holds it, with the flags its InitParam reads from the option.
            GameObject page = new GameObject("NoticeSetting");
            page.SetActive(false);
            NoticeSetting notice = page.AddComponent<NoticeSetting>();
            Loopback.SetField(notice, "_scrollBar", page.AddComponent<UIScrollBar>());
            Loopback.SetField(notice, "_noticeGuerrillaButton", new GameObject("Guerrilla").AddComponent<StageButton2D>());
            Loopback.SetField(notice, "_noticeStaminaButton", new GameObject("Stamina").AddComponent<StageButton2D>());
            Loopback.SetField(notice, "_flagGuerrilla", true);
            Loopback.SetField(notice, "_flagStamina", true);
            page.SetActive(true);

            using (Loopback server = new Loopback(r => Loopback.Reply(1, "[]")))
            {
                notice.OnTouchNoticeGuerrilla();
                notice.OnTouchNoticeStamina();
                notice.OnPressOk();
                Loopback.RunUntil(() => server.requests.Count == 1 && !(bool)option.isNoticeGuerrilla, "the notice flags were not kept");
                Assert.Equal(0, (int)server.requests[0].body["notice"]);
            }
            Assert.False((bool)option.isNoticeStamina);
            Assert.Equal(0, Toolbox.SavedataManager.GetInt("NOTICE_GUERRILLA", 1));
        }
    }
}
