/*
 * Base popup content that shows one friend's profile: a card icon, producer rank icon, name, level
 * and emblem. The card icon and emblem are child objects built from prefabs and held in _cardIcon
 * and _emblemIcon. SetData chooses how the card icon is built: at once for an already downloaded
 * card, after an asset bundle download for a WorkCardData card, or by card id from the friend
 * data. SetCardData instead fills the icon from a supplied texture with no download.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Stage
{
	public class FriendDataDisplay : PopupLabelOnly
	{
		//ランクアイコンのファイル名
		const string USER_RANK_ICON = "icon_user_rank_{0:00}_02";

		const string CARD_ATLAS_NAME = "Atlas/Card/{0}/{0}";
		const string CARD_ICON_NAME = "card_{0}_s";
		
		const string USER_LEVEL_LABEL = "{0}";
		const string CARD_LEVEL_LABEL = "[FFFF00]Lv.[-]{0}";

		//屋号
		[SerializeField]
		UILabel _titleLabel;

		//プロデューサーランクアイコン
		[SerializeField]		
		UISprite _userRankIcon;


		//ユーザー名
		[SerializeField]
		UILabel _userNameLabel;
		//ユーザーLV
		[SerializeField]
		UILabel _userLevelLabel;

		//----------------------------------------
		// 自分で呼ぶ時はCreate専用関数を読んでください
		[SerializeField]
      	protected UnityEngine.GameObject	_parentCardIcon;
      	[SerializeField]
      	protected UnityEngine.GameObject	_prefabCardIcon;
      	/// <summary>
      	/// Created lazily by the download callbacks or by SetCardData; CreateCardIcon replaces this
      	/// reference with a new child every time it runs.
      	/// </summary>
      	CardIcon	_cardIcon;

		[SerializeField]
      	UnityEngine.GameObject	_parentEmblemIcon;
      	[SerializeField]
      	UnityEngine.GameObject	_prefabEmblemIcon;
		EmblemIcon	_emblemIcon;

		//----------------------------------------
		protected virtual void Start()
		{
			// Builds the emblem icon as soon as the popup starts so that ChangeEmblem finds it
			// ready; CreateEmblem does nothing if the emblem already exists.
			CreateEmblem();
		}

		public void SetData(TempData.FriendTempData friendData, WorkCardData.CardData cardData = null, bool alreadyDownload = false)
		{
			if (cardData != null)
			{
				// With alreadyDownload the icon is built immediately, with no download coroutine;
				// otherwise it appears only after the bundle has loaded.
				if (alreadyDownload)
				{
					CreateCardIcon(cardData);
				}
				else
				{
					CreateCard(cardData);
				}
			}
			else
			{
				CreateCard((int)friendData.cardData.GetCardId());
			}

			{
				int _rank = (int)friendData.producerRank;
				NGUISurpport.ChangeSprite(_userRankIcon, string.Format(USER_RANK_ICON, _rank), true);
			}

			_userNameLabel.text = friendData.name;
			_userLevelLabel.text = string.Format(USER_LEVEL_LABEL, friendData.userLevel);

			// エンブレム変更
			ChangeEmblem((int)friendData.emblemId, (int)friendData.emblemRank);
		}

		public void SetCardData(TempData.FriendTempData friendData, System.Action callback = null, Texture2D texture = null)
		{
			if( _cardIcon == null ) {
		      	UnityEngine.GameObject _tmpGameObject = NGUITools.AddChild( _parentCardIcon.gameObject, _prefabCardIcon );
		      	_cardIcon = _tmpGameObject.GetComponent<CardIcon>();
        	}

        	_cardIcon.cardId = (int)friendData.cardData.GetCardId();

			// Resets all parts with SetActiveAll(false) before applying this friend's values,
			// which use the caller's texture instead of a downloaded one.
			_cardIcon.SetActiveAll(false);
			_cardIcon.SetRibbonType( 0 );
			_cardIcon.SetCardFrame( 1 );
			_cardIcon.SetCardStatus( 1 );
			_cardIcon.SetTexture(texture);
			_cardIcon.SetStatusLabel(friendData.cardData.level);
			_cardIcon.SetStarRank(friendData.cardData, CardIcon.eCardFrameSize.SIZE_XS);

			{
				int _rank = (int)friendData.producerRank;
				NGUISurpport.ChangeSprite(_userRankIcon, string.Format(USER_RANK_ICON, _rank), true);
			}

			_userNameLabel.text = friendData.name;
			_userLevelLabel.text = string.Format(USER_LEVEL_LABEL, friendData.userLevel);

			// The callback runs synchronously, after all labels have been set.
			if (callback != null)
			{
				callback();
			}
		}

		public void SetTitle(string str)
		{
			_titleLabel.text = str;
		}
		//-------------------------------------------
		protected void CreateCard(int cardId)
		{
			// This bundle name uses the id without padding, so id 123 gives card_123_s.unity3d;
			// the WorkCardData overload pads to six digits.
			List<string> _cardIconPath = new List<string>() { "card_" + cardId.ToString() + "_s.unity3d" };
			StartCoroutine(SingletonMonoBehaviour<ResourcesManager>.instance.DownloadAssetGroupWithLoadAsset(_cardIconPath, () => 
			{
				// The icon is created inside the download callback, so it exists only once the
				// download finishes; later calls reuse it.
				if( _cardIcon == null ) {
		        	UnityEngine.GameObject _tmpGameObject = NGUITools.AddChild( _parentCardIcon.gameObject, _prefabCardIcon );
		        	_cardIcon = _tmpGameObject.GetComponent<CardIcon>();
				}
        		
        		MasterCardData.CardData cardData = SingletonMonoBehaviour<MasterDataManager>.instance.masterCardData.GetData(cardId);

				_cardIcon.SetActiveAll(false);
				_cardIcon.SetMasterCardData(cardData, "Card/{0:000000}/card/card_{0:000000}_s");
				_cardIcon.SetRibbonType( 0 );
				_cardIcon.SetCardFrame( 1 );
				_cardIcon.SetCardStatus( 1 );
			}));
		}

		protected void CreateCard(WorkCardData.CardData cardData)
		{
			// {0:D6} pads the id to six digits, so id 123 gives card_000123_s.unity3d.
			List<string> _cardIconPath = new List<string>() { string.Format("card_{0:D6}_s.unity3d", cardData.GetCardId() ) };
			StartCoroutine(SingletonMonoBehaviour<ResourcesManager>.instance.DownloadAssetGroupWithLoadAsset(_cardIconPath, () => 
			{
				if( _cardIcon == null ) {
		        	UnityEngine.GameObject _tmpGameObject = NGUITools.AddChild( _parentCardIcon.gameObject, _prefabCardIcon );
		        	_cardIcon = _tmpGameObject.GetComponent<CardIcon>();
				}

				_cardIcon.SetActiveAll(false);
				_cardIcon.SetCardData(cardData, "Card/{0:000000}/card/card_{0:000000}_s");
				_cardIcon.SetRibbonType( 0 );
				_cardIcon.SetCardFrame( 1 );
				_cardIcon.SetCardStatus( 1 );
				_cardIcon.SetStatusLabel(cardData.level);
			}));
		}

		protected void CreateCardIcon(WorkCardData.CardData cardData)
		{
			UnityEngine.GameObject _tmpGameObject = NGUITools.AddChild(_parentCardIcon.gameObject, _prefabCardIcon);
			_cardIcon = _tmpGameObject.GetComponent<CardIcon>();

			_cardIcon.SetActiveAll(false);
			_cardIcon.SetCardData(cardData, "Card/{0:000000}/card/card_{0:000000}_s");
			_cardIcon.SetRibbonType( 0 );
			_cardIcon.SetCardFrame( 1 );
			_cardIcon.SetCardStatus( 1 );
			_cardIcon.SetStatusLabel(cardData.level);
		}
		//-------------------------------------------
		// エンブレム変更
		public void ChangeEmblem(int emblemId, int emblemRank)
		{
			if(_emblemIcon==null){
				CreateEmblem();
			}

			// The emblem is created here if it does not exist yet, so this call also works before
			// Start has run.
			_emblemIcon.ChangeEmblem(emblemId, true, true, emblemRank);
		}

		// エンブレム作る処理
		private void CreateEmblem()
		{
			if( _emblemIcon != null ) return;

			_emblemIcon = EmblemIcon.AddChild(_parentEmblemIcon, _prefabEmblemIcon);
		}
	}
}
