/*
 * Fills one gallery entry for an unlockable animation from a GalleryAnimeData. The entry gets a
 * title chosen by anime state and the card name, and a watch button whose label and enabled state
 * follow watchFlag. It also gets a dearness requirement, and either the small card image or a
 * locked placeholder, depending on albumFlag. Init is meant to run first: it sets the unlock text
 * and turns on the title, explanation and line frame. SetGalleryAnimeData never turns those back
 * on and only hides them for locked entries. The stored data goes back out through
 * CallbackAnimeData when the watch button is pressed.
 */
using UnityEngine;

namespace Stage
{
	public class GalleryAnimePlate : MonoBehaviour 
	{
		public delegate void CallbackAnimeDataFunc(GalleryManager.GalleryAnimeData animeData);
		/// <summary>
		/// Assigned by the owner; it receives the data last passed to SetGalleryAnimeData when the
		/// watch button is pressed, and nothing happens while it is null.
		/// </summary>
		public CallbackAnimeDataFunc CallbackAnimeData = null;
		
		const StaticText.TextId WATCHING = StaticText.TextId.Gallery0021;
		const StaticText.TextId NOT_EVOLUTION = StaticText.TextId.Gallery0022;
		const StaticText.TextId NOT_DEARNESS = StaticText.TextId.Gallery0023;
		const StaticText.TextId UNLOCK_CARD = StaticText.TextId.Gallery0035;
		
		[SerializeField] private UILabel _titleLabel;
		[SerializeField] private UILabel _explainLabel;
		[SerializeField] private UILabel _buttonLabel;
		[SerializeField] private UILabel _needLabel;
		[SerializeField] private UILabel _unlockLabel;
		[SerializeField] private GameObject	_labelFrame;
		[SerializeField] private GameObject	_lineFrame;
		[SerializeField] private GameObject _compSprite;
		[SerializeField] private GameObject _defaultSprite;
		[SerializeField] private UITexture _texture;
		[SerializeField] private StageButton2D _buttonWatch;
		
		private GalleryManager.GalleryAnimeData _animeData;
		
		/// <summary>
		/// The card id fills both slots padded to three digits, e.g. id 7 gives
		/// Card/007/card/card_007_s.
		/// </summary>
		private const string CARD_S_PATH = "Card/{0:000}/card/card_{0:000}_s";
		public void Init()
		{
			_unlockLabel.text = SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(UNLOCK_CARD);
			NGUISurpport.SetTextFormat(_unlockLabel, TextDefine.eFontSize.Size_24,TextDefine.eFontColor.Pink,TextDefine.eTextType.Normal);
			_titleLabel.gameObject.SetActive(true);
			_explainLabel.gameObject.SetActive(true);
			_lineFrame.gameObject.SetActive(true);
		}
		
		public void SetGalleryAnimeData(GalleryManager.GalleryAnimeData animeData)
		{
			MasterDataManager master_manager = SingletonMonoBehaviour<MasterDataManager>.instance;
			_animeData = animeData;
			// Every state sets the explanation to the card name; a Dearness type other than Half
			// or Max leaves the previous title text in place.
			switch(animeData.animeState)
			{
			case GalleryManager.eAnimeState.Evolution:
				_titleLabel.text = master_manager.GetStaticText(StaticText.TextId.Gallery0019);
				_explainLabel.text = animeData.cardName;
				break;
			case GalleryManager.eAnimeState.Dearness:
				switch(animeData.dearnessType)
				{
				case GalleryManager.eDearnessType.Half:
					_titleLabel.text = master_manager.GetStaticText(StaticText.TextId.Gallery0033);
					break;
				case GalleryManager.eDearnessType.Max:
					_titleLabel.text = master_manager.GetStaticText(StaticText.TextId.Gallery0034);
					break;
				default:
					break;
				}
				_explainLabel.text = animeData.cardName;
				break;
			case GalleryManager.eAnimeState.Event:
				_titleLabel.text = master_manager.GetStaticText(StaticText.TextId.Gallery0038);
				_explainLabel.text = animeData.cardName;
				break;
			case GalleryManager.eAnimeState.Gasha:
				_titleLabel.text = master_manager.GetStaticText(StaticText.TextId.Gallery0020);
				_explainLabel.text = animeData.cardName;
				break;
			}
			// Watchable entries show the watching label, but only Dearness ones also show the
			// completion mark and the required love value.
			if (animeData.watchFlag)
			{
				_buttonWatch.isEnabled = true;
				_buttonLabel.text = master_manager.GetStaticText(WATCHING);
				
				switch(animeData.animeState)
				{
				case GalleryManager.eAnimeState.Dearness:
					_compSprite.SetActive(true);
					_labelFrame.SetActive(true);
					_needLabel.text = animeData.needLove.ToString();
					break;
				default:
					_compSprite.SetActive(false);
					_labelFrame.SetActive(false);
					break;
				};
			}else{
				_buttonWatch.isEnabled = false;
				_compSprite.SetActive(false);
				_labelFrame.SetActive(false);
				
				// For Event and Gasha the button label is not written here, so it keeps whatever
				// text it already had.
				switch(animeData.animeState)
				{
				case GalleryManager.eAnimeState.Evolution:
					_buttonLabel.text = master_manager.GetStaticText(NOT_EVOLUTION);
					break;
				case GalleryManager.eAnimeState.Dearness:
					_labelFrame.SetActive(true);
					_needLabel.text = animeData.needLove.ToString();
					_buttonLabel.text = master_manager.GetStaticText(NOT_DEARNESS);
					break;
				case GalleryManager.eAnimeState.Event:
				case GalleryManager.eAnimeState.Gasha:
					break;
				default:
					break;
				}
			}
			
			// This runs last, so a locked entry overrides the earlier steps. It hides the label
			// frame even if the Dearness branch showed it, and hides the title and explanation so
			// only the placeholder and unlock text remain.
			if (animeData.albumFlag)
			{
				_defaultSprite.SetActive(false);
				_unlockLabel.gameObject.SetActive(false);
				Texture2D cardSres = SingletonMonoBehaviour<ResourcesManager>.instance.LoadObject<Texture2D>(string.Format(CARD_S_PATH, animeData.cardId) , true );
				_texture.mainTexture = cardSres;
			}else{
				_defaultSprite.SetActive(true);
				_unlockLabel.gameObject.SetActive(true);
				_titleLabel.gameObject.SetActive(false);
				_explainLabel.gameObject.SetActive(false);
				_labelFrame.SetActive(false);
			}
		}
		
		public void OnWatchButton()
		{
			if (CallbackAnimeData != null)
			{
				CallbackAnimeData(_animeData);
			}
		}
	}
}
