/*
 * Plays the producer rank-up animation on the result screen and steps it through its labels. Init
 * loads and hides the animation once, SetData poses the rank motions and sets the comment text,
 * and PlayAnimation starts it. Update then reacts to the current label: it moves to the comment
 * phase on a touch release, fires sound effects and opens a popup through a timer. When the caller
 * sets popupFinishFlag, the fade-out plays and FinishAnimation reports completion through
 * _animeFinishCallBack. SetData and PlayAnimation rely on Init having run first.
 */
using UnityEngine;

namespace Stage
{
	/// <summary>
	/// プロデュースランクアップ演出クラス
	/// </summary>
	public class LiveResultProducerRankup : MonoBehaviour {

        public delegate void OnAnimeFinishNotification();

		private const int ANIME_SORT_ORDER = 2000;

        private const float POPUP_WAIT_TIME = 0.6f;

		/// <summary>
		/// SetData subtracts the rank from this value, so ranks run in the opposite direction to
		/// the motion indices.
		/// </summary>
		private const int PRODUCER_RANK_MAX = 9;

		// Melvefenアニメーションのラベル名
		private const string ANIME_START_NAME =		"in";
		private const string ANIME_END_NAME =		"in_end";
		private const string ANIME_COMMENT_NAME =	"comment";
		private const string ANIME_COMMENT_END_NAME ="comment_end";
		private const string ANIME_FADE_OUT_NAME =	"out";

		private const string ANIME_PATH = "Anime/producerRankUp/pf_fl_producerRankUp_main_00";
		private const string TEXT_OBJECT_NAME = "TXT_txt_naviComment_00";

		private const string TROPHY_ROOT_NAME = "MOT_typ_rank";
		private const string TYPE_ROOT_NAME = "MOT_typ_trophy";
		private const string STAR_ROOT_NAME = "MOT_typ_star";

		private const string SE_BASE_NAME = "se_";
		/// <summary>
		/// The number of trailing characters cut from an SE label to form the SE name.
		/// </summary>
		private const int SE_DIGIT = 3;

		private const int VOICE_INDEX = 1;

		private bool _isAnime;
		private bool _popupFlag;

		public enum eState
		{
			Wait,
			Finish,
		}

		private eState _nowState;

		private MelvefenPlayer _rankUpAnime;
		private MELVEFEN.Main.FlText _textPlate;

		public OnAnimeFinishNotification _animePopupCallBack;
		public OnAnimeFinishNotification _animeFinishCallBack;

		private bool _isInit;

		private bool _popupFinishFlag;

		private bool _seOnFlag = true;
		private string _seName = string.Empty;

		public bool popupFinishFlag
		{
			set{ _popupFinishFlag = value; }
		}
		
		/// <summary>
		///     初期化
		/// </summary>
		public void Init()
		{
			// Later calls return early, so the animation object is instantiated only once per
			// component.
			if(_isInit == true)
			{
				return;
			}
			_nowState = eState.Wait;
			_seOnFlag = true;
			_seName = string.Empty;

			Object preload = SingletonMonoBehaviour<ResourcesManager>.instance.LoadObject(ANIME_PATH, true, false);
			GameObject go = Instantiate(preload) as GameObject;

			// スケールを適用
			go.transform.localScale = SingletonMonoBehaviour<SceneManager>.instance.GetMelvefenAnimeScale();

			_rankUpAnime = go.GetComponent<MelvefenPlayer>();
			if(_rankUpAnime == null)
			{
				_rankUpAnime = go.AddComponent<MelvefenPlayer>();
				// Only a freshly added player gets isOneShot set; a player already on the prefab
				// keeps its own setting.
				_rankUpAnime.isOneShot = false;	// アニメーションを何度も再生する
			}

			_rankUpAnime.Init("MOT_root");
			_rankUpAnime.sortOffset = ANIME_SORT_ORDER;

			_textPlate = MELVEFEN.Main.Utility.FlUtility.FindUI<MELVEFEN.Main.FlText>(_rankUpAnime.root, _rankUpAnime.gameObject, TEXT_OBJECT_NAME, false);

			_rankUpAnime.Stop();
			// The animation is left stopped and hidden until it is played.
			_rankUpAnime.gameObject.SetActive(false);
			_isInit = true;

			_popupFlag = false;
			_popupFinishFlag = false;
		}

