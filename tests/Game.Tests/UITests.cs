using Stage;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    // The UI helpers: the line wrap of idol comments and the atlas resize of small builds.
    [Collection("Engine")]
    public class UITests
    {
        // A comment that says the same words again wraps into one line each, and none is lost.
        [Fact]
        public void LineHeadWrapKeepsRepeatedText()
        {
            Assert.Equal("ありがとう\nありがとう\nありがとう", StageUtil.LineHeadWrap("ありがとうありがとうありがとう", 5));
        }

        // An atlas with the resize script gets one half-size replacement, its borders halved too.
        [Fact]
        public void AtlasResizeMakesOneHalfSizeReplacement()
        {
            Engine.Reset();
            UIAtlas atlas = new GameObject("Atlas").AddComponent<UIAtlas>();
            atlas.spriteList.Add(new UISpriteData { name = "frame", width = 100, height = 40, borderLeft = 20 });
            atlas.gameObject.AddComponent<UIAtlasResize>();
            for (int i = 0; i < 4; i++) Engine.Frame();

            Assert.Equal(2, Object.FindObjectsOfType<UIAtlas>().Length);
            Assert.Equal(50, atlas.GetSprite("frame").width);
            Assert.Equal(10, atlas.GetSprite("frame").borderLeft);
        }
    }
}
