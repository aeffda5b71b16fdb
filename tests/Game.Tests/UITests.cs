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

        // A blit entry without an output texture and size bakes into a new texture of the
        // material's main texture size; an entry with its own output texture keeps it.
        [Fact]
        public void BlitRendererMakesTheMissingOutputAndKeepsTheSetOne()
        {
            Engine.Reset();
            Texture2D source = new Texture2D(8, 4);
            Material material = (Material)System.Activator.CreateInstance(typeof(Material), true);
            material.mainTexture = source;
            Texture2D output = new Texture2D(16, 16);
            Material other = (Material)System.Activator.CreateInstance(typeof(Material), true);
            BlitRenderer.BlitInfo made = new BlitRenderer.BlitInfo { _BlitMaterial = material };
            BlitRenderer.BlitInfo given = new BlitRenderer.BlitInfo { _BlitMaterial = other, _OutputTexture = output, _Width = 16, _Height = 16 };
            new GameObject("Blit").AddComponent<BlitRenderer>()._BlitInfo = new[] { made, given };
            Engine.Frame();

            Assert.Same(source, material.mainTexture);
            Assert.NotNull(made._OutputTexture);
            Assert.Equal(8, made._OutputTexture.width);
            Assert.Equal(4, made._OutputTexture.height);
            Assert.Same(output, given._OutputTexture);
        }
    }
}
