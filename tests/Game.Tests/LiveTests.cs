using System;
using System.Reflection;
using Cute;
using Stage;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    // The score of a live read through MusicScore and played out as LiveController's CreateKey
    // and judgement read it: keys born by time, long notes linked to the next key on their
    // lane, slides grouped, and a score that ends with a sync pair.
    public class LiveTests
    {
        private const string Score =
            "sec,type,startPos,finishPos,status,groupId\n" +
            "1.0,Normal,3,3,0,0\n" +
            "2.0,Long,1,1,0,0\n" +
            "2.0,Normal,5,5,0,0\n" +
            "3.0,Normal,1,1,2,1\n" +
            "3.5,Normal,2,2,2,1\n" +
            "4.0,Slide,3,3,0,2\n" +
            "4.5,Slide,3,4,0,2\n" +
            "5.0,Slide,4,5,1,2\n" +
            "5.0,SkillLimit\n" +
            "6.5,End\n";

        private static MusicScore Load(string text)
        {
            var score = new MusicScore();
            score.Parse(text);
            return score;
        }

        [Fact]
        public void KeysAreBornAsTheSongReachesThemAndALongNoteEndsAtTheNextKeyOnItsLane()
        {
            MusicScore score = Load(Score);
            Assert.Equal(8, score.notesCount);
            Assert.Equal(6.5f, score.endTime);
            Assert.Equal(5.0f, score.skillTimeLimit);

            // CreateKey takes keys until BornMusicKey gives null.
            Assert.Same(score.keys[0], score.BornMusicKey(1.9f, 1f));
            Assert.Null(score.BornMusicKey(1.9f, 1f));
            MusicScoreKey longStart = score.BornMusicKey(2.0f, 1f);
            MusicScoreKey syncPartner = score.BornMusicKey(2.0f, 1f);
            Assert.Null(score.BornMusicKey(2.0f, 1f));
            Assert.Equal(3, score.appearKeyIndex);
            Assert.Equal(1, longStart._sync);
            Assert.Equal(1, syncPartner._sync);
            Assert.Equal(0, score.keys[0]._sync);

            // Linked as CreateKey links an unlinked long key.
            Assert.False(longStart.IsLongStartKey());
            MusicScoreKey longEnd = score.FindEndLongPush(longStart._id);
            longStart._longPushPartnerId = longEnd._id;
            longEnd._longPushPartnerId = longStart._id;
            Assert.Same(score.keys[3], longEnd);
            Assert.True(longStart.IsLongStartKey());
            Assert.False(longEnd.IsLongStartKey());
            Assert.Equal((int)MusicScoreKey.eKeyStatus.FlickR, longEnd._status);

            // The flick arrow from the long end points to the next key of its group.
            Assert.Same(score.keys[4], score.SearchNextGroupKey(longEnd));
            Assert.Equal(4, score.GetMusicTimeNotesCount(3.0f));
        }

        [Fact]
        public void SlideKeysKnowTheirStartEndAndNeighboursAndAReplayClearsTheirJudgement()
        {
            MusicScore score = Load(Score);
            MusicScoreKey start = score.keys[5], middle = score.keys[6], end = score.keys[7];
            Assert.True(score.isExistSlideNote());
            Assert.True(score.IsStartSlideKey(2, start._id));
            Assert.True(score.IsFinishSlideKey(2, end._id));
            Assert.False(score.IsStartSlideKey(2, middle._id) || score.IsFinishSlideKey(2, middle._id));
            Assert.Null(score.GetPreSlideKey(start));
            Assert.Same(start, score.GetPreSlideKey(middle));
            Assert.Same(end, score.GetNextSlideKey(middle));
            Assert.Null(score.GetNextSlideKey(end));
            Assert.Same(end, score.GetEndSlideKey(start._id));
            Assert.Same(start, score.GetStartSlideKey(end));
            Assert.Equal(new[] { start, middle, end }, score.GetSlideGroupList(middle));
            Assert.False(score.IsStartSlideKey(1, score.keys[3]._id));

            score.SetSlideJudge(start);
            while (score.BornMusicKey(10f, 1f) != null) { }
            Assert.True(start._isSlideJudged);
            Assert.Equal(8, score.appearKeyIndex);

            score.InitScore();
            Assert.False(start._isSlideJudged);
            Assert.Equal(0, score.appearKeyIndex);
            Assert.Same(score.keys[0], score.BornMusicKey(1f, 1f));
        }

        [Fact]
        public void AScoreEndingWithASyncPairNamesBothLastKeysAndABadRowIsRefused()
        {
            MusicScore score = Load("sec,type,startPos,finishPos,status,groupId\n1,Normal,1,1,0,0\r\n2,Normal,2,2,0,0\r\n2,Normal,4,4,0,0\r\n");
            Assert.Equal(2, score.lastKeyId);
            Assert.Equal(1, score.lastSyncKeyId);
            // Without an End row the live ends at the last key, and skills have no limit.
            Assert.Equal(2f, score.endTime);
            Assert.Equal(float.MaxValue, score.skillTimeLimit);

            Assert.Equal(0, Load(Score).lastSyncKeyId);
            Assert.Throws<FormatException>(() => Load("header\n1,Hold,1,1,0,0\n"));
            Assert.Throws<FormatException>(() => Load("header\n1,Normal,1\n"));
        }

        // A party live hands each member's HP, vocal, dance and visual (as
        // WorkDataUtil.GetEventPartyParameter returns them) to the live's parameters.
        [Fact]
        public void APartyBonusKeepsDanceAndVisualInTheirOwnStats()
        {
            var param = new LiveCharacterParam();
            param.SetParamInBonus(1000, 300, 200, 100);
            Assert.Equal(200, param.dance);
            Assert.Equal(200, param.baseDance);
            Assert.Equal(100, param.visual);
            Assert.Equal(100, param.baseVisual);
        }
    }

    // A score loaded through MusicScore.LoadScore, judged by Note.CheckGrade at given times and
    // scored by LiveUtils.GetScore.
    [Collection("Engine")]
    public class LiveJudgeTests
    {
        [Fact]
        public void ScoreNotesAreGradedByTiming()
        {
            Engine.Reset();
            // The score is read from the app's own files, as ResourcesManager does with local asset bundles.
            CustomPreference.isLocalAssetBundles = true;
            var score = new MusicScore();
            try
            {
                Resources.Register("MusicScores/m005/m005_4", new TextAsset("h\n1.0,Normal,3,3,0,0\n3.0,Long,1,1,2,0\n"));
                new GameObject("rm").AddComponent<ResourcesManager>();
                score.LoadScore(5, 4);
            }
            finally
            {
                CustomPreference.isLocalAssetBundles = false;
            }
            var note = new GameObject("n").AddComponent<Note>();
            FieldInfo key = typeof(Note).GetField("_musicScoreKey", BindingFlags.NonPublic | BindingFlags.Instance);

            key.SetValue(note, score.keys[0]);
            Assert.Equal(Note.eGradeLevel.Perfect, note.CheckGrade(1.05f, 4));
            Assert.Equal(Note.eGradeLevel.Great, note.CheckGrade(0.93f, 4));
            Assert.Equal(Note.eGradeLevel.Nice, note.CheckGrade(1.09f, 4));
            Assert.Equal(Note.eGradeLevel.Bad, note.CheckGrade(1.12f, 4));
            Assert.Equal(Note.eGradeLevel.Miss, note.CheckGrade(1.2f, 4));

            // A flick or long key has the wider window.
            key.SetValue(note, score.keys[1]);
            Assert.Equal(Note.eGradeLevel.Great, note.CheckGrade(3.16f, 4));

            // The score of a grade, from the live's grade point and level (4 + 4 + 4 = 12) as
            // LiveController holds them; its Awake needs the whole live scene, so it is not woken.
            new GameObject("_System").AddComponent<TempData>();
            GameObject live = new GameObject("LiveController");
            live.SetActive(false);
            LiveController controller = live.AddComponent<LiveController>();
            typeof(SingletonMonoBehaviour<LiveController>).GetField("_instance", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, controller);
            controller.gradePoint = 100f;
            var detail = new WorkLiveDetailData.LiveDetailData();
            typeof(WorkLiveDetailData.LiveDetailData).GetField("_liveDetailData", BindingFlags.NonPublic | BindingFlags.Instance)
                .SetValue(detail, new MasterLiveDetail.LiveDetail(levelVocal: 4, levelDance: 4, levelVisual: 4));
            typeof(LiveController).GetField("_liveDetailData", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(controller, detail);

            // Level 12 scales by 12.5; a combo of 1 of 2 notes doubles, a broken combo gives 1.3.
            Assert.Equal(2500, LiveUtils.GetScore(score, Note.eGradeLevel.Perfect, 1f, 100000, LiveDefine.eLiveDifficulty.Master, 1, 1f));
            Assert.Equal(650, LiveUtils.GetScore(score, Note.eGradeLevel.Nice, 1f, 100000, LiveDefine.eLiveDifficulty.Master, 0, 1f));
            Assert.Equal(0, LiveUtils.GetScore(score, Note.eGradeLevel.Miss, 1f, 100000, LiveDefine.eLiveDifficulty.Master, 0, 1f));
        }

        // The slide judge lines that LiveController takes from its first note: CheckSlideNotePos
        // tries Perfect, Great, Nice, then Bad, so each line lies farther from the judge line than
        // the one before, Bad on the widest window as in CheckGrade.
        [Fact]
        public void SlideJudgeLinesWidenFromPerfectToBad()
        {
            Engine.Reset();
            var note = new GameObject("n").AddComponent<Note>();
            Note.eGradeLevel[] grades = { Note.eGradeLevel.Perfect, Note.eGradeLevel.Great, Note.eGradeLevel.Nice, Note.eGradeLevel.Bad };
            for (int difficulty = 1; difficulty <= 5; difficulty++)
            {
                for (int i = 1; i < grades.Length; i++)
                {
                    Assert.True(note.GetSlideNoteJudgePos(1f, difficulty, grades[i - 1]) < note.GetSlideNoteJudgePos(1f, difficulty, grades[i]), grades[i] + " at difficulty " + difficulty);
                }
            }
        }

        // LiveController.CheckButton judges the touchable note of the lane at the song's time,
        // and its CheckGrade counts the grade, the combo and the score. The live scene's gauges
        // and displays are plain components; the controller itself is not woken.
        [Fact]
        public void LiveControllerJudgesTapsAtTheSongTimeAndCountsGradesScoreAndCombo()
        {
            Engine.Reset();
            var score = new MusicScore();
            score.Parse("h\n1.0,Normal,2,2,0,0\n2.0,Normal,2,2,0,0\n3.0,Normal,1,1,0,0\n");
            TempData temp = new GameObject("_System").AddComponent<TempData>();
            Make<LocalData>();
            Make<TouchEventManager>();
            ((CriAtomSource)Get(Make<AudioManager>(), "_songSource")).Play("song");

            GameObject live = new GameObject("LiveController");
            live.SetActive(false);
            LiveController controller = live.AddComponent<LiveController>();
            typeof(SingletonMonoBehaviour<LiveController>).GetField("_instance", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, controller);
            controller.gradePoint = 100f;
            var detail = new WorkLiveDetailData.LiveDetailData();
            Set(detail, "_liveDetailData", new MasterLiveDetail.LiveDetail(difficultyType: 4, levelVocal: 4, levelDance: 4, levelVisual: 4));
            Set(controller, "_liveDetailData", detail);
            Set(controller, "_musicScore", score);
            Set(controller, "_totalAppear", 100000);
            Set(controller, "_hpGauge", Make<HpGauge>());
            ScoreGauge scoreGauge = Make<ScoreGauge>();
            Set(scoreGauge, "_numImages", new tk2dSprite[0]);
            Set(controller, "_scoreGauge", scoreGauge);
            Set(controller, "_comboDisplay", Make<ComboDisplay>());
            GradeEffect grade = Make<GradeEffect>();
            Set(grade, "_image", grade.gameObject.AddComponent<tk2dSprite>());
            Set(controller, "_grade", grade);
            NoteLine noteLine = Make<NoteLine>();
            for (int i = 0; i < 5; i++) noteLine.characterButtons[i] = Make<CharacterButton>();
            Set(controller, "_noteLine", noteLine);
            var notes = new System.Collections.Generic.List<Note>();
            for (int i = 0; i < 50; i++)
            {
                Note note = Make<Note>();
                MeshRenderer renderer = note.gameObject.AddComponent<MeshRenderer>();
                foreach (string name in new[] { "_noteRenderer", "_noteRightRenderer", "_noteMiddleRenderer", "_noteLeftRenderer" }) Set(note, name, renderer);
                notes.Add(note);
            }
            Set(controller, "_musicNotes", notes);
            for (int i = 0; i < 2; i++)
            {
                Set(notes[i], "_musicScoreKey", score.keys[i]);
                Set(notes[i], "_life", true);
            }

            Note hit;
            Set(controller, "_musicTime", 1.05f);
            Assert.Equal(Note.eGradeLevel.None, controller.CheckButton(0, CharacterButton.eButtonActionType.TouchDown, out hit));
            Assert.Equal(Note.eGradeLevel.Perfect, controller.CheckButton(1, CharacterButton.eButtonActionType.TouchDown, out hit));
            Assert.Same(notes[0], hit);
            Assert.False(hit.life);
            Assert.Equal(1, controller.combo);
            Assert.Equal(Note.eGradeLevel.None, controller.CheckButton(1, CharacterButton.eButtonActionType.TouchDown, out hit));

            // A Nice breaks the combo.
            Set(controller, "_musicTime", 2.09f);
            Assert.Equal(Note.eGradeLevel.Nice, controller.CheckButton(1, CharacterButton.eButtonActionType.TouchDown, out hit));
            Assert.Equal(0, controller.combo);
            Assert.Equal(1, (int)temp.liveTemp._perfect);
            Assert.Equal(1, (int)temp.liveTemp._nice);
            Assert.Equal(1, (int)temp.liveTemp._combo);
            // Level 12 and grade point 100: a Perfect at combo 1 of 3 notes gives 1750, the Nice 650.
            Assert.Equal(2400, (int)temp.liveTemp._score);
        }

        private static T Make<T>() where T : Component
        {
            return new GameObject(typeof(T).Name).AddComponent<T>();
        }

        private static FieldInfo Field(object target, string name)
        {
            Type type = target.GetType();
            while (type.GetField(name, BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance) == null) type = type.BaseType;
            return type.GetField(name, BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance);
        }

        private static object Get(object target, string name) { return Field(target, name).GetValue(target); }

        private static void Set(object target, string name, object value) { Field(target, name).SetValue(target, value); }
    }

    // The 3D stage's settings table and the sound options, as the live and the settings screen
    // use them.
    [Collection("Engine")]
    public class LiveStageAndSoundTests
    {
        // Director's first load step reads the settings table and takes the row of the live.
        [Fact]
        public void TheStageTakesTheCuttOfTheLiveFromTheSettingsTable()
        {
            Engine.Reset();
            Resources.Register("3d/Live/3d_live_data", new TextAsset(
                "id,cutt,debug_music_data_id\n1,cutt_0001,1001\n7,cutt_0007,1007\n"));
            new GameObject("ResourcesManager").AddComponent<ResourcesManager>();
            new GameObject("_System").AddComponent<TempData>().liveTemp._liveId = 7;
            Director director = new GameObject("Director").AddComponent<Director>();

            director.StartLoad1stResources();

            Assert.Equal(7, director.live3DSettings._id);
            Assert.Equal("cutt_0007", director.live3DSettings._cutt);
        }

        // The settings screen stores the levels and saves them; the options read back at the next
        // start apply them, and within a live the live levels apply.
        [Fact]
        public void SavedVolumesApplyAtTheNextStartAndTheLiveLevelsWithinALive()
        {
            Engine.Reset();
            GameObject system = new GameObject("_System");
            Cute.Toolbox.SavedataManager = system.AddComponent<Cute.SavedataManager>();
            LocalData.OptionData option = system.AddComponent<LocalData>().option;
            AudioManager audio = system.AddComponent<AudioManager>();
            option.bgmVolume = 3;
            option.muteVoice = true;
            option.bgmVolume_Live = 10;
            option.SaveVolumeSetting();
            option.bgmVolume = 7;
            option.muteVoice = false;

            option.Load();
            Assert.Equal(0.3f, Source(audio, "_bgmSource").volume, 3);
            Assert.Equal(0f, Source(audio, "_voiceSource").volume);

            audio.CheckSoundMode();
            audio.VolumeUpdate();
            Assert.Equal(1f, Source(audio, "_bgmSource").volume, 3);
            audio.ResetSoundMode();
            audio.VolumeUpdate();
            Assert.Equal(0.3f, Source(audio, "_bgmSource").volume, 3);
        }

        private static CriAtomSource Source(AudioManager audio, string name)
        {
            return (CriAtomSource)typeof(AudioManager).GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(audio);
        }
    }
}
