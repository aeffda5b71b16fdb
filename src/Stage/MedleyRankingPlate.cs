/*
 * Fills one row of the medley ranking list from a RankingInfo entry and opens that user's profile
 * when the row is tapped. MedleyRanking.SetPlateData calls SetData with the dictionary key and
 * active tab; the row shows the label for that tab and a frame on the entry whose ranking equals
 * the user's own rank for that tab. OnTapPlate saves the active tab in medleyRankingTemp, which
 * MedleyRanking.InitRanking reads back when returning from the profile view.
 */
using System;
using UnityEngine;

namespace Stage
{	
	/// <summary>
	/// NGUI
	/// ランキングのリストの１行のクラスです
	/// </summary>
	public class MedleyRankingPlate : AtaponRankingPlate
	{

		public MedleyRankingPlate () : base ()
		{
			
		}

		/// <summary>
		///1行分のデータをセットする
		/// </summary>
		/// <param name="indexKey">Index key.</param>
		/// <param name="rankingType">Ranking type.</param>
		/// <param name="rankingInfo">Ranking info.</param>
		public void SetData( int indexKey ,AtaponRanking.eAtaponRankingType rankingType, TempData.MedleyRankingTempData.RankingInfo rankingInfo )
		{
			// ますはデータを開きます
			this._userId = (int) rankingInfo.userId;

			// ハイスコアとポイントのオブジェクトSetActive切り替え
			if (rankingType == AtaponRanking.eAtaponRankingType.EventPointRanking)
			{
				// The frame is chosen by comparing rank numbers only, against the user's point
				// rank on this tab.
				this._eventPointLabelObject.SetActive(true);
				this._highScoreLabelObject.SetActive(false);

				// 自分のユーザランキングを青くする
				if ((int) rankingInfo.ranking == (int) SingletonMonoBehaviour<WorkDataManager>.instance.medleyUserData.medleyUserData.pointRank)
				{
					this._spriteMineFrame.SetActive(true);
				}
				else
				{
					this._spriteMineFrame.SetActive(false);
				}
			}
			else
			{
				this._eventPointLabelObject.SetActive(false);
				this._highScoreLabelObject.SetActive(true);

				// 自分のユーザランキングを青くする
				if ((int) rankingInfo.ranking == (int) SingletonMonoBehaviour<WorkDataManager>.instance.medleyUserData.medleyUserData.scoreRank)
				{
					this._spriteMineFrame.SetActive(true);
				}
				else
				{
					this._spriteMineFrame.SetActive(false);
				}
			}

			// アタポンリスト表示変更
			this._cardIcon.SetCardData(rankingInfo.cardData, "Card/{0:000000}/card/card_{0:000000}_s");
			// The path pattern zero-pads its argument to six digits in both places.
			this._cardIcon.CallbackOnPress = CallBackOnPressIcon;
			// serialId stores this row's dictionary key.
			this._cardIcon.serialId = indexKey;

			// プロデューサーランク
			NGUISurpport.ChangeSprite(this._spriteProducerRank, string.Format(USER_ICON_NAME, rankingInfo.userRank), true);

			// ユーザー名
			this._labelName.text = rankingInfo.userName;

			// プロデューサーレベル
			this._labelProducerLv.text = rankingInfo.producerLv.ToString();
			
			// 獲得ポイント
			this._labelEventPoint.text = rankingInfo.score.ToString();
			
			// Ranks up to 10 use a numbered sprite; rank 11 and below use a text label, so rank 11
			// shows as the text 11.
			if ((int) rankingInfo.ranking <= 10)
			{
				//順位
				this._spriteHighRank.gameObject.SetActive(true);
				this._labelLowRank.gameObject.SetActive(false);
				this._LabelIObject.SetActive(false);
				NGUISurpport.ChangeSprite(this._spriteHighRank, string.Format(RANK_ICON_NAME, rankingInfo.ranking), true);
			}
			else
			{
				this._spriteHighRank.gameObject.SetActive(false);
				this._labelLowRank.gameObject.SetActive((true));
				this._LabelIObject.SetActive(true);
				this._labelLowRank.text = rankingInfo.ranking.ToString();
			}

			ChangeEmblem((int) rankingInfo.emblemId, (int) rankingInfo.emblemRank);
		}
		
		#region Callback
		//Plateがタップされたときに呼ばれる
		public override void OnTapPlate ()
		{
			// 戻るボタンを押した時に戻ってくるタブを記録しておく
			SingletonMonoBehaviour<TempData>.instance.medleyRankingTemp.saveRankingType = this._ataponRanking.ataponRankingType;
			// The profile view receives the current view id and the tapped user's id before the
			// header animation and the view change.
			SingletonMonoBehaviour<TempData>.instance.profileTemp.SetProfile( SingletonMonoBehaviour<SceneManager>.instance.GetCurrentViewId() , this._userId );
			SingletonMonoBehaviour<SceneManager>.instance.PlayHeaderTitleOutAnimation();
			SingletonMonoBehaviour<SceneManager>.instance.ChangeView(StageSceneDefine.eViewId.Profile_Top, false);
		}
		#endregion
	}
}
