/*
 * Shows one of three fixed tutorial cards at a time, with its character art, profile sprite,
 * voice-actor label and a spoken comment. Initialize must run first: it builds three slide effects
 * and the voice animation, then shows the card at the current index. Prev and Next step the index
 * with wraparound, redraw through SetCardId and play a random slide effect. SetCardId ends in
 * ChangeComment, which picks a comment slot and hands it to SetComment to set the text and start
 * the voice. Update restores the voice icon once AudioManager reports that the voice has stopped.
 */
using UnityEngine;

namespace Stage
{
	/// <summary>
	/// チュートリアルで読み込まれるアイドルカードの選択UI.
	/// </summary>
	public class TutorialIdolPlate : MonoBehaviour
	{
		/// <summary>
		/// Number of selectable cards; it must equal the lengths of _targetId and _changeAnim.
		/// </summary>
		private const int TARGET_NUM = 3;
		private const string VOICE_ANIM_FILE = "Anime/MyStudio/pf_fl_mys_voice_00";
		private const int VOICE_ANIME_SORT_ORDER = 1100;
		/// <summary>
		/// Filled with the effect index as two digits, so index 0 gives pf_fl_mys_slideEff_00.
		/// </summary>
		private const string ANIME_PATH = "Anime/MyStudio/pf_fl_mys_slideEff_{0:00}";
		private const string ANIME_START_NAME = "in";
		private const int ANIME_SORT_ORDER = 20000;
		/// <summary>
		/// Characters per line when the comment text is wrapped.
		/// </summary>
		private const int CHARA_COMMENT_LINE_MAX_CHAR = 13;

		[SerializeField]
		private UITexture _chara;
		[SerializeField]
		private UILabel _comment;
		[SerializeField]
		private UILabel _voiceName;
		[SerializeField]
		private UISprite _voiceIcon;
		[SerializeField]
		private UISprite _profile;

		private MelvefenPlayer _voiceAnim;
		/// <summary>
		/// True while a voice started by SetComment may still be playing; Update watches it to swap
		/// the animation back to the icon.
		/// </summary>
		private bool _isPlayingVoice;
		private int _targetIndex;
		/// <summary>
		/// Last comment slot (1 to 4) used, so ChangeComment avoids repeating it; it starts at 0,
		/// which no draw matches.
		/// </summary>
		private int _voiceIndex;
		private MelvefenPlayer[] _changeAnim = new MelvefenPlayer[TARGET_NUM];
		private Vector3 ANIME_SCALE = Vector3.one;
		/// <summary>
		/// Cards in selection order; _targetIndex 0 to 2 indexes this array.
		/// </summary>
		private int[] _targetId = new int[] { 100001, 200001, 300001 };

		/// <summary>
		/// 更新.
		/// </summary>
		private void Update()
		{
			if (_isPlayingVoice && !SingletonMonoBehaviour<AudioManager>.instance.isPlayingVoice())
			{
				_voiceIcon.gameObject.SetActive(true);
				_voiceAnim.gameObject.SetActive(false);
				_isPlayingVoice = false;
			}
		}

		/// <summary>
		/// 初期化.
		/// </summary>
		public void Initialize()
		{
			for (int i = 0; i < _changeAnim.Length; i++)
			{
				// Loads effect i, so i = 2 loads pf_fl_mys_slideEff_02; each effect is parked
				// hidden at the same position until Prev or Next plays it.
				GameObject animObject = Instantiate(SingletonMonoBehaviour<ResourcesManager>.instance.LoadObject(string.Format(ANIME_PATH, i), true, false)) as GameObject;
				_changeAnim[i] = animObject.GetComponent<MelvefenPlayer>();
				_changeAnim[i].sortOffset = ANIME_SORT_ORDER;
				GameObjectUtility.SetTransformParent(_changeAnim[i].gameObject, gameObject.transform);
				_changeAnim[i].SetScale(ANIME_SCALE);
				_changeAnim[i].transform.localPosition = new Vector3(-218f, 320f, 0f);
				_changeAnim[i].gameObject.SetActive(false);
			}

			// Created before SetCardId below, because SetComment activates _voiceAnim.
			GameObject voiceObject = Instantiate(SingletonMonoBehaviour<ResourcesManager>.instance.LoadObject(VOICE_ANIM_FILE, true, false)) as GameObject;
			_voiceAnim = voiceObject.AddComponent<MelvefenPlayer>();
			_voiceAnim.sortOffset = VOICE_ANIME_SORT_ORDER;
			_voiceAnim.transform.SetParent(gameObject.transform);
			_voiceAnim.transform.localScale = Vector3.one;
			_voiceAnim.transform.localPosition = Vector3.zero + new Vector3(-100f, 80f, 0f);

			// _targetIndex starts at 0, so the first card shown is 100001.
			SetCardId(_targetId[_targetIndex]);
		}

