/*
 * Live-start popup for the story screen, built on the base popup's open and close flow; its
 * buttons close the popup and then hand control to the story manager to play or skip the live.
 */
using UnityEngine;
using Stage;
using Story;

namespace Stage
{
	/// <summary>
	/// ストーリー画面Live開始ポップアップ管理
	/// </summary>
	public class StoryLivePopup : StoryPopupBase
	{
		#region CONST

		private const int LIVE_POPUP_HEIGHT_SIZE_OFFSET = 0;

		#endregion

		/// <summary>
		/// ポップアップの縦サイズを調整する
		/// </summary>
		protected override void AdjustPopupHeight()
		{
			// Zero offset, so the height comes only from the outline label, before the left
			// alignment below.
			_sizeOffset = LIVE_POPUP_HEIGHT_SIZE_OFFSET;
			base.AdjustPopupHeight();

			//ライブポップアップは左寄せ
			_outlineLabel.alignment = NGUIText.Alignment.Left;
		}
		
		/// <summary>
		/// ライブシーンにボタンで切り替え
		/// </summary>
		public void ChangeLiveScene()
		{
			ClosePopup();
			Story.Manager.Instance.ChangeLiveScene();
		}

		/// <summary>
		/// ライブスキップボタンで切り替え
		/// </summary>
		public void LiveSkip()
		{
			// Skipping is ignored unless the popup is fully open, with x scale exactly 1.
			if( !IsEnable() )
				return;
			ClosePopup();
			Story.Manager.Instance.SkipLive();
		}
	}
}
