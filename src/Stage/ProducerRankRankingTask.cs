/*
 * Loads one page of the producer fan ranking, merges it into shared temporary ranking state and
 * drives the ranking page object. SetParameter records whether to reset and turns the ranking type
 * into back_mo_flag. Parse then optionally clears the cached ranking, stores the current month,
 * sets the end-page flag, and adds each entry whose rank lies in the page's nowMin..nowMax window,
 * widening the page's recorded key range. It also stores the monthly fan total and the player's
 * current and previous ranks, and asks the page to refresh its player data when either rank
 * changed.
 */
using System;
using LitJson;
using CodeStage.AntiCheat.ObscuredTypes;

namespace Stage
{
		/// <summary>
		/// プロデューサーランク ファン数ランキング
		/// </summary>
		public class ProducerRankRankingTask : BaseTask
		{
			// ランキング各ページに表示する最大人数
			private const int RANKING_MAX_NUM_OF_ONE_PAGE = 10;

			/// <summary>
			/// Read by Parse to decide whether earlier ranking entries are discarded before this
			/// page is merged.
			/// </summary>
			private bool					_resetDictionary;
			/// <summary>
			/// Page object that supplies the nowMin..nowMax window and receives end-page, card id,
			/// key range and reload updates during Parse.
			/// </summary>
			private ProducerFanRanking		_producerFanRankingPage;


			/// <summary>
			/// プロデューサーランク ファン数ランキング
			/// </summary>
			public ProducerRankRankingTask(ProducerFanRanking producerFanRankingPage)
				: base()
			{
				this.type = ApiType.Type.ProducerRankRanking;
				this._producerFanRankingPage	= producerFanRankingPage;
			}

			/// <summary>
			/// プロデューサーランク ファン数ランキングのパラメーター取得
			/// </summary>
			/// <param name="ranking_type">ランキング種別</param>
			/// <param name="page">ページ</param>
			/// <param name="resetDictionary">ランキング情報を初期化するか</param>
			public void SetParameter(int ranking_type, int page, bool resetDictionary)
			{
				this._resetDictionary = resetDictionary;
				ProducerRankingTaskParam param = new ProducerRankingTaskParam();

				// back_mo_flag is ranking_type minus 1; for example, ranking type 1 gives 0 and
				// type 2 gives 1.
				var back_mo_flag = ranking_type - 1;
				param.back_mo_flag = back_mo_flag;
				param.page = page;

				this.Params = param;
			}