		/// <summary>
		/// ボタン入力(左移動).
		/// </summary>
		public void Prev()
		{
			// Wraps left: from index 0 it goes to 2.
			_targetIndex--;
			if (_targetIndex < 0)
			{
				_targetIndex = TARGET_NUM - 1;
			}
			SetCardId(_targetId[_targetIndex]);

			// Integer Random.Range excludes the upper bound, so one of the three effects, 0 to 2,
			// plays.
			int animIndex = Random.Range(0, _changeAnim.Length);
			_changeAnim[animIndex].Play(ANIME_START_NAME, FinishAnimation);
			SingletonMonoBehaviour<AudioManager>.instance.PlaySeFromId(SoundDefine.eSeId.Chara_Change, false);
		}

		/// <summary>
		/// ボタン入力(右移動).
		/// </summary>
		public void Next()
		{
			_targetIndex++;
			if (_targetIndex >= TARGET_NUM)
			{
				_targetIndex = 0;
			}
			SetCardId(_targetId[_targetIndex]);

			int animIndex = Random.Range(0, _changeAnim.Length);
			_changeAnim[animIndex].Play(ANIME_START_NAME, FinishAnimation);
			SingletonMonoBehaviour<AudioManager>.instance.PlaySeFromId(SoundDefine.eSeId.Chara_Change, false);
		}

		/// <summary>
		/// 選択アイドルのタイプを戻す.
		/// </summary>
		/// <returns>1から始まる選択中アイドルの番号.</returns>
		public int GetTargetType()
		{
			// Index 0 to 2 becomes 1 to 3, the same range as the values of eTutorialType.
			return _targetIndex + 1;
		}

		/// <summary>
		/// アニメの終了コールバック.
		/// </summary>
		private void FinishAnimation()
		{
		}

		/// <summary>
		/// かれんちゃんとかのコメントに更新
		/// </summary>
		public void ChangeComment(int cardId = -1)
		{
			// -1 means the card currently selected.
			if (cardId == -1)
			{
				cardId = _targetId[_targetIndex];
			}

			// Draws 1 to 4. A draw equal to the previous slot moves to the next slot, wrapping 4
			// to 1: with a previous slot of 4, a draw of 4 gives 1.
			int index = Random.Range(1, 5);
			if (index == _voiceIndex)
			{
				index++;
				if (index > 4)
				{
					index = 1;
				}
			}
			_voiceIndex = index;
			SetComment(cardId, index);
		}

