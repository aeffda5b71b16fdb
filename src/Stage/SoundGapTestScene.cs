/*
 * Sound test scene. On start it registers itself with the scene manager, saves the player's audio
 * options and forces both BGM and SE to be audible, then queues the test controller's asset
 * bundles and sounds and starts loading. When loading finishes the controller sets up the scene,
 * and the view start begins the test. Ending the view writes the saved options back and reapplies
 * the volumes.
 */
using System.Collections.Generic;

namespace Stage
{
    public class SoundGapTestScene : SceneBase
    {
        /// <summary>
        /// These hold the player's option values from before Start changes them; PrepareEndView
        /// writes them back.
        /// </summary>
        private int _bgmVolume;
        private int _seVolume;
        private bool _bgmMute;
        private bool _seMute;
        public SoundGapTestScene()
        {
        }

        void Awake()
        {
        }

        public override void Start()
        {
            base.Start();

            SingletonMonoBehaviour<SceneManager>.instance.SetSceneBase(this);
            SingletonMonoBehaviour<SceneManager>.instance.Next();

            List<string> asset_list = new List<string>();

            //サウンドテストではタップ音を！
            LocalData.OptionData option = SingletonMonoBehaviour<LocalData>.instance.option;
            _bgmVolume = option.bgmVolume;
            _seVolume = option.seVolume;
            _bgmMute = option.muteBgm;
            _seMute = option.muteSe;

            //音量、スピーカーの調整がおかしかったら直しちゃう。
            if (_bgmVolume == 0 || _bgmMute)
            {
                int volume = 7; //最大音量
                //タップSE音の音量があるなら、それを使う。
                if(_seVolume > 0 && _seMute == false)
                {
                    volume = _seVolume;
                }
                option.bgmVolume = volume;
                option.muteBgm = false;
            }
            // This test reads the saved fields, not the option, so it sees the original BGM value
            // and not the one just written above.
            if(_seVolume == 0 || _seMute)
            {
                int volume = 7; //最大音量
                //BGM音量があるなら、それを使う。
                if(_bgmVolume > 0 && _bgmMute == false)
                {
                    volume = _bgmVolume;
                }
                option.seVolume = volume;
                option.muteSe = false;
            }
            //設定を反映
            SingletonMonoBehaviour<AudioManager>.instance.VolumeUpdate();

            //リソースは通常のサウンドリストにいれた。
            SingletonMonoBehaviour<SoundGapTestController>.instance.MakeLoadAssetBundleList(ref asset_list);

            int max = 0;
            max = asset_list.Count; // リストの個数を数える変数
            for (int i = 0; i < max; i++)
            {
                SingletonMonoBehaviour<SceneManager>.instance.AddLoadResource(asset_list[i]);
            }

            // The same list is reused for sound names, so it is cleared first; otherwise bundle
            // names would also be queued as sounds.
            asset_list.Clear();

            SingletonMonoBehaviour<SoundGapTestController>.instance.MakeLoadSoundList(ref asset_list);

            // ロードする要素をシーンマネージャーに追加
            max = asset_list.Count; // リストの個数を数える変数
            for (int i = 0; i < max; i++)
            {
                SingletonMonoBehaviour<SceneManager>.instance.AddLoadSound(asset_list[i]);
            }
            // ローディング開始
            SingletonMonoBehaviour<SceneManager>.instance.StartLoad();
        }

        public override void ChangeView(StageSceneDefine.eViewId viewId)
        {
        }

        public override void PrepareEndView()
        {
            LocalData.OptionData option = SingletonMonoBehaviour<LocalData>.instance.option;
            option.bgmVolume = _bgmVolume;
            option.seVolume = _seVolume;
            option.muteBgm = _bgmMute;
            option.muteSe = _seMute;
            //設定を反映（念の為
            SingletonMonoBehaviour<AudioManager>.instance.VolumeUpdate();

            SingletonMonoBehaviour<SceneManager>.instance.EndView();
        }

        public override void FinishLoad()
        {
            // vSync is turned off so that the 60 fps targetFrameRate takes effect.
            UnityEngine.QualitySettings.vSyncCount = 0;
            UnityEngine.Application.targetFrameRate = 60;
            SingletonMonoBehaviour<SoundGapTestController>.instance.InitScene();
        }

        public override void StartViewProcess()
        {
            SingletonMonoBehaviour<SoundGapTestController>.instance.StartTest();
        }

        public override void OnPushOsBackKey()
        {
            base.OnPushOsBackKey();
            SingletonMonoBehaviour<SoundGapTestController>.instance.OnPushBackButton();
        }
    }


}
