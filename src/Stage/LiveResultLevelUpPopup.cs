/*
 * Fills and animates a level-up result panel. Init sets the explanation text and loads a title
 * animation under _titleObject. SetData reads the before and after level and stamina from the live
 * result temp data and the master level table. StartAnimation shows the title and plays its loop,
 * so Init must run first. SetColor tints rising values blue, and SetData picks one of two layouts
 * depending on whether the new level is at least 10.
 */
using UnityEngine;

namespace Stage {
	public class LiveResultLevelUpPopup : MonoBehaviour
	{
		private const string TITLE_ANIME_NAME = "Anime/LiveResult/pf_fl_lir_popTitleLvup_00";
		private const string ANIME_NAME       = "Loop";
		/// <summary>
		/// Sort offset given to the title animation player.
		/// </summary>
		private const int    ANIME_SORT_ORDER = 12000;

		private const StaticText.TextId STATIC_TEXT_EXPLAIN = StaticText.TextId.LiveResult0050;
		/// <summary>
		/// The y offset is used only in the below-10 layout, which shows the second line and the
		/// warning icon; the other layout resets the panel to zero. ADJUST_EXPLAIN1_X is where the
		/// first line moves in the below-10 layout.
		/// </summary>
		private const float ADJUST_OFFSET_Y = 15.0f;
		private const float ADJUST_EXPLAIN1_X = 11.0f;

		// タイトルアニメ.
		private MelvefenPlayer _titleAnime    = null;

		// 説明テキスト.
		[SerializeField]
		private UILabel _explainText = null;

		// アニメーションのベーステキスト
		[SerializeField]
		private GameObject _titleObject = null;

		//レベル（before）
		[SerializeField]
		private UILabel _preLevelText = null;

		//レベル（after）
		[SerializeField]
		private UILabel _upLevelText = null;

		//最大スタミナ（before）
		[SerializeField]
		private UILabel _preMaxStaminaText = null;

		//最大スタミナ（after）
		[SerializeField]
		private UILabel _upMaxStaminaText = null;

		//最大フレンド（before）
		[SerializeField]
		private UILabel _preMaxFriendText = null;

		//最大フレンド（after）
		[SerializeField]
		private UILabel _upMaxFriendText = null;

		//スタミナ（before）
		[SerializeField]
		private UILabel _staminaBeforeText = null;

		//スタミナ（after）
		[SerializeField]
		private UILabel _staminaAfterText = null;

		//文言１
		[SerializeField]
		private UILabel _explainLine1 = null;

		//文言２
		[SerializeField]
		private UILabel _explainLine2 = null;

		//警告アイコン
		[SerializeField]
		private GameObject _warningIcon = null;

		//プラス・マイナス判別色
		private Color NOT_PLUS_COLOR	= new Color(   1f,   1f,   1f, 1f );
		/// <summary>
		/// Dividing each channel by 255 gives about (0.24, 0.63, 1.0), a light blue for values that
		/// went up.
		/// </summary>
		private Color PLUS_COLOR		= new Color( (float)61 / (float)255, (float)161 / (float)255, (float)254 / (float)255, 1f);

		/**
		 * 初期化処理
		 */
		public void Init()
		{
			_explainText.text = SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText( STATIC_TEXT_EXPLAIN );
			
			// タイトルアニメーションを作成
			GameObject animeObject = Instantiate( SingletonMonoBehaviour<ResourcesManager>.instance.LoadObject( TITLE_ANIME_NAME )) as GameObject;
			_titleAnime = animeObject.GetComponent<MelvefenPlayer>();
			// A prefab without a player gets one added and set to loop; a player already on the
			// prefab keeps its own isOneShot setting.
			if( _titleAnime == null ){
				_titleAnime = animeObject.AddComponent<MelvefenPlayer>();
				_titleAnime.isOneShot = false;
			}
			_titleAnime.Init( "MOT_root" );
			_titleAnime.sortOffset = ANIME_SORT_ORDER;
			// Stays hidden until StartAnimation activates it.
			_titleAnime.gameObject.SetActive( false );

			GameObjectUtility.SetTransformParent( animeObject, _titleObject.transform );
			_titleAnime.SetScale( Vector3.one );
		}
		