		/// <summary>
		/// カードのセット.
		/// キャラ画像、プロフィール情報.
		/// </summary>
		private void SetCardId(int cardId)
		{
			MasterCardData cardMaster = SingletonMonoBehaviour<MasterDataManager>.instance.masterCardData;
			MasterCharaData charaMaster = SingletonMonoBehaviour<MasterDataManager>.instance.masterCharaData;
			MasterCardData.CardData card = cardMaster.GetData(cardId);
			// The card's charaId selects the character record that supplies the voice-actor label.
			MasterCharaData.CharaData chara = charaMaster.dictionary[(int)card.charaId];

			// The profile sprite follows the index, not the card id: index 0 gives
			// tutorial_character_profile_01.
			_profile.spriteName = string.Format("tutorial_character_profile_{0:D2}", _targetIndex + 1);

			// Art path built from charaId in three digits: charaId 5 gives
			// Chara/005/normal/chara_005_01_base.
			string texturePath = string.Format("Chara/{0:D3}/normal/chara_{1:D3}_{2:D2}_base", card.charaId, card.charaId, 1);
			Texture2D texture = SingletonMonoBehaviour<ResourcesManager>.instance.LoadObject<Texture2D>(texturePath, true, false);
			_chara.mainTexture = texture;
			_chara.width = ResourcesManager.calcTextureSize(texture.width);
			_chara.height = ResourcesManager.calcTextureSize(texture.height);
			_chara.gameObject.SetActive(true);

			_voiceName.text = string.Format("CV:" + chara.voice);

			Vector3 position = _chara.transform.localPosition;
			// Only the x offset differs by card; any other id keeps the current position.
			switch (cardId)
			{
				case 100001:
					position.x = -218f;
					position.y = 0f;
					break;
				case 200001:
					position.x = -218f;
					position.y = 0f;
					break;
				case 300001:
					position.x = -238f;
					position.y = 0f;
					break;
				default:
					break;
			}
			_chara.transform.localPosition = position;

			// Every card change also plays a new comment and voice.
			ChangeComment(cardId);
		}

		/// <summary>
		/// かれんちゃんとかのコメントに更新
		/// </summary>
		private void SetComment(int cardId, int index)
		{
			// Type 1, number 1 is used for any card or slot not listed below.
			int commentType = 1;
			int commentNo = 1;
			if (cardId == 100001)
			{
				if (index == 1) { commentType = 1; commentNo = 1; }
				else if (index == 2) { commentType = 1; commentNo = 2; }
				else if (index == 3) { commentType = 1; commentNo = 6; }
				else if (index == 4) { commentType = 1; commentNo = 7; }
			}
			else if (cardId == 200001)
			{
				if (index == 1) { commentType = 1; commentNo = 7; }
				else if (index == 2) { commentType = 1; commentNo = 9; }
				else if (index == 3) { commentType = 2; commentNo = 3; }
				else if (index == 4) { commentType = 2; commentNo = 8; }
			}
			else if (cardId == 300001)
			{
				if (index == 1) { commentType = 1; commentNo = 4; }
				else if (index == 2) { commentType = 1; commentNo = 7; }
				else if (index == 3) { commentType = 2; commentNo = 1; }
				else if (index == 4) { commentType = 2; commentNo = 4; }
			}

			// コメントのセット
			MasterCardComments commentMaster = SingletonMonoBehaviour<MasterDataManager>.instance.masterCardComments;
			// The key combines card id, comment type and number, each of the last two passed as a
			// byte.
			ulong key = commentMaster.GetKey(cardId, (byte)commentType, (byte)commentNo);
			MasterCardComments.CardComments comment = commentMaster.Get(key);
			_comment.text = StageUtil.LineHeadWrap(comment.comment, CHARA_COMMENT_LINE_MAX_CHAR);

			// 音声のセット
			if (commentType == 1)
			{
				// Type 1 comments use cue commentNo - 1, so number 7 plays cue 6.
				SingletonMonoBehaviour<AudioManager>.instance.PlayVoiceCard(cardId, (SoundDefine.eCardVoiceCueId)(commentNo - 1), false);
			}
			else if (commentType == 2)
			{
				// Type 2 cues start 12 later: card 200001 at slot 3 is type 2, number 3, which
				// gives cue 12 + 3 - 1 = 14.
				SingletonMonoBehaviour<AudioManager>.instance.PlayVoiceCard(cardId, (SoundDefine.eCardVoiceCueId)(12 + commentNo - 1), false);
			}

			// アイコンは隠してアニメーション表示させておく
			_voiceIcon.gameObject.SetActive(false);
			_voiceAnim.gameObject.SetActive(true);
			_isPlayingVoice = true;
		}
	}
}
