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
    }
}
