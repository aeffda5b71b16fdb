/*
 * Handles taps during the evolution animation. EvolutionAnime supplies the motion, the latest SE
 * index and the status. At status 0 (item phase), a tap stops the recorded SE, sets status 2 and
 * jumps the motion to "end". At any other status, a tap stops the SE and any voice, then changes
 * view to the tutorial, the gallery detail or the member evolution screen. The registered action
 * runs after every tap.
 */
using UnityEngine;

using System;

namespace Stage
{
	/// <summary>
	/// 進化アニメのボタンアクション
	/// </summary>
	public class EvolutionAnimeSkipButton : MonoBehaviour
	{
		/// <summary>
		/// Invoked after either branch of OnClick when it is set.
		/// </summary>
		public Action action;

		/// <summary>
		/// 0 means no SE has been recorded, so the item-phase branch skips StopSe.
		/// </summary>
		private int						_seIndex					= 0;
		private MELVEFEN.Main.FlMotion	_motion						= null;
		/// <summary>
		/// 0 means the item phase; any other value means the change phase.
		/// </summary>
		private int						_animeStatus				= 0;
		/// <summary>
		/// Must match the "end" label EvolutionAnime hooks, or skipping would miss the status
		/// callback.
		/// </summary>
		private const string CHANGE_START		= "end";			// アニメステータス

		/// <summary>
		/// アニメーションモーションをセット
		/// </summary>
		public void SetMotion(MELVEFEN.Main.FlMotion motion)
		{
			this._motion = motion;
		}

		/// <summary>
		/// 再生しているSE
		/// </summary>
		public void SetSe(int seIndex)
		{
			this._seIndex = seIndex;
		}

		/// <summary>
		/// エボリューションタッチステータス
		/// </summary>
		public void SetStatus(int status)
		{
			this._animeStatus = status;
		}

		/// <summary>
		/// 演出をスキップし次の画面へ遷移
		/// </summary>
		private void OnClick()
		{
			// First tap during the item phase.
			if(this._animeStatus == 0)
			{
				// アイテム落下演出中にタッチした時はSEを停止し変化演出へ入る
				if(this._seIndex != 0)
				{
					SingletonMonoBehaviour<AudioManager>.instance.StopSe(this._seIndex);
				}

				// Set before the jump, so a second tap leaves the view even before the "end"
				// callback has run.
				this._animeStatus = 2;
				this._motion.SetMotionPlay(CHANGE_START);
			}
			else
			{
				// 変化演出中はSE停止し遷移
				SingletonMonoBehaviour<AudioManager>.instance.StopSe(this._seIndex);
				
				// 再生中のvoiceを停止
				if(SingletonMonoBehaviour<AudioManager>.instance.isPlayingVoice() == true)
				{
					SingletonMonoBehaviour<AudioManager>.instance.StopVoice();
				}
				
				// チュートリアル進化演出用の一時データ
				TempData.EvolutionTutorialTempData tutoTemp = SingletonMonoBehaviour<TempData>.instance.evolutionTutorialTemp;
				// The tutorial step is saved before the view changes.
				if(tutoTemp.tutorialFlag == true) // チュートリアル中はステップを進めてチュートリアル画面へ
				{
					LocalData.TutorialData tutorialData = SingletonMonoBehaviour<LocalData>.instance.tutorialData;
					tutorialData.step = TutorialDefine.eTutorialStep.StoryEvolutionIdol;
					tutorialData.Save();
					SingletonMonoBehaviour<SceneManager>.instance.ChangeView(StageSceneDefine.eViewId.Tutorial, false);
				}
				else
				{
					// ギャラリーからの再生時はフラグを戻してギャラリー詳細へ
					TempData.EvolutionTempData data = SingletonMonoBehaviour<TempData>.instance.evolutionTemp;
					if(data.galleryAnime == true)
					{
						// The flag is cleared so a later evolution is not sent back to the
						// gallery.
						data.galleryAnime = false;
						SingletonMonoBehaviour<SceneManager>.instance.ChangeView(StageSceneDefine.eViewId.IdolGalleryDetail, false);
					}
					else
					{
						SingletonMonoBehaviour<SceneManager>.instance.ChangeView(StageSceneDefine.eViewId.Member_Evolution, false);
					}
				}
			}

			// 登録されたアクションを実行
			if(this.action != null)
			{
				// Runs after the view change or the motion jump.
				this.action();
			}

			// ボタンを有効化しておく
			this.gameObject.SetActive(true);
		}
	}
}
