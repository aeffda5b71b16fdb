/*
 * Base for story list plates: it holds the UI references shared by plate types, keeps the
 * callbacks a plate raises when pushed, and builds the text for a locked story's release
 * conditions. SetData stores the plate callback, and OnPushStoryPlate calls it with this plate.
 * Subclasses fill in the display and can override the push handling.
 */
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;

namespace Stage
{
	public class StoryListPlateBase : MonoBehaviour
	{
		/// <summary>
		/// Index of the EventCommon master string used for the exchange-cost release text.
		/// </summary>
		private const int EVENT_STORY_RELEASE_TEXT_INDEX = 49;

	    [SerializeField] protected UITexture _storyImage;
	    [SerializeField] protected UILabel	_titleLabel;
		[SerializeField] protected UILabel	_descriptionLabel;
		[SerializeField] protected StageButton2D	_button;
		[SerializeField] protected StorySelectButtonSupport _supporter;
		[SerializeField] protected UIDragScrollView _dragScrollView;

		/// <summary>
		/// Dialog id of the story shown, set by subclasses.
		/// </summary>
		protected int _selectedId;
		protected int _storyDetailId;
		/// <summary>
		/// Two callback kinds: _callbackSelect takes an index and title, while _callbackPlateSelect
		/// takes the plate itself.
		/// </summary>
		protected CallBackSelect	_callbackSelect;
		protected CallbackPlateSelect	_callbackPlateSelect;
		[SerializeField] protected UISprite	_frameSprite;
		[SerializeField] protected GameObject	_announceNode;
		[SerializeField] protected GameObject	_plateNode;

		#region Property
		public UIDragScrollView dragScrollView
		{
			get
			{
				return this._dragScrollView;
			}
		}

		public int storyDetailId
		{
			get
			{
				return this._storyDetailId;
			}
		}
		#endregion Property
		private void Start()
		{		
		}

		/// <summary>
		/// Here only the plate callback is stored; the other arguments are left to overrides.
		/// </summary>
		public virtual void SetData(WorkStoryData.StoryDetailData storyDetail, CallbackPlateSelect callbackChangeView, string assetName = null, Texture2D texture = null)
		{
			this._callbackPlateSelect = callbackChangeView;
		}

		/// <summary>
		/// Maps the four difficulties to uppercase labels; any other value gives an empty string.
		/// </summary>
		protected string ConvertLiveDifficultyStirng(LiveDefine.eLiveDifficulty difficulty)
		{
			string resultString = string.Empty;
			switch(difficulty)
			{
				case LiveDefine.eLiveDifficulty.Debut:
					resultString = "DEBUT";
					break;
				case LiveDefine.eLiveDifficulty.Regular:
					resultString = "REGULAR";
					break;
				case LiveDefine.eLiveDifficulty.Pro:
					resultString = "PRO";
					break;
				case LiveDefine.eLiveDifficulty.Master:
					resultString = "MASTER";
					break;
			}
			return resultString;
		}

		/// <summary>
		/// Starts from a header text, and each condition clause is appended only when its value is
		/// positive. For example, openLevel 10 with the other values 0 on a non-event story gives
		/// the header plus the level clause formatted with 10.
		/// </summary>
		protected string CreateReleaseRequierString(ref WorkStoryData.StoryDetailData storyDetail)
		{
			int	openLevel = (int)storyDetail.data.openLevel;
			int openLiveId = (int)storyDetail.data.openLiveId;
			int openCardId = (int)storyDetail.data.openCardId;
			int	openCharaId = (int)storyDetail.data.openCharaId;
			int	openCharaFanCount = storyDetail.GetOpenFanCount();
			
			string storyOpenConditionString = StoryStaticText.GetStaticString(StaticText.TextId.Story0042);
			
			if(openCardId > 0)
			{
				// The card text carries its own header, so it takes the place of the header; the
				// clauses below are added after it.
				storyOpenConditionString = StoryStaticText.GetStaticString(StaticText.TextId.Story0044);
			}
			
			if(openLevel > 0)
			{
				storyOpenConditionString += string.Format(StoryStaticText.GetStaticString(StaticText.TextId.Story0043), openLevel);
			}
					
			if(openLiveId > 0)
			{
				MasterDataManager masterDataManager = SingletonMonoBehaviour<MasterDataManager>.instance;
				// The dictionary indexer throws if the live id is not in master data.
				MasterLiveData.LiveData liveData = masterDataManager.masterLiveData.dictionary[(int)storyDetail.data.openLiveId];
				MasterMusicData.MusicData musicData = masterDataManager.masterMusicData.Get((int)liveData.musicDataId);

				string liveName = StageUtil.ReplaceDeleteNewLine(musicData.name);
				
				string liveDifficulty = ConvertLiveDifficultyStirng((LiveDefine.eLiveDifficulty)(int)storyDetail.data.openLiveDifficulty);
				storyOpenConditionString += string.Format(StoryStaticText.GetStaticString(StaticText.TextId.Story0045), liveName, liveDifficulty);
			}
			
			// The fan clause needs both a character and a positive fan count.
			if(openCharaId > 0 && openCharaFanCount > 0)
			{
				string		fanCount = SingletonMonoBehaviour<WorkDataManager>.instance.charaData.CreateFanCountString(openCharaFanCount);
				storyOpenConditionString += string.Format(StoryStaticText.GetStaticString(StaticText.TextId.Story0046), fanCount);
			}
			
			// Event story types get one more clause, either the exchange cost or the event points
			// needed.
			if
			(
				storyDetail.data.storyDetailType == (int)WorkStoryData.STORY_STORY_DETAIL_TYPE.EVENT_MAIN
				|| storyDetail.data.storyDetailType == (int)WorkStoryData.STORY_STORY_DETAIL_TYPE.EVENT_EXTRA
				|| storyDetail.data.storyDetailType == (int)WorkStoryData.STORY_STORY_DETAIL_TYPE.EVENT_SHORT
			)
			{
				MasterDataManager masterDataManager = SingletonMonoBehaviour<MasterDataManager>.instance;
				// An exchangeable story shows the cost item's name and amount; otherwise the event
				// point requirement is shown.
				if (masterDataManager.masterStoryExchangeData.IsExchangableStory(storyDetail.id))
				{
					var masterStoryExchangeData = masterDataManager.masterStoryExchangeData.Get(storyDetail.id);
					var masterItemData = masterDataManager.masterItemData.dictionary[(int)masterStoryExchangeData.costId];
					storyOpenConditionString += string.Format(masterDataManager.masterString.GetText(MasterString.eCategory.EventCommon, EVENT_STORY_RELEASE_TEXT_INDEX),
						masterItemData.name, masterStoryExchangeData.costValue
					);
				}
				else
				{
					int originalDefaultDialogId = storyDetail.GetOpenEventPoint();
					storyOpenConditionString += string.Format(StoryStaticText.GetStaticString(StaticText.TextId.Story0060), originalDefaultDialogId);
				}
			}
			
			return storyOpenConditionString;
		}

		/// <summary>
		/// Nothing happens when no callback was set.
		/// </summary>
		public virtual void OnPushStoryPlate()
		{
			if(this._callbackPlateSelect != null)
			{
				this._callbackPlateSelect(this);
			}
		}

		/// <summary>
		/// While the announcement is shown, the button is disabled and the plate content hidden.
		/// </summary>
		public void SetAnnounceVisible(bool value)
		{
			this._button.isEnabled = !value;
			this._plateNode.SetActive(!value);
			this._announceNode.SetActive(value);
		}

		public void ChangeView()
		{
			this._supporter.ChangeView();
		}
	}
}
