namespace Stage
{
	/// <summary>
	/// キャラバンアニメのベースクラス
	/// </summary>
	public class LiveResultCaravanAnimeBase : UnityEngine.MonoBehaviour
	{
		/// <summary>
		/// 表示種別
		/// </summary>
		public enum ViewType
		{
			/// <summary>
			/// リザルト
			/// </summary>
			Result = 0,
			/// <summary>
			/// パーティ
			/// </summary>
			Party,
			/// <summary>
			/// ギャラリー
			/// </summary>
			GallerySR,
			/// <summary>
			/// ギャラリー
			/// </summary>
			GallerySSR,
			/// <summary>
			/// ギャラリー
			/// </summary>
			GalleryParty,
			/// <summary>
			/// ギャラリー
			/// </summary>
			GalleryCaravan,
		}
		/// <summary>
		/// アニメのsortorder
		/// </summary>
		protected const int ANIME_SORT_ORDER = 2500;
		/// <summary>
		/// ACB名
		/// </summary>
		protected const string ACB_NAME = "se_caravan";
		/// <summary>
		/// Party用ACB名
		/// </summary>
		protected const string PARTY_ACB_NAME = "se_party";
		/// <summary>
		/// SE のラベルの先頭
		/// </summary>
		protected const string SE_START_NAME = "se_";
		/// <summary>
		/// ルートのモーション
		/// </summary>
		protected const string ANIME_ROOT_MOTION = "MOT_all";
		/// <summary>
		/// リセットモーション
		/// </summary>
		protected const string ANIME_RESET_1_MOTION = "MOT_all/OBJ_ef_reset_none_00/MOT_mc_ef_reset_none_00";
		/// <summary>
		/// リセットモーション
		/// </summary>
		protected const string ANIME_RESET_2_MOTION = "MOT_all/OBJ_ef_reset_none_01/MOT_mc_ef_reset_none_01";
		protected MasterCardData.CardData _cardData = null;
		protected bool _isInit = false;
		protected LiveResultCaravanAnimeBase.ViewType _type = LiveResultCaravanAnimeBase.ViewType.Result;
		protected MelvefenPlayer _animePlayer = null;
		/// <summary>
		/// コールバック
		/// </summary>
		protected System.Action _callbackFinish = null;
		/// <summary>
		/// Starts true so the first label with the se_ prefix plays its sound.
		/// </summary>
		private bool _sePlayFlag = true;
		private string _seLabelname = string.Empty;

		/// <summary>
		/// 表示種別SET
		/// </summary>
		public LiveResultCaravanAnimeBase.ViewType type
		{
			set { _type = value; }
		}

		/// <summary>
		/// 白飛びアニメ
		/// </summary>
		public UnityEngine.GameObject _whiteoutObj = null;

		/// <summary>
		/// 親
		/// </summary>
		public UnityEngine.Transform _galleryParent = null;

		/// <summary>
		/// 白飛びアニメパス
		/// </summary>
		protected const string ANIME_WHITEOUT_PATH = "Anime/Event/Common/pf_fl_eve_dropCommonWhiteOut_00";

		/// <summary>
		/// 白飛びアニメsortorder
		/// </summary>
		protected const int ANIME_WHITEOUT_SORT_ORDER = 12000;

		/// <summary>
		/// イベントアニメ終了時に呼ぶメソッド
		/// </summary>
		public System.Action OnEventAnimeFinish = null;

		/// <summary>
		/// ギャラリーID
		/// </summary>
		public int _galleryCardId = 0;

		#region 初期化

		/// <summary>
		/// 初期化
		/// </summary>
		public virtual void Init()
		{
			// アニメ周りの初期化
			if (_animePlayer.IsExistMotion(ANIME_RESET_1_MOTION))
			{
				// Each reset motion is optional; when present it is selected so its reset mode can
				// be set to None, and afterwards the root motion is always selected again.
				_animePlayer.SetMotion(ANIME_RESET_1_MOTION);

				// リセットモードの設定
				_animePlayer.SetResetMode(MELVEFEN.Main.FlMotion.ResetModeTypes.None);
			}
			if (_animePlayer.IsExistMotion(ANIME_RESET_2_MOTION))
			{
				_animePlayer.SetMotion(ANIME_RESET_2_MOTION);

				// リセットモードの設定
				_animePlayer.SetResetMode(MELVEFEN.Main.FlMotion.ResetModeTypes.None);
			}
			// Must stay last so later playback runs on the root motion, not on a reset motion.
			_animePlayer.SetMotion(ANIME_ROOT_MOTION);
		}
		#endregion

		#region 更新

