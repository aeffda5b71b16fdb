using Cute;
using Stage;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    // The game's own code on what the plug-in stand-ins give it: a sound cue that ends, and the anti-cheat text
    // values compared by their text.
    [Collection("Engine")]
    public class PlugInCallerTests
    {
        // A voice cue played through AudioManager ends (the sound stand-in gives every cue 3 seconds), and AudioManager
        // then calls the voice-end callback once, as the live's end voice and the tutorial wait for it.
        [Fact]
        public void AVoiceCueEndsAndCallsTheVoiceEndCallbackOnce()
        {
            Engine.Reset();
            AudioManager audio = new GameObject("AudioManager").AddComponent<AudioManager>();
            int ended = 0;
            Assert.True(audio.PlayVoice("chara_101.acb", "chara_101", "chara_101_01"));
            audio.callbackVoiceEnd = () => ended++;

            for (int i = 0; i < 60; i++) Engine.Frame();
            Assert.True(audio.isPlayingVoice());
            Assert.Equal(0, ended);

            for (int i = 0; i < 150; i++) Engine.Frame();
            Assert.False(audio.isPlayingVoice());
            Assert.Equal(1, ended);
        }

        // The title-call characters are kept as three-digit texts; a character already in the list is not added again.
        [Fact]
        public void ATitleCallCharacterIsSavedOnce()
        {
            Loopback.SetUpScene();
            Toolbox.SavedataManager.SetString("TITLE_CALL_CHARA", "007,120");
            LocalData.TitleCallCharacterSaveData titleCall = LocalData.instance.titleCallCharacterSaveData;
            titleCall.Load();
            titleCall.AddTitleCallChara(7);
            titleCall.AddTitleCallChara(45);
            titleCall.AddTitleCallChara(120);
            titleCall.Save();
            Assert.Equal("007,120,045", Toolbox.SavedataManager.GetString("TITLE_CALL_CHARA", ""));
        }
    }
}
