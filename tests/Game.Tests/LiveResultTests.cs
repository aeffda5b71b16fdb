using System.Collections.Generic;
using Stage;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    // The live result's number counters, as the result panels start them.
    [Collection("Engine")]
    public class LiveResultTests
    {
        // The EXP counter counts linearly when the gain spans levels; a range under 10 still
        // counts to its end.
        [Fact]
        public void ALinearCountOverARangeUnderTenReachesItsEnd()
        {
            Engine.Reset();
            LiveResultTextAnime counter = Prefab.Make<LiveResultTextAnime>("ExpText");
            counter.Init();
            counter.startValue = 100;
            counter.finishValue = 105;
            counter.animeType = LiveResultTextAnime.eAnimeType.linear;
            bool finished = false;
            counter._callBackFinishAnimation = () => finished = true;
            counter.StartAnime();
            for (int i = 0; i < 5; i++) Engine.Frame();

            Assert.True(finished);
            Assert.Equal(105, counter.nowValue);
        }

        // The evaluation panel's counters tell the panel once, when the last of the seven ends: a
        // skip after the five judgement counts have finished, while combo and score still count,
        // does not count those five again.
        [Fact]
        public void ASkipAfterTheJudgementCountsFinishedTellsThePanelOnce()
        {
            WorkScene.SetUp().liveDetailData.dicitionary[0] = new WorkLiveDetailData.LiveDetailData();
            new GameObject("AudioManager").AddComponent<AudioManager>();
            TempData.LiveTempData live = TempData.instance.liveTemp;
            live._perfect = 3;
            live._great = 2;
            live._nice = 1;
            live._combo = 500;
            live._score = 123456;
            // The panel's text part as its prefab holds it, with its five judgement counters.
            LiveResultEvaluationText text = Prefab.Make<LiveResultEvaluationText>("EvaluationText");
            foreach (Stage.LiveResultTextAnime counter in text.GetComponentsInChildren<Stage.LiveResultTextAnime>(true)) Prefab.Fill(counter);
            List<Stage.LiveResultTextAnime> judgements = new List<Stage.LiveResultTextAnime>();
            for (int i = 0; i < 5; i++) judgements.Add(Prefab.Make<Stage.LiveResultTextAnime>("Judgement" + i));
            Loopback.SetField(text, "_evaluationTextList", judgements);
            text.Init();
            int told = 0;
            text._callBackFinishAnimation = () => told++;

            text.StartEvaluationAnimation();
            for (int i = 0; i < 10; i++) Engine.Frame();
            Assert.Equal(3, judgements[0].nowValue);
            text.StartComboAnimation();
            text.StartScoreAnimation();
            Assert.Equal(0, told);

            text.ForceFinishAnimation();
            Assert.Equal(1, told);
        }
    }
}