		/// <summary>
		/// 更新
		/// </summary>
		public virtual void Update()
		{
			// A sound effect fires only once per label, then _sePlayFlag stays false until the
			// current label changes, so a label held over many frames does not retrigger.
			if (_sePlayFlag && _animePlayer.GetCurrentLabel().StartsWith(SE_START_NAME))
			{
				_sePlayFlag = false;
				_seLabelname = _animePlayer.GetCurrentLabel();
				switch (_type)
				{
					case ViewType.Party:
						// Party views can carry caravan sounds too: a label that also starts with
						// the caravan ACB name plays from that sheet, and every other label plays
						// from the party sheet.
						if (_seLabelname.StartsWith(ACB_NAME))
						{
							SingletonMonoBehaviour<AudioManager>.instance.PlaySeFromName(ACB_NAME, _seLabelname);
						}
						else
						{
							SingletonMonoBehaviour<AudioManager>.instance.PlaySeFromName(PARTY_ACB_NAME, _seLabelname);
						}
						break;
					// Gallery party always uses the party sheet, with no caravan-prefix check.
					case ViewType.GalleryParty:
						SingletonMonoBehaviour<AudioManager>.instance.PlaySeFromName(PARTY_ACB_NAME, _seLabelname);
						break;
					case ViewType.Result:
					case ViewType.GallerySR:
					case ViewType.GallerySSR:
					case ViewType.GalleryCaravan:
						SingletonMonoBehaviour<AudioManager>.instance.PlaySeFromName(ACB_NAME, _seLabelname);
						break;
				}
			}
			else if (_sePlayFlag == false && _seLabelname != _animePlayer.GetCurrentLabel())
			{
				// ラベルが変わるまで再生しない
				_sePlayFlag = true;
			}
		}

		#endregion

		#region 親子関係

		/// <summary>
		/// オブジェクトに親をセットする
		/// </summary>
		/// <param name="parentObject">親にするオブジェクト</param>
		public virtual void SetParent(UnityEngine.GameObject parentObject)
		{
			GameObjectUtility.SetTransformParent(_animePlayer.gameObject, parentObject.transform);
		}

		#endregion

		#region カード情報

		/// <summary>
		/// カード情報セット
		/// </summary>
		/// <param name="cardId">カードID</param>
		public virtual void SetCardData(int cardId)
		{
		}

		#endregion

		#region フィニッシュコール

		/// <summary>
		/// フィニッシュのコールを入れる
		/// </summary>
		/// <param name="callback">フィニッシュのコール</param>
		public virtual void SetFinishCallback(System.Action callback)
		{
			_callbackFinish = callback;
		}

		#endregion

		#region 再生

		/// <summary>
		/// 再生
		/// </summary>
		public virtual void PlayAnimation()
		{
		}

		#endregion

		#region 白飛び

		/// <summary>
		/// 白飛び初期化
		/// </summary>
		public void InitWhiteOutAnime()
		{
			// The white-out prefab is loaded and instantiated anew on every call; _whiteoutObj
			// points only at the newest copy.
			_whiteoutObj = UnityEngine.Object.Instantiate(SingletonMonoBehaviour<ResourcesManager>.instance.LoadObject(ANIME_WHITEOUT_PATH)) as UnityEngine.GameObject;
			// Scale comes from the scene so the flash matches other Melvefen animations.
			_whiteoutObj.transform.localScale = SingletonMonoBehaviour<SceneManager>.instance.GetMelvefenAnimeScale();
			MelvefenPlayer anime = _whiteoutObj.GetComponent<MelvefenPlayer>();
			if (anime == null)
			{
				anime = _whiteoutObj.AddComponent<MelvefenPlayer>();
				// isOneShot is set only on a player added here; a player already on the prefab
				// keeps its own setting.
				anime.isOneShot = false;
			}
			anime.Init("MOT_root");
			// The object is set inactive after Init and before Play, so whatever shows it again
			// decides when the flash appears.
			_whiteoutObj.SetActive(false);
			anime.sortOffset = ANIME_WHITEOUT_SORT_ORDER;
			// InitEventAnime runs as the flash's completion callback; subclasses override it to
			// start the gallery animation after the white-out.
			anime.Play(InitEventAnime);
			// Parenting is the last step; a null _galleryParent is passed through as it is.
			GameObjectUtility.SetTransformParent(_whiteoutObj, _galleryParent);
		}

		#endregion

		#region ギャラリー遷移

		/// <summary>
		/// SSRギャラリー遷移用に白飛び後のアニメを再生
		/// </summary>
		public virtual void InitEventAnime()
		{
		}

		#endregion
	}
}
