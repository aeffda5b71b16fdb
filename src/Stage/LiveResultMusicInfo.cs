/*
 * Fills the result screen's music info panel for the live chosen in TempData. It looks up the live
 * and live-detail records in WorkDataManager, then loads the jacket texture, swaps the difficulty
 * and attribute sprites, and writes the title and level labels. Init must run after TempData holds
 * the live ids and both records are loaded.
 */
using UnityEngine;

namespace Stage
{
	/// <summary>
	/// リザルト画面のミュージックインフォの表示を扱う
	/// </summary>
	public class LiveResultMusicInfo : MonoBehaviour
	{
		/// <summary>ジャケット名</summary>
		const string JACKET_NAME = "Jacket/{0}/jacket_{0}_m";

		/// <summary>属性アイコン名</summary>
		const string ATTRIBUTE_ICON_NAME = "icon_type_{0:00}";

		/// <summary>難易度リボンパス名</summary>
		private const string DIFFICULTY_RIBBON_PATH = "icon_live_difficulty_{0:00}";
		private const string MASTER_PLUS_RIBBON_PATH = "icon_live_difficulty_06";

		/// <summary>ジャケットテクスチャ</summary>
		[SerializeField]
		private UITexture _jacketTexture;

		/// <summary>難易度リボン</summary>
		[SerializeField]
		private UISprite _difficultyRibbon;

		/// <summary>属性アイコン</summary>
		[SerializeField]
		private UISprite _musicType;

		/// <summary>曲名テキスト</summary>
		[SerializeField]
		private UILabel _musicTitleText;

		/// <summary>楽曲レベルテキスト</summary>
		[SerializeField]
		private UILabel _musicLevelText;

		/// <summary>
		/// 初期化
		/// </summary>
		public void Init()
		{
			// Both lookups index the dictionaries directly, so an id with no entry throws rather
			// than leaving the panel blank.
			WorkLiveData.LiveData liveData = SingletonMonoBehaviour<WorkDataManager>.instance.liveData.dicitionary[(int)SingletonMonoBehaviour<TempData>.instance.liveTemp._liveId];
			WorkLiveDetailData.LiveDetailData liveDetailData = SingletonMonoBehaviour<WorkDataManager>.instance.liveDetailData.dicitionary[(int)SingletonMonoBehaviour<TempData>.instance.liveTemp._liveDetailId];

			int jacketId = (int)liveData.GetJacketId();

			// The jacket id fills both placeholders, so jacket 12 loads "Jacket/12/jacket_12_m".
			_jacketTexture.mainTexture = SingletonMonoBehaviour<ResourcesManager>.instance.LoadObject(string.Format(JACKET_NAME, jacketId), true, false) as Texture2D;

			// 難易度リボン
			int difficulty = (int)SingletonMonoBehaviour<TempData>.instance.liveTemp._selectDifficulty;
			// Other difficulties map straight to a two-digit suffix, so 3 gives
			// "icon_live_difficulty_03"; value 5 is sent to the 06 sprite instead of 05.
			if(difficulty == 5)
			{	// MasterPlusだけ特別対応
				NGUISurpport.ChangeSprite(_difficultyRibbon, MASTER_PLUS_RIBBON_PATH, true);
			}
			else
			{
				NGUISurpport.ChangeSprite(_difficultyRibbon, string.Format(DIFFICULTY_RIBBON_PATH, difficulty), true);
			}

			NGUISurpport.ChangeSprite(_musicType, string.Format(ATTRIBUTE_ICON_NAME,liveData.GetType()), true);
			// The type value indexes MUSIC_NAME_STR to pick a format string, and that format
			// string wraps the music name.
			_musicTitleText.text = string.Format(LiveDefine.MUSIC_NAME_STR[(int)liveData.GetType()], liveData.GetMusicName());
			_musicLevelText.text = liveDetailData.GetMusicLevel().ToString();
		}
	}
}