			/// <summary>
			/// レスポンス解析
			/// </summary>
			/// <returns>結果</returns>
			protected override int Parse()
			{
				// buffer
				int ret = base.Parse();
				if( ret != Error.NONE )
				{
					return ret;
				}


				TempData.ProducerFanRankingTempData fanRankingTemp = SingletonMonoBehaviour<TempData>.instance.producerFanRankingTemp;

				if(this._resetDictionary)
				{
					// nullを書いて、前回いたデータを起こすわけにはいかないので、
					// 一度初期化
					fanRankingTemp._rankingDictionary.Clear();
					// With the cache cleared, the recorded maximum key restarts at 0 so that the
					// entries merged next set it again.
					this._producerFanRankingPage.nowDicKeyMax = 0;
				}


				// 現在の年月を保持しておく
				DateTime nowDateTime = TimeUtil.GetJapanDateTimeFromServerAccessTime();
				// Only the month is kept, taken from server-based Japan time.
				fanRankingTemp.nowMonth = nowDateTime.Month;


				// A boolean data value skips the ranking list and the fan total, and the player
				// ranks below then fall back to 0.
				if(!this.ResponseData["data"].IsBoolean)
				{
					if(this.ResponseData["data"].Keys.Contains("ranking_list"))
					{
						// ランキングデータ
						if(this.ResponseData["data"]["ranking_list"].Count < RANKING_MAX_NUM_OF_ONE_PAGE)
						{
							// 最大数より低い＝最後のページ
							this._producerFanRankingPage.SetIsEndPage(true);
						}
						else
						{
							// A full page of 10 leaves more pages possible; for example, 7 entries
							// mark the end, but 10 do not.
							this._producerFanRankingPage.SetIsEndPage(false);
						}

						JsonData jsonRankingList = this.ResponseData["data"]["ranking_list"];

						for (int i=0; i<jsonRankingList.Count; ++i)
						{
							JsonData jsonRanking = jsonRankingList[i];

							//必要な情報だけをまとめて取得する。
							TempData.ProducerFanRankingTempData.RankingInfo tmpRanking;
							tmpRanking = new TempData.ProducerFanRankingTempData.RankingInfo();
							// user_info and leader_card_info fields are read without key checks,
							// while emblem_id and emblem_ex_value are checked first.
							tmpRanking.userId		= jsonRanking["user_info"]["viewer_id"].ToInt();
							tmpRanking.userName		= (string)jsonRanking["user_info"]["name"];
							tmpRanking.userRank		= jsonRanking["user_info"]["producer_rank"].ToInt();
							tmpRanking.producerLv	= jsonRanking["user_info"]["level"].ToInt();
							tmpRanking.fanNum		= jsonRanking["fan"].ToInt();
							tmpRanking.ranking		= jsonRanking["rank"].ToInt();
							// emblemId defaults to 0 when absent; emblemRank keeps whatever value
							// RankingInfo was constructed with when emblem_ex_value is missing.
							tmpRanking.emblemId		= 0;
							if(jsonRanking["user_info"].Keys.Contains("emblem_id"))
							{
								tmpRanking.emblemId		= jsonRanking["user_info"]["emblem_id"].ToInt();
							}
							if(jsonRanking["user_info"].Keys.Contains("emblem_ex_value"))
							{
								tmpRanking.emblemRank	= jsonRanking["user_info"]["emblem_ex_value"].ToInt();
							}
							
							// The leader card is built as a new CardData, and
							// SetPotentialWorkCardData receives the whole ranking entry rather
							// than only leader_card_info.
							tmpRanking.cardData = new WorkCardData.CardData();
							tmpRanking.cardData.SetCardId( jsonRanking["leader_card_info"]["card_id"].ToInt() );
							NetworkUtil.SetPotentialWorkCardData	(jsonRanking, tmpRanking.cardData);
							tmpRanking.cardData.exp		  = jsonRanking["leader_card_info"]["exp"].ToInt();
							tmpRanking.cardData.step	  = jsonRanking["leader_card_info"]["step"].ToInt();
							tmpRanking.cardData.love	  = jsonRanking["leader_card_info"]["love"].ToInt();
							tmpRanking.cardData.SetLiveSkillLevel( jsonRanking["leader_card_info"]["skill_level"].ToInt() );

							// 想定以上のページ情報は保存しないようにする
							if( tmpRanking.ranking < this._producerFanRankingPage.nowMin ||
								tmpRanking.ranking > this._producerFanRankingPage.nowMax )
							{
								// Entries outside the window are dropped after being built, so
								// they neither enter the cache, add a card id nor widen the key
								// range; for example, with a window of 11..20, rank 21 is skipped.
								continue;
							}

							//辞書が既に存在するかを確認
							if (fanRankingTemp._rankingDictionary.ContainsKey(tmpRanking.ranking))
							{
								//既に表示可能なランキング情報を持っているのでそのまま保存しておく。
								fanRankingTemp._rankingDictionary[tmpRanking.ranking] = tmpRanking;
							}
							else
							{
								//辞書が新規作成される場合、この時点では表示可能なランキング情報を持っていないからここから取得していく
								fanRankingTemp._rankingDictionary.Add(tmpRanking.ranking, tmpRanking);
							}

							// カードIDを記憶する
							this._producerFanRankingPage.AddCardId( jsonRanking["leader_card_info"]["card_id"].ToInt() );


							//表示可能なランキングを最初に見る所から記憶しておく
							if(tmpRanking.ranking < this._producerFanRankingPage.nowDicKeyMin)
							{
								// nowDicKeyMin and nowDicKeyMax only ever widen, tracking the
								// lowest and highest cached rank merged so far.
								this._producerFanRankingPage.nowDicKeyMin = tmpRanking.ranking;
							}

							if(tmpRanking.ranking > this._producerFanRankingPage.nowDicKeyMax)
							{
								this._producerFanRankingPage.nowDicKeyMax = tmpRanking.ranking;
							}
						}
					}
					//ファン数を共有する。
					if(this.ResponseData["data"].Count > 0)
					{
                        // mo_fan is read only when data is a non-empty object that contains it;
                        // otherwise monthGetFanNum keeps its last value.
                        if (this.ResponseData["data"].Keys.Contains("mo_fan") == true)
                        {
                            fanRankingTemp.monthGetFanNum = ResponseData["data"]["mo_fan"].ToInt();
                        }
					}
				}


				// おそらく5位以下の場合、自分のランキングが-1で降ってくる。
				// また、また今月、先月にファンを集めていない場合、
				//configがない場合もある。
				int myNowNumber		= 0;
				// Both ranks stay 0 when their object or rank field is absent, null or boolean.
				int myPrevNumber	= 0;
                if (!this.ResponseData["data"].IsBoolean &&
                    this.ResponseData["data"].Keys.Contains("user_ranking_data_now") &&
					this.ResponseData["data"]["user_ranking_data_now"] != null &&
					!ResponseData["data"]["user_ranking_data_now"].IsBoolean)
				{
					JsonData jsonTmp = this.ResponseData["data"]["user_ranking_data_now"];
					if(jsonTmp.Keys.Contains("rank") && jsonTmp["rank"] != null)
					{
						myNowNumber = jsonTmp["rank"].ToInt();
					}
				}
				if(!this.ResponseData["data"].IsBoolean &&
					this.ResponseData["data"].Keys.Contains("user_ranking_data_back") &&
					this.ResponseData["data"]["user_ranking_data_back"] != null &&
					!ResponseData["data"]["user_ranking_data_back"].IsBoolean)
				{
					JsonData jsonTmp = this.ResponseData["data"]["user_ranking_data_back"];
					if(jsonTmp.Keys.Contains("rank") && jsonTmp["rank"] != null)
					{
						myPrevNumber = jsonTmp["rank"].ToInt();
					}
				}

				bool isReload = false;
				// A change in either rank against the stored values triggers a reload.
				// ProducerRankTopTask stores -1 for a missing rank, so a later 0 here also counts
				// as a change.
				if(fanRankingTemp.myNowFanRank != myNowNumber || fanRankingTemp.myPreFanRank != myPrevNumber)
				{
					// 前月ランキングまたは現在月ランキング結果
					isReload = true;
				}


                // The new ranks are stored before RefleshPlayerData is called.
                fanRankingTemp.myNowFanRank = myNowNumber;
                fanRankingTemp.myPreFanRank = myPrevNumber;

				if(isReload)
				{
					// 前月ランキングまたは現在月ランキング結果
					this._producerFanRankingPage.RefleshPlayerData();
					this._producerFanRankingPage.SetIsReloadMyRank(true);
				}


				return ret;
			}
		}
}
