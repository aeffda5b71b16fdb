/*
 * Fills the release-requirement popup for a story detail from its open conditions in work story
 * data. Each condition that applies turns on a row and joins a list: player level, a live with
 * song, type icon and difficulty, a fan count, a card, an exchange item or event points, with
 * _fanLabel shared by the last four. Up to three listed rows are then moved onto the anchor slots
 * in _positionObjects. The setup callback runs after the jacket download when a live is required,
 * otherwise after a 0.1 second timer.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Stage
{
	public class StoryReleaseRequirPopup : StoryReleaseInfoPopupBase
	{
		/// <summary>
		/// Index of the exchange-cost text in the EventCommon category, filled with the item name
		/// and the cost.
		/// </summary>
		private const int RELEASE_STORY_TEXT_INDEX = 50;

		/// <summary>
		/// Index of the master plus text in the LiveCommon category.
		/// </summary>
		private const int INDEX_TXT_MASTER_PLUS = 16;

		/// <summary>
		/// Anchor slots for the layout switch at the end; slot 1 is used alone for a single row.
		/// </summary>
		[SerializeField]
		private GameObject[] _positionObjects;

		[SerializeField]
		private UILabel _levelLabel;		// レベル情報

		[SerializeField]
		private GameObject _liveObject;		// ライブ情報

		[SerializeField]
		private UITexture _jacket;			// ジャケット画像

		[SerializeField]
		private UISprite _typeIcon;		// タイプアイコン

		[SerializeField]
		private UILabel _songName;			// 曲名

		[SerializeField]
		private UILabel _difficalty;		// 難易度

		[SerializeField]
		private UILabel _fanLabel;          // ファン情報

		[SerializeField]
		private GameObject _masterPlusObject;   // マスタープラスアイコン

		[SerializeField]
		private GameObject _masterPlusIcon;

		[SerializeField]
		private UILabel _masterPlusText;

		/// <summary>
		/// Guards SetInfoIconPos so the icon is shifted only once.
		/// </summary>
		private bool _isSetIcon;

		void Start()
		{

		}


		/// <summary>
		/// リリース条件の情報設定
		/// </summary>
		public override void SetupReleaseInfo(int detailId, Action setupCallback)
		{
			base.SetupReleaseInfo(detailId, setupCallback);

			//開放ストーリーの開放条件を取得
			WorkStoryData.StoryDetailData data = SingletonMonoBehaviour<WorkDataManager>.instance.storyData.dictionaryDetail[detailId];
			int openLevel            = (int)data.data.openLevel;
			int openLiveId           = (int)data.data.openLiveId;
			int openLiveDifficulty   = (int)data.data.openLiveDifficulty;
			int openCharaId          = (int)data.data.openCharaId;
			int openFanCount         = data.GetOpenFanCount();
			int openCardId           = (int)data.data.openCardId;

			// 表示する情報リスト
			List<GameObject> addGamobjects = new List<GameObject>();
			// レベル情報
			if (openLevel > 0)
			{
				_levelLabel.gameObject.SetActive(true);
				_levelLabel.text = String.Format(StoryStaticText.GetStaticString(StaticText.TextId.Story0047), openLevel);
				addGamobjects.Add(_levelLabel.gameObject);
			}
			else
			{
				_levelLabel.gameObject.SetActive(false);
			}

			bool isDowloadJacket = false;
			// ライブ情報
			if (openLiveId > 0)
			{
				_liveObject.SetActive(true);
				WorkLiveData.LiveData live = SingletonMonoBehaviour<WorkDataManager>.instance.liveData.dicitionary[openLiveId];
				// The jacket download starts after a 0.1 second timer, while the text fields below
				// are filled straight away; live is captured by the closure.
				NGUISurpport.Timer(this, 0.1f, () =>
				{
					//ジャケットをダウンロードして表示する
					DownloadRequirJacketAssetBundle(detailId, () =>
					{
						int jacketId = (int)live.GetJacketId();
						//ジャケットを使って取得する方法について確認を取るまでサムネイルを使用する
						string jacketIconName = string.Format("jacket/{0}/jacket_{0}_s", jacketId);
						Texture2D tex = SingletonMonoBehaviour<ResourcesManager>.instance.LoadObject<Texture2D>(jacketIconName);
						if (tex != null)
						{
							_jacket.mainTexture = tex;
						}

						// Called through _setupCallback, which the base set from the same
						// parameter.
						if (_setupCallback != null)
						{
							_setupCallback();
						}
					});
				});

				//曲名取得
				string musicName = (string)live.GetMusicName();
				_songName.text = musicName;

				//楽曲タイプ（かわいい・かっこいい等）
				int liveType = (int)live.GetType();
				// Type 2 yields the sprite name icon_type_02.
				_typeIcon.spriteName = "icon_type_0" + liveType;

				//難易度情報
				string difficaltyName = ConvertLiveDifficultyStirng((LiveDefine.eLiveDifficulty)openLiveDifficulty);
				_difficalty.text = string.Format(StoryStaticText.GetStaticString(StaticText.TextId.Story0048), difficaltyName);

				addGamobjects.Add(_liveObject);

				// Marks that the callback will come from the download, so the timer at the end is
				// skipped.
				isDowloadJacket = true;
			}
			else
			{
				_liveObject.SetActive(false);
			}

			// ファン数または、カードのチェック
			if (openCharaId > 0 && openFanCount > 0)
			{
				// The fan row needs both a character and a fan count above 0.
				_fanLabel.gameObject.SetActive(true);
				_masterPlusObject.SetActive(false);

				_fanLabel.text = String.Format(StoryStaticText.GetStaticString(StaticText.TextId.Story0049), openFanCount);

				addGamobjects.Add(_fanLabel.gameObject);
			}
			else
			{
				_fanLabel.gameObject.SetActive(false);
			}

			// Card stories reuse _fanLabel, replacing any fan text set above.
			if ((int)data.data.storyDetailType == (int)StoryDefine.eStoryType.CardStory)
			{
				MasterDataManager master = SingletonMonoBehaviour<MasterDataManager>.instance;
				MasterCardData.CardData cardMasterData = master.masterCardData.GetData(openCardId);

				// カード入手条件を表示する
				_fanLabel.gameObject.SetActive(true);
				String cardName = (String)cardMasterData.name;
				String conditionText = StoryStaticText.GetStaticString(StaticText.TextId.Story0027);
				// Names longer than ten characters push the condition text onto a new line, e.g. a
				// 12-character name.
				if (cardName.Length > 10)
				{
					cardName = cardName + "\n";
				}
				_fanLabel.text = cardName + conditionText;
				addGamobjects.Add(_fanLabel.gameObject);	
			}

			// An exchange cost takes priority over the event point text; both write into
			// _fanLabel.
			MasterDataManager masterParam = SingletonMonoBehaviour<MasterDataManager>.instance;
			// リリースに素材が必要かどうか
			if(masterParam.masterStoryExchangeData.IsExchangableStory(detailId) == true)
			{
				// 交換素材リストの取得
				MasterStoryExchangeData.StoryExchangeData storyExchangeData = masterParam.masterStoryExchangeData.Get(detailId);
				MasterItemData.ItemData masterItemData = masterParam.masterItemData.dictionary[(int)storyExchangeData.costId];

				_fanLabel.gameObject.SetActive(true);
				_fanLabel.text = String.Format( masterParam.masterString.GetText(MasterString.eCategory.EventCommon, RELEASE_STORY_TEXT_INDEX), masterItemData.name, storyExchangeData.costValue);
				addGamobjects.Add(_fanLabel.gameObject);
			}
			// イベントストーリーの条件情報を表示する
			else if ((int)data.data.storyDetailType == (int)StoryDefine.eStoryType.EventStory ||
					 (int)data.data.storyDetailType == (int)StoryDefine.eStoryType.EventStory_4 ||
					 (int)data.data.storyDetailType == (int)StoryDefine.eStoryType.EventStory_5)
			{
				// The three event story types show the points from GetOpenEventPoint through the
				// Story0060 template.
				int eventPoint = data.GetOpenEventPoint();

				String eventStoryString = String.Format(StoryStaticText.GetStaticString(StaticText.TextId.Story0060), eventPoint);

				_fanLabel.gameObject.SetActive(true);
				_fanLabel.text = eventStoryString;

				addGamobjects.Add(_fanLabel.gameObject);
			}

			// マスタープラス情報
			if (_liveObject.activeSelf == true && _fanLabel.gameObject.activeSelf == false)
			{
				// The badge appears only with a live row and no _fanLabel row; this check runs
				// before GameDefine.MASTER_PLUS_ENABLE is read.
				SingletonMonoBehaviour<TempData>.instance.liveTemp.CheckLiveMasterPlusEnabled();

				if (GameDefine.MASTER_PLUS_ENABLE == true)
				{
					//ゲーム内にマスタープラスモードが存在する場合
					_masterPlusObject.SetActive(true);
					_masterPlusText.text = masterParam.masterString.GetText((MasterString.eCategory.LiveCommon), INDEX_TXT_MASTER_PLUS);
				}
				else
				{
					//ゲーム内にマスタープラスモードが存在しない場合
					_masterPlusObject.SetActive(false);
				}
			}
			else
			{
				_masterPlusObject.SetActive(false);
			}

			
			// 表示する情報の数
			int addGamobjectNum = addGamobjects.Count;
			// 開放条件数による表示位置
			switch (addGamobjectNum)
			{
			// One row goes to the middle slot, two rows to slots 0 and 1, three to slots 0, 1 and
			// 2; zero or more than three rows keep their positions.
			case 1:
				// 真ん中の情報にしたい
				addGamobjects[0].transform.localPosition = _positionObjects[1].transform.localPosition;
				break;
			case 2:
				// Jacket画像がない時は 上と真ん中 にしたい
				addGamobjects[0].transform.localPosition = _positionObjects[0].transform.localPosition;
				addGamobjects[1].transform.localPosition = _positionObjects[1].transform.localPosition;
				break;
			case 3:
				addGamobjects[0].transform.localPosition = _positionObjects[0].transform.localPosition;
				addGamobjects[1].transform.localPosition = _positionObjects[1].transform.localPosition;
				addGamobjects[2].transform.localPosition = _positionObjects[2].transform.localPosition;
				break;
			default:
				break;
			}

			if(isDowloadJacket == false)
			{
				// Without a live, the callback is passed to a 0.1 second timer instead of being
				// called directly.
				NGUISurpport.Timer(this, 0.1f, setupCallback);
			}
		}

		public void SetInfoIconPos()
		{
			// Skips when master plus is off, the badge is hidden, or the shift was already done.
			if (GameDefine.MASTER_PLUS_ENABLE == false || this._masterPlusObject.activeSelf == false || _isSetIcon == true)
			{
				return;
			}
			this._isSetIcon = true;

			var pos = this._masterPlusIcon.transform.localPosition;
			var halfWidth = this._masterPlusText.width * 0.5f;

			// Moves the icon left by half the text width, e.g. a width of 120 moves it 60 units.
			pos.x -= halfWidth;
			this._masterPlusIcon.transform.localPosition = pos;
		}

		/// <summary>
		/// ライブ難易度
		/// </summary>
		/// <returns>The difficulty stirng.</returns>
		/// <param name="difficulty">Difficulty.</param>
		protected string ConvertLiveDifficultyStirng(LiveDefine.eLiveDifficulty difficulty)
		{
			string ret = string.Empty;
			// The four named difficulties map to uppercase labels; any other value returns an
			// empty string.
			switch (difficulty)
			{
				case LiveDefine.eLiveDifficulty.Debut:
					ret = "DEBUT";
					break;
				case LiveDefine.eLiveDifficulty.Regular:
					ret = "REGULAR";
					break;
				case LiveDefine.eLiveDifficulty.Pro:
					ret = "PRO";
					break;
				case LiveDefine.eLiveDifficulty.Master:
					ret = "MASTER";
					break;
			}
			return ret;
		}


	}
}
