/*
 * Hands the story over to a live performance. ExecCommand only opens the live popup and leaves the
 * command open. SkipLive completes it and continues the story. ChangeLiveScene instead stores the
 * live setup in TempData, including where the story should resume, and changes view through
 * settings popups.
 */
using UnityEngine;
using Stage;

namespace Story
{
	namespace Command
	{
		public class Live : Base
		{
            public Live()
			{

			}


			public override bool OnTouchDelegate()
			{
				return true;
			}


			public override void ExecCommand()
			{
				
				Manager.Instance.SetTouchDelegate(OnTouchDelegate);
				
				Manager.Instance.OpenLivePopup();

			}


            /// <summary>
            /// Completes without starting a live, so the story moves to its next command.
            /// </summary>
            public void SkipLive()
            {
                OnCompleteCommand();
            }


            public void ChangeLiveScene()
            {
                Stage.MasterDataManager masterDataManager = Stage.MasterDataManager.instance;
                Stage.TempData tmpData = Stage.TempData.instance;

                // Arguments: live ID, difficulty, five card IDs in positions 2 to 6, and an
                // optional audience flag in position 7.
                tmpData.liveTemp._liveId = System.Int32.Parse(_args[0]);
                tmpData.liveTemp._selectDifficulty = (LiveDefine.eLiveDifficulty)int.Parse(_args[1]);

                LiveDefine.eLiveDifficulty difficulty;

                // MV difficulty looks up the Debut chart and selects music-video play mode. Every
                // other difficulty uses its own chart in story play mode.
                if (tmpData.liveTemp._selectDifficulty == LiveDefine.eLiveDifficulty.MV)
                {
                    difficulty = LiveDefine.eLiveDifficulty.Debut;
                    tmpData.liveTemp._playMode = Stage.TempData.LiveTempData.eLivePlayMode.commu_musicvideo;
                }
                else
                {
                    difficulty = tmpData.liveTemp._selectDifficulty;
                    tmpData.liveTemp._playMode = Stage.TempData.LiveTempData.eLivePlayMode.commu;
                }
                tmpData.liveTemp._liveDetailId = masterDataManager.masterLiveData.dictionary[tmpData.liveTemp._liveId].GetDifficulty(difficulty);

                const int MEMBER_COUNT = 5;
                // The field is put back to the array reference it held before the loop, after the
                // five SetUnitCardData calls.
                WorkCardData.CardData[] unitCard = tmpData.liveTemp._unitCardData; // リスペクトカード用にキャシュ
                for (int i = 0; i < MEMBER_COUNT; i++)
                {
                    int argNum = i + 2;
                    tmpData.liveTemp.SetUnitCardData(i, int.Parse(_args[argNum]));
                }
                
                tmpData.liveTemp._unitCardData = unitCard;

                bool isAudience = false;
                // Audience mode is read only when there are exactly eight arguments, and only the
                // exact text "true" enables it.
                if (_args.Length == 8)
                {
                    // 最後は観客で参加するかどうか
                    isAudience = (_args[7] == "true") ? true : false;
                }
                tmpData.liveTemp._isAudience = isAudience;

                SceneManager sceneManager = Stage.SceneManager.instance;
                AudioManager.instance.StopStory();

                // 品質設定ポップアップ表示
                sceneManager.OpenQualitySettingPopup(null, null, () =>
                {
                    // MV時はライブ設定ポップアップ表示
                    if (tmpData.liveTemp._selectDifficulty == LiveDefine.eLiveDifficulty.MV)
                    {
                        sceneManager.ResetLiveSettingPopup();
                        sceneManager.OpenLiveSettingPopup((int)tmpData.liveTemp._liveDetailId, null, null, () =>
                        {
                            // ライブの選択画面へ
                            sceneManager.ChangeView(StageSceneDefine.eViewId.Live_Single, false);
                        }, SettingPopup.eDispSettingType.Normal, true);
                    }
                    else
                    {
                        // ライブの選択画面へ
                        sceneManager.ChangeView(StageSceneDefine.eViewId.Live_Single, false);
                    }                    
                });
                // Runs right after the popup opens, before its callback. It records the index of
                // the command after this one.
                TempData.instance.storyTemp.currentCommandIndex = _index + 1;
            }
        } //end class Live
		
	} //end namespace Command
	
} //end namespace Story
