/*
 * Displays one song row in the sound-data popup. SetData picks the type icon, builds the label
 * text from the song name, records which tab the row belongs to and applies the check state.
 * SetJacketData and SetCallBackFunc supply the jacket image and the click handler separately.
 * SetCheck only swaps the button sprites, so the check state itself is held by the caller.
 */
using UnityEngine;

namespace Stage
{
	public class MenuSoundDeletePlate : MonoBehaviour
	{
		//パスや文言
		private const string ICON_TYPE_PATH		= "icon_type_{0:00}";
		private const string CHECK_ON_PATH		= "button_check_on";
		private const string CHECK_ON_PUSH_PATH	= "button_check_on_black";
		private const string CHECK_OFF_PATH		= "button_check_off";
		private const string CHECK_OFF_PUSH_PATH= "button_check_off_black";
		private const string COLOR_ADD			= "[2D2D2D]";
		private const string COLOR_CLOSE		= "[-]";
		private const StaticText.TextId STATIC_TEXT_EXPLAIN  = StaticText.TextId.Menu0021;
		private const StaticText.TextId STATIC_TEXT_SOLO_VER = StaticText.TextId.Menu0024;
		private const StaticText.TextId STATIC_TEXT_EVENT_VER= StaticText.TextId.Menu0028;

		//内部変数
		private int	_index                               = 0; //コンテンツ上でのインデックス値
		private MenuSoundDeletePopup.eSwitchType _isDownloadTab;  //どちらのタブから来たかを画面消去に伝えるためのスイッチ

		//コンポーネント取得
		[SerializeField]private StageButton2D	_checkButton = null; //ジャケットチェックボタン
		[SerializeField]private UITexture		_jacketIcon  = null; //ジャケット画像
		[SerializeField]private UISprite		_typeIcon    = null; //タイプ画像
		[SerializeField]private UILabel			_musicNameText = null;//楽曲名
		[SerializeField]private UILabel			_explainText = null; //説明文の表示

		public int	index{ get{ return _index; } set{ _index = value; } }
		public MenuSoundDeletePopup.eSwitchType isDownloadTab{ get{ return _isDownloadTab; } set{ _isDownloadTab = value; } }

		public void Start()
		{
			//説明文入力
			_explainText.text = SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText( STATIC_TEXT_EXPLAIN );

			//スケールをふっかれたせいかおかしくなるので差し戻し
			gameObject.transform.localScale = Vector3.one;
		}

		//コールバック登録
		public void SetCallBackFunc( EventDelegate callBackDelegate )
		{
			// Adds to onClick rather than replacing it, so each call registers one more handler.
			_checkButton.onClick.Add( callBackDelegate );
		}

		//チェック状態
		public void SetCheck( bool isON )
		{
			if( isON ){
				// Normal and pressed sprites change together, so the pressed look matches the
				// current check state.
				_checkButton.normalSprite  = CHECK_ON_PATH;
				_checkButton.pressedSprite = CHECK_ON_PUSH_PATH;
			} else {
				_checkButton.normalSprite  = CHECK_OFF_PATH;
				_checkButton.pressedSprite = CHECK_OFF_PUSH_PATH;
			}
		}

		//ジャケット画像
		public void SetJacketData( Texture2D texture )
		{
			_jacketIcon.mainTexture = texture;
		}

		//曲の情報
		public void SetData( MenuSoundDeletePopup.SoundDataInfo dataInfo )
		{
			// The {0:00} format zero-pads the type, e.g. type 3 gives icon_type_03.
			NGUISurpport.ChangeSprite( _typeIcon, string.Format( ICON_TYPE_PATH, dataInfo.type ), true );//typeアイコン

			MasterMusicData.MusicData musicData = SingletonMonoBehaviour<MasterDataManager>.instance.masterMusicData.dictionary[dataInfo.songId];
			string musicName = musicData.GetMusicNameAdaptLineFeed();

			//ダウンロードタブか、データ削除タブか
			if( dataInfo.isDownloadPlate ){ //ダウンロードの場合
				// Recorded so the popup can tell which tab this row came from.
				_isDownloadTab = MenuSoundDeletePopup.eSwitchType.Download;
				// The type also indexes MUSIC_NAME_STR to pick the name format, and the song name
				// goes into it as {0}.
				_musicNameText.text = string.Format( LiveDefine.MUSIC_NAME_STR[dataInfo.type], musicName );
			} else { //削除の場合
				_isDownloadTab = MenuSoundDeletePopup.eSwitchType.DataClear;

				if( dataInfo.charaId == 0 ){ //マルチバージョン
					_musicNameText.text = string.Format( LiveDefine.MUSIC_NAME_STR[dataInfo.type], musicName );
				} else if( dataInfo.charaId == MenuSoundDeletePopup.ANOTHER_CHARA_ID ){ //イベントバージョン
					// COLOR_ADD and COLOR_CLOSE wrap the note in NGUI color markup, so only the
					// note is tinted; it goes on a second line under the name.
					string explain = COLOR_ADD + SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText( STATIC_TEXT_EVENT_VER ) + COLOR_CLOSE;
					_musicNameText.text = string.Format( LiveDefine.MUSIC_NAME_STR[dataInfo.type], musicName ) + "\n" + explain;
				} else { //ソロバージョン
					string charaName = (string)SingletonMonoBehaviour<MasterDataManager>.instance.masterCharaData.dictionary[dataInfo.charaId].name;
					// The solo-version static text is used as a format string, with the character
					// name as {0}.
					charaName = COLOR_ADD + string.Format( SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText( STATIC_TEXT_SOLO_VER ), charaName ) + COLOR_CLOSE;
					_musicNameText.text = string.Format( LiveDefine.MUSIC_NAME_STR[dataInfo.type], musicName ) + "\n" + charaName;
				}
			}

			//再表示指示を出す
			SetCheck( dataInfo.isCheck );
			// Toggling active off and on makes the widgets refresh with the new text and sprites.
			this.gameObject.SetActive(false);
			this.gameObject.SetActive(true);
		}
	}
}