		/// <summary>
		/// 親を設定し、画面下の絶対位置を保ったままにする
		/// </summary>
		/// <param name="parentObject"></param>
		public void SetParent(GameObject parentObject)
		{
			// 座標の引継ぎを行うのでSetParentではなくこちらを使用します
			GameObjectUtility.SetTransformParent(_rankUpAnime.gameObject, parentObject.transform);
		}

		// アニメーション制御
		public void PlayAnimation()
		{
			_isAnime = true;
			_rankUpAnime.Play(ANIME_START_NAME, null);
		}

		/// <summary>
		/// プロデューサーランクに応じた演出を設定
		/// </summary>
		/// <param name="producerRank">プロデューサーランク</param>
		public void SetData(int producerRank)
		{
			// 最大ランクは9です
			// 出力が逆のため
			int motionPlayNum = PRODUCER_RANK_MAX - producerRank;

			// トロフィーの設定
			_rankUpAnime.SetMotionPause(motionPlayNum, TROPHY_ROOT_NAME);
			// For example, rank 9 gives 0 and rank 2 gives 7 for all three motion roots.
			_rankUpAnime.SetMotionPause(motionPlayNum, TYPE_ROOT_NAME);
			_rankUpAnime.SetMotionPause(motionPlayNum, STAR_ROOT_NAME);

			// シーン文章の設定
			MasterCardComments.CardComments cardComments = SingletonMonoBehaviour<MasterDataManager>.instance.masterCardComments.Get(0, (byte)SongBase.SongTypeEnum.Dance, 1);
			// The comment record is fetched with fixed arguments, so the text is the same whatever
			// producerRank is passed.
			_textPlate.SetText(StageUtil.ReplaceNewLine(cardComments.comment));
		}

		void Update()
		{
			if(_isAnime == false)
			{
				return;
			}

			if(_nowState == eState.Finish)
			{
				return;
			}

			// A touch release only matters while the label is in_end, so a tap during the intro
			// does nothing.
			if(SingletonMonoBehaviour<TouchManager>.instance.IsUp())
			{
				if(_rankUpAnime.GetCurrentLabel() == ANIME_END_NAME)
				{
					_rankUpAnime.Stop();
					_rankUpAnime.Play(ANIME_COMMENT_NAME, null);
					SingletonMonoBehaviour<AudioManager>.instance.PlayVoiceNavi((int)SongBase.SongTypeEnum.Dance, VOICE_INDEX, false, 0);
				}
			}

			// Each label starting with se_ fires only once: the flag drops on entry and rearms
			// only when the label changes, so a label held over several frames plays its SE once.
			// For example, a 10-character label yields its first 7 characters as the SE name.
			if(_seOnFlag && _rankUpAnime.GetCurrentLabel().StartsWith(SE_BASE_NAME))
			{
				_seOnFlag = false;

				_seName = _rankUpAnime.GetCurrentLabel();

				string seName = _rankUpAnime.GetCurrentLabel().Substring(0, (_seName.Length - SE_DIGIT));

				SingletonMonoBehaviour<AudioManager>.instance.PlaySeFromName("se_common_dl", seName, false);
			}
			else if(_seOnFlag == false && _rankUpAnime.GetCurrentLabel() != _seName)
			{
				_seOnFlag = true;
			}

			// 文章が終わったらポップアップを開けます
			if(_rankUpAnime.GetCurrentLabel() == ANIME_COMMENT_END_NAME && !_popupFlag)
			{
				_popupFlag = true;
                NGUISurpport.Timer(this, POPUP_WAIT_TIME, OpenPopup);
			}

			// Setting Finish here stops all later Update passes, so the fade-out starts only once.
			if(_popupFinishFlag)
			{
				_nowState = eState.Finish;
				_rankUpAnime.Play(ANIME_FADE_OUT_NAME, FinishAnimation);
			}
		}

        //ポップアップを開けるためのコールバック関数
        private void OpenPopup()
        {
            if (_animePopupCallBack != null)
            {
                _animePopupCallBack();
            }
        }

		// アニメーション終了時にコールバック呼び出し
		private void FinishAnimation()
		{
			_isAnime = false;
			// _isAnime is always cleared, but the object is hidden only when a callback is set;
			// with no callback it stays active.
			if(_animeFinishCallBack != null)
			{
				_rankUpAnime.gameObject.SetActive(false);
				_animeFinishCallBack();
			}
		}
	}
}
