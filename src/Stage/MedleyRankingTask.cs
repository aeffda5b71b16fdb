/*
 * Loads one page of the medley ranking into the shared ranking dictionary and updates the player's
 * own ranks. SetParameter stores the reset flag and sends ranking type and page. Parse optionally
 * clears the dictionary, tells the MedleyRanking page whether more pages follow, adds entries
 * whose rank lies in the page's nowMin to nowMax window while widening its key range, and then
 * copies the user's ranks and event values.
 */
using UnityEngine;
using LitJson;
using CodeStage.AntiCheat.ObscuredTypes;

namespace Stage
{
	/// <summary>
	/// API実行クラス - サーバに対する問い合わせ/応答を行う（ランキング）
	/// </summary>
	public class MedleyRankingTask : BaseTask
	{
		/// <summary>
		/// A reply with fewer entries than this marks the last page: 7 entries ends paging, while
		/// exactly 10 does not, even if nothing follows.
		/// </summary>
		private const int RANKING_MAX_NUM_OF_ONE_PAGE = 10 ;

		/// <summary>
		/// Stored by SetParameter and read in Parse, so SetParameter must run before each request.
		/// </summary>
		private bool _resetDictionary;
		private MedleyRanking	_medleyRankingPage ;

		public MedleyRankingTask(MedleyRanking medleyRankingPage) 
		{
			type = global::ApiType.Type.MedleyRanking;
			_medleyRankingPage = medleyRankingPage;
		}

		public void SetParameter( int ranking_type, int page, bool resetDictionary )
		{
			_resetDictionary = resetDictionary;

			MedleyRankingTaskParam param = new MedleyRankingTaskParam();
			param.ranking_type = ranking_type;
			param.page = page ;
			this.Params = param;
		}

		protected override int Parse()
		{
			int resultCode = base.Parse();
			if (resultCode != 1)
			{
				return resultCode;
			}

			// 辞書の初期化
			if (_resetDictionary) 
			{
				// Only the max key is reset to 0 here; nowDicKeyMin keeps its value.
				TempData.instance.medleyRankingTemp._rankingDictionary.Clear();
				_medleyRankingPage.nowDicKeyMax = 0;
			}

			JsonData jsonData = ResponseData["data"];

			// 次のページがあるかを取得して保持
			if (jsonData ["ranking_list"].Count < RANKING_MAX_NUM_OF_ONE_PAGE) 
			{
				_medleyRankingPage.SetIsEndPage( true );
			}
			else
			{
				_medleyRankingPage.SetIsEndPage( false );
			}

			// 情報を更新
			JsonData jsonDataList = jsonData["ranking_list"];
			for( int i = 0 ; i < jsonDataList.Count ; i++ )
			{
				JsonData info = jsonDataList[ i ];

				// データから RankingInfo をつくる
				TempData.MedleyRankingTempData.RankingInfo rankingInfo;
				rankingInfo = new TempData.MedleyRankingTempData.RankingInfo ();
				rankingInfo.userId = info [ "user_info" ][ "viewer_id" ].ToInt ();
				rankingInfo.userName = (string)info [ "user_info" ] [ "name" ];
				rankingInfo.userRank = info [ "user_info" ] [ "producer_rank" ].ToInt ();
				rankingInfo.producerLv = info [ "user_info" ] [ "level" ].ToInt ();
				rankingInfo.score = info [ "score" ].ToInt ();
				rankingInfo.ranking = info [ "rank" ].ToInt ();

				rankingInfo.emblemId = 0;
				if( info [ "user_info" ].Keys.Contains ("emblem_id" ) )
				{
					rankingInfo.emblemId = info [ "user_info" ] [ "emblem_id" ].ToInt ();
				}
				if( info [ "user_info" ].Keys.Contains ("emblem_ex_value" ) )
				{
					rankingInfo.emblemRank = info [ "user_info" ] [ "emblem_ex_value" ].ToInt ();
				}


				rankingInfo.cardData = new WorkCardData.CardData ();

				rankingInfo.cardData.SetCardId( info [ "leader_card_info" ] [ "card_id" ].ToInt () ) ;
				rankingInfo.cardData.exp = info [ "leader_card_info" ] [ "exp" ].ToInt ();
				rankingInfo.cardData.step = info [ "leader_card_info" ] [ "step" ].ToInt ();
				rankingInfo.cardData.love = info [ "leader_card_info" ] [ "love" ].ToInt ();
				rankingInfo.cardData.SetLiveSkillLevel(info [ "leader_card_info" ] [ "skill_level" ].ToInt ());
				NetworkUtil.SetPotentialWorkCardData (info, rankingInfo.cardData, 0);

				// 表示の場合、今のページだけ生成
				if( rankingInfo.ranking < _medleyRankingPage.nowMin || rankingInfo.ranking > _medleyRankingPage.nowMax ) 
				{
					continue;
				}
				// 辞書に登録（存在した場合置き換え、しない場合、新規登録）
				if( TempData.instance.medleyRankingTemp._rankingDictionary.ContainsKey( rankingInfo.ranking ) )
				{
					TempData.instance.medleyRankingTemp._rankingDictionary[ rankingInfo.ranking ] = rankingInfo ;
				}
				else
				{
					TempData.instance.medleyRankingTemp._rankingDictionary.Add( rankingInfo.ranking, rankingInfo );
				}
				_medleyRankingPage.AddCardId ( info [ "leader_card_info" ] [ "card_id" ].ToInt () ) ;

				// 最小最大の情報は、Ranking　Page側に持つ
				if( rankingInfo.ranking < _medleyRankingPage.nowDicKeyMin ) 
				{
					_medleyRankingPage.nowDicKeyMin = rankingInfo.ranking;
				}
				if(  rankingInfo.ranking > _medleyRankingPage.nowDicKeyMax )
				{
					_medleyRankingPage.nowDicKeyMax = rankingInfo.ranking ;
				}
			}


			// 自分のスコアを更新
			WorkMedleyUserData.MedleyUserData medleyUserData = WorkDataManager.instance.medleyUserData.medleyUserData;
			JsonData userDate = jsonData [ "user_data" ] ;
			// A boolean user_data gives 0 for both ranks and both event values.
			int newPointRank = userDate.IsBoolean ? 0 : userDate [ "point_rank" ].ToInt () ;
			int newScoreRank = userDate.IsBoolean ? 0 : userDate [ "score_rank" ].ToInt () ;
			bool isReloadPlayer = false;
			// The page is refreshed and told to reload the player's rank only when either rank
			// changed.
			if( medleyUserData.pointRank != newPointRank || medleyUserData.scoreRank != newScoreRank )
			{
				isReloadPlayer = true;
			}
			medleyUserData.pointRank = newPointRank ;
			medleyUserData.scoreRank = newScoreRank ;
			medleyUserData.userEventPoint = userDate.IsBoolean ? 0 : userDate ["user_event_point"].ToInt () ;
			medleyUserData.userEventScore = userDate.IsBoolean ? 0 : userDate ["user_event_score"].ToInt () ;

			if (isReloadPlayer) 
			{
				_medleyRankingPage.RefleshPlayerData();
				_medleyRankingPage.SetIsReloadMyRank (true);
			}

			return resultCode;
		}
	}
}
