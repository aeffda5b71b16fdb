using UnityEngine;
using System.Collections.Generic;
using Cute;

namespace Stage
{
	/// <summary>
	/// パーティライブ結果 アピールポイントパネル: パーティ全員の今回のポイントを数え上げ、評価パネルへ進む。
	/// </summary>
	public class PartyLiveResultPoint : LiveResultViewBase
	{
		#region 変数
		/// <summary>ユーザー情報リスト(立ち位置順)</summary>
		[SerializeField]
		private List<PartyLiveResultPointPlate> _userPlateList;

		/// <summary>次へボタン</summary>
		[SerializeField]
		private StageButton2D _liveNextButton;

		/// <summary>ビュー 入力用インアウトアニメ</summary>
		[SerializeField]
		private ViewInOutAnime _viewInOutAnime;

		/// <summary>ポイントの数え上げが終わったプレート数</summary>
		private int _finishPointAnimeCount;
		#endregion

		#region 初期化処理関連
		/// <summary>レイアウト用初期処理</summary>
		private void Start()
		{
			_viewInOutAnime.Init(false);
		}

		/// <summary>
		/// リソースロードの追加処理: カードはスコアパネルで読み込み済み
		/// </summary>
		public override void AddLoadResource()
		{
			SingletonMonoBehaviour<LiveResultSceneManager>.instance.LoadData();
		}

		/// <summary>
		/// ロード完了時に呼ばれる処理
		/// </summary>
		public override void FinishLoad()
		{
			Init();
			SingletonMonoBehaviour<LiveResultSceneManager>.instance.PreparedSceneStart();
		}

		/// <summary>
		/// 開始処理: タイトルはスコアパネルから表示したまま
		/// </summary>
		public override void StartViewProcess()
		{
			_viewInOutAnime.PlayInAnimation(true);
		}

		private void Init()
		{
			_viewInOutAnime.SetInCallBack(new EventDelegate(this, "FinishSceneInAnime"));
			_viewInOutAnime.SetOutCallBack(new EventDelegate(this, "FinishSceneOutAnime"));

			TempData.LiveTempData liveTemp = SingletonMonoBehaviour<TempData>.instance.liveTemp;
			TempData.LiveResultTempData.EventData eventData = SingletonMonoBehaviour<TempData>.instance.liveResultTemp._eventData;
			_finishPointAnimeCount = 0;
			foreach (KeyValuePair<int, TempData.LiveTempData.PartyUserInfo> userInfo in liveTemp._partyUserList)
			{
				TempData.LiveTempData.PartyUserInfo info = userInfo.Value;
				bool isMine = (userInfo.Key == Certification.ViewerId);
				// PartyEndTask keeps the own points in the result's event data, the others' in the party list; guess: its event_point is the total after this live
				if (isMine)
				{
					info.SetEventPoint((int)eventData.addEventPoint, (int)eventData.eventPoint - (int)eventData.addEventPoint);
				}
				PartyLiveResultPointPlate plate = _userPlateList[(int)info.position];
				plate.Init();
				plate.SetUserData(info, (int)info.position, isMine);
				plate._pointTextAnimeCallBack = () =>
				{
					plate.AddPointText();
					FinishPointTextAnimation();
				};
				// guess: a member who did not finish the live (as the score panel counts them) is shown as not connected
				if ((int)info.userStatus != (int)TempData.LiveTempData.eNetworkUserStatus.Live_Over && (int)info.userStatus != (int)TempData.LiveTempData.eNetworkUserStatus.Confirmed)
				{
					plate.SetNotConnectObj();
				}
				plate.SetContributionRank(GetContributionRank(info));
			}

			_liveNextButton.onClick.Add(new EventDelegate(this, "OnPushNextButton"));
			_liveNextButton.isEnabled = false;
		}
		#endregion

		#region 描画制御
		/// <summary>
		/// guess: the place of the member's contribution in the party, 1 for the largest; -1 (none) without a contribution
		/// </summary>
		private int GetContributionRank(TempData.LiveTempData.PartyUserInfo info)
		{
			if (info.contributionRatio <= 0)
			{
				return -1;
			}
			int rank = 1;
			foreach (TempData.LiveTempData.PartyUserInfo other in SingletonMonoBehaviour<TempData>.instance.liveTemp._partyUserList.Values)
			{
				if (other.contributionRatio > info.contributionRatio)
				{
					rank++;
				}
			}
			return rank;
		}

		public void FinishSceneInAnime()
		{
			foreach (TempData.LiveTempData.PartyUserInfo info in SingletonMonoBehaviour<TempData>.instance.liveTemp._partyUserList.Values)
			{
				_userPlateList[(int)info.position].StartPointTextAnimation();
			}
		}

		/// <summary>全員のポイントを数え終わったら次へ進める</summary>
		private void FinishPointTextAnimation()
		{
			_finishPointAnimeCount++;
			if (_finishPointAnimeCount >= SingletonMonoBehaviour<TempData>.instance.liveTemp._partyUserList.Count)
			{
				_liveNextButton.isEnabled = true;
			}
		}
		#endregion

		#region 終了処理
		/// <summary>
		/// 次へ: パーティの評価パネルへ(LiveResultEvaluationMain がパーティの結果を表示する)
		/// </summary>
		public void OnPushNextButton()
		{
			_liveNextButton.isEnabled = false;
			SingletonMonoBehaviour<LiveResultSceneManager>.instance.ChangeView(LiveResultSceneManager.eViewId.Live_Result_Evaluation);
		}

		/// <summary>追加のView終了処理</summary>
		public override void PrepareEndView()
		{
			_viewInOutAnime.PlayOutAnimation(true);
		}

		private void FinishSceneOutAnime()
		{
			SingletonMonoBehaviour<LiveResultSceneManager>.instance.EndView();
		}
		#endregion
	}
}
