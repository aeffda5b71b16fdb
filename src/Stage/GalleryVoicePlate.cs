/*
 * Shows one voice entry: its title text, and either a common icon for a character voice or an
 * individual icon with a small card image. Pressing it stops any voice already playing and plays
 * the entry's cue for the character or for the card. SetGalleryVoicePlateData must run before
 * OnButtonVoiceStart, which reads the stored voice table and ids.
 */
using UnityEngine;

namespace Stage
{
	public class GalleryVoicePlate : MonoBehaviour 
	{
		public delegate void CallbackFunc(int index);
		public CallbackFunc CallbackOnClick = null;

		[SerializeField] private UILabel _titleLabel;
		[SerializeField] private UISprite _kindSprite;
		[SerializeField] private UITexture _cardTexture;
		
		private int _charaId;
		private int _cardId;
		private GalleryManager.VoiceTable _voiceTable;

		private const string CARD_S_PATH = "Card/{0:000}/card/card_{0:000}_s";
		private const string COMMON_SPRITE ="icon_plate_07";
		private const string INDIVISUAL_SPRITE ="icon_plate_06";
		const int CARD_XY = 32;
		const int LIMIT_STRING_LENGTH = 16;
		public void Init()
		{
		}
		
		public void SetGalleryVoicePlateData(GalleryManager.VoiceTable voiceTable , int index , int charaId , int cardId)
		{
			_charaId = charaId;
			_cardId = cardId;
			_voiceTable = voiceTable;
			
			_titleLabel.text = SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(voiceTable._title);

			// Character voices need no card image, so the card texture is hidden.
			if (_voiceTable._isChara == true)
			{
				_kindSprite.spriteName = COMMON_SPRITE;
				_cardTexture.gameObject.SetActive(false);
			}
			else
			{
				_kindSprite.spriteName = INDIVISUAL_SPRITE;
				_cardTexture.gameObject.SetActive(true);
				
				// The card id is padded to three digits, e.g. 7 loads Card/007/card/card_007_s,
				// drawn at 32 by 32.
				Texture2D cardSres = SingletonMonoBehaviour<ResourcesManager>.instance.LoadObject<Texture2D>(string.Format(CARD_S_PATH, _cardId) , true );
				_cardTexture.mainTexture = cardSres;
				_cardTexture.SetDimensions(CARD_XY, CARD_XY);
				_cardTexture.color = Color.white;
			}
		}

		public void OnButtonVoiceStart()
		{
			AudioManager am = SingletonMonoBehaviour<AudioManager>.instance;
	        // 再生中なら止める
	        if (am.isPlayingVoice() == true)
			{
				am.StopVoice();
			}
	
			// キャラボイスか、カードボイスか
			if (_voiceTable._isChara)
			{
				// The same _soundVoiceid is read as a character cue id or as a card cue id,
				// depending on _isChara.
				am.PlayVoiceChara(_charaId, (SoundDefine.eCharaVoiceCueId)_voiceTable._soundVoiceid);
			}
			else
			{
				am.PlayVoiceCard(_cardId, (SoundDefine.eCardVoiceCueId)_voiceTable._soundVoiceid);
			}
		}
	}
}