		/**
		 * データをセットする
		 */
		public void SetData( int upLevel )
		{
			// Both master level rows are looked up using the before and after levels in the stored
			// update info.
			TempData.LiveResultTempData.UserUpdateInfoData _updateInfo = SingletonMonoBehaviour<TempData>.instance.liveResultTemp._userUpdateInfo;
			
			MasterUserLevel.UserLevel beforeLevel = SingletonMonoBehaviour<MasterDataManager>.instance.masterUserLevel.Get( (int)_updateInfo.beforeLevel );
			MasterUserLevel.UserLevel afterLevel = SingletonMonoBehaviour<MasterDataManager>.instance.masterUserLevel.Get( (int)_updateInfo.afterLevel );
			
			MasterDataManager masterData = SingletonMonoBehaviour<MasterDataManager>.instance;
			
			_preLevelText.text = ( ( int )_updateInfo.beforeLevel ).ToString();
			_upLevelText.text = ( ( int )_updateInfo.afterLevel ).ToString();
			SetColor( _upLevelText, ( int )_updateInfo.beforeLevel, ( int )_updateInfo.afterLevel );
			
			_preMaxStaminaText.text = ( ( int )beforeLevel.maxStamina ).ToString();
			_upMaxStaminaText.text = ( ( int )afterLevel.maxStamina ).ToString();
			SetColor( _upMaxStaminaText, ( int )beforeLevel.maxStamina, ( int )afterLevel.maxStamina );
			
			_preMaxFriendText.text = ( ( int )beforeLevel.maxFriend ).ToString();
			_upMaxFriendText.text = ( ( int )afterLevel.maxFriend ).ToString();
			SetColor( _upMaxFriendText, ( int )beforeLevel.maxFriend, ( int )afterLevel.maxFriend );
			
			// From level 10 up, the before text shows stamina above the new maximum, e.g. 130
			// stamina with a maximum of 100 gives 30.
			if( ( int )_updateInfo.afterLevel >= 10 )
			{
				_staminaBeforeText.text = ( ( int )_updateInfo.afterstamina - ( int )afterLevel.maxStamina ).ToString();
				_staminaAfterText.text = string.Format( masterData.GetStaticText( StaticText.TextId.Common0078 ), ( int )_updateInfo.afterstamina, ( int )afterLevel.maxStamina );
				
				_explainLine1.text = masterData.GetStaticText( StaticText.TextId.LiveResult0065 );
				
				_explainLine2.gameObject.SetActive( false );
				_warningIcon.SetActive( false );

				//文章が２行になる可能性があるため、
				//高さ調整を行い描画位置補正する
				transform.localPosition = Vector3.zero;
			}
			
			//スタミナ回復上限に満たない場合
			else
			{
				_staminaBeforeText.text = ( ( int )_updateInfo.beforestamina ).ToString();
				
				// The gain across the level-up, e.g. 20 before and 70 after gives 50, formatted
				// together with the new stamina.
				int upStamina = ( ( int )_updateInfo.afterstamina - ( int )_updateInfo.beforestamina );
				_staminaAfterText.text = string.Format( masterData.GetStaticText( StaticText.TextId.Common0078 ), ( int )_updateInfo.afterstamina, upStamina );
				
				_explainLine1.text = masterData.GetStaticText( StaticText.TextId.LiveResult0066 );
				
				_explainLine2.gameObject.SetActive( true );
				_warningIcon.SetActive( true );
				
				_explainLine2.text = masterData.GetStaticText( StaticText.TextId.LiveResult0067 );
				
				Vector3 explain1Position = _explainLine1.transform.localPosition;
				// Only this branch moves the first line; the level-10 branch leaves its x
				// unchanged.
				explain1Position.x = ADJUST_EXPLAIN1_X;
				_explainLine1.transform.localPosition = explain1Position;

				//文章が２行になる可能性があるため、
				//高さ調整を行い描画位置補正する
				transform.localPosition = new Vector3( 0.0f, ADJUST_OFFSET_Y, 0.0f );
			}
		}

		public void StartAnimation()
		{
			_titleAnime.gameObject.SetActive( true );
			// Stops any current playback before the loop plays again.
			_titleAnime.Stop();
			_titleAnime.Play( ANIME_NAME );
		}

		/**
		 * 数値により色設定
		 */
		public void SetColor( UILabel upText, int preValue, int upValue )
		{
			//アップ後の値がアップ前の値より大きいいらプラスの色で文字をセットする
			if( preValue < upValue ){
				// Only a strict increase is tinted blue; equal or lower values stay white.
				upText.color = PLUS_COLOR;
			}
			
			//それ以外は純白
			else{
				upText.color = NOT_PLUS_COLOR;
			}
		}
	}
}
