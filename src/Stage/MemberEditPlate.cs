/*
 * Drives one team plate on the member edit screen. Horizontal drags past 50 units step the owning
 * MemberEditTeam to the next or previous team, and a toggle button swaps between the status frame
 * and a row of costume buttons. Start sets the toggle label, binds each costume button to
 * OnClickOpenCostumeSelect with its own slot index, and caches the buttons' textures and
 * colliders, so it must run before ChangeCostumeIcon or SetCostumeChangeColEnable.
 * SetEditTeamScript must be called before any drag or costume click, since both go through
 * _editTeamScript.
 */
namespace Stage {

	/// <summary>
	/// 編成 - プレートクラス.
	/// </summary>
	public class MemberEditPlate : UnityEngine.MonoBehaviour {
		public delegate void DelegateFunc();

		public delegate void SetPopupBack( Popup popup );

		/// <summary>
		/// ボタンの調整位置.
		/// </summary>
		private const float BUTTONS_ADJUST_POS_X = 104f;
		private const float BUTTONS_ADJUST_POS_Y = -2f;

		/// <summary>
		/// コスチューム変更クラス.
		/// </summary>
		[UnityEngine.SerializeField]
		private UnityEngine.GameObject _buttonsRootObject;

		/// <summary>
		/// コスチューム変更ボタン.
		/// </summary>
		[UnityEngine.SerializeField]
		private UnityEngine.GameObject _costumeChangeButtonObject;

		/// <summary>
		/// ステータスフレームオブジェクト.
		/// </summary>
		[UnityEngine.SerializeField]
		private UnityEngine.GameObject _statusFrameObject;

		/// <summary>
		/// コスチュームボタンの親クラス.
		/// </summary>
		[UnityEngine.SerializeField]
		private UnityEngine.GameObject _costumeButtonRootObject;

		/// <summary>
		/// コスチュームボタン.
		/// </summary>
		[UnityEngine.SerializeField]
		private StageButton2D[] _costumeButtons;

		/// <summary>
		/// コスチューム変更ボタンテクスチャー.
		/// </summary>
		private System.Collections.Generic.List<UITexture> _costumeButtonTextures = new System.Collections.Generic.List<UITexture>();

		public DelegateFunc CallbackEditTeam;

		public SetPopupBack PopupBackSetting;

		private MemberEditTeam _editTeamScript;

		/// <summary>
		/// Running sum of drag deltas since the last OnDragStart; only its x part is compared
		/// against the plus or minus 50 thresholds in OnDrag.
		/// </summary>
		public UnityEngine.Vector2 total;

		/// <summary>
		/// Latches after one team move so a single drag steps at most once; OnDragEnd clears it.
		/// </summary>
		private bool _nonMoveFlag;

		/// <summary>
		/// コスチュームOn/Offボタンラベル.
		/// </summary>
		private UILabel _costumeChangeButtonText;

		/// <summary>
		/// コスチューム選択ボタンのコリジョン.
		/// </summary>
		private UnityEngine.Collider[] _costumeChangeBottuonColList = new UnityEngine.Collider[5];

		public bool nonMoveFlag {
			get {
				return _nonMoveFlag;
			}
			set {
				_nonMoveFlag = value;
			}
		}

		/// <summary>
		/// Must be called before dragging or opening costume select, because OnDrag and
		/// OnClickOpenCostumeSelect both use this reference.
		/// </summary>
		public void SetEditTeamScript( MemberEditTeam editTeamScript ) {
			_editTeamScript = editTeamScript;
		}


		/// <summary>
		/// Start this instance.
		/// </summary>
		private void Start() {
			// ボタンテキストを設定する.
			SetActiveCostumeChangeButton();

			// コスチューム選択ボタンのOnClickを設定する.
			SetupOpenCostumeSelectButtons();

			// When any costume buttons exist, the first five are read to fill the fixed five-slot
			// collider array, so the button array needs at least five entries here;
			// SetCostumeChangeColEnable later toggles these colliders.
			if( _costumeButtons.Length != 0 ) {
				// コスチューム選択ボタンのコリジョン.
				for( int i=0; i<_costumeChangeBottuonColList.Length; ++i ) {
					_costumeChangeBottuonColList[i] = _costumeButtons[i].GetComponent<UnityEngine.Collider>();
				}
			}
		}

		/// <summary>
		/// クリック処理.
		/// </summary>
		private void OnClick() {
		}

		/// <summary>
		/// Raises the drag start event.
		/// </summary>
		private void OnDragStart() {
			// Clears the accumulator so each drag is measured from its own start.
			total = UnityEngine.Vector2.zero;
		}

		/// <summary>
		/// ドラッグ処理 左右に移動させる.
		/// </summary>
		/// <param name="delta">Delta.</param>
		private void OnDrag( UnityEngine.Vector2 delta ) {
			total += delta;
			if( !nonMoveFlag ) {
				// Deltas add up across calls: deltas of -20, -20 and -15 give x = -55 on the third
				// call, which crosses -50 and moves to the next team; dragging right past +50
				// moves to the previous team instead.
				if( total.x < -50f) {

					_editTeamScript.NextMove();
						// Blocks further moves until OnDragEnd, even if the same drag keeps going
						// well past the threshold.
						nonMoveFlag = true;

				}else if( total.x > 50f) {

						_editTeamScript.PrevMove();
						nonMoveFlag = true;

				}
			}
		}

		/// <summary>
		/// Raises the drag end event.
		/// </summary>
		private void OnDragEnd() {
			// Re-arms the plate so the next drag can move again.
			nonMoveFlag = false;
		}

		/// <summary>
		/// コスチューム変更ボタンの設定.
		/// </summary>
		private void SetActiveCostumeChangeButton() {

			// コスチューム変更ボタンの位置調整
			if( _buttonsRootObject != null ) {
				// Places the button root at the fixed local offset (104, -2, 0) given by the
				// constants above.
				_buttonsRootObject.transform.localPosition = new UnityEngine.Vector3( BUTTONS_ADJUST_POS_X, BUTTONS_ADJUST_POS_Y, 0f );
			}

			// コスチューム変更ボタンのオンオフ.
			if( _costumeChangeButtonObject != null ) {
				// The toggle button is always shown here, and its child label is cached for
				// SetChangeCostumeButtonText; when the object is not assigned the label stays null
				// and text updates do nothing.
				_costumeChangeButtonObject.SetActive( true );
				_costumeChangeButtonText = _costumeChangeButtonObject.GetComponentInChildren<UILabel>();
			}
			SetChangeCostumeButtonText( StaticText.TextId.Idle0154 );

		}

		/// <summary>
		/// コスチューム変更ボタンの設定.
		/// </summary>
		public void OnPushCostumeChangeButton() {
			// Stays true when no status frame is assigned, so the label then always shows the
			// Idle0154 text.
			bool isActiveFrame = true;

			// ステータスフレームを表示.
			if( _statusFrameObject != null ) {
				// Each object flips its own active state, so the frame and the costume row
				// alternate only as long as they start in opposite states.
				_statusFrameObject.SetActive( !_statusFrameObject.activeSelf );
				isActiveFrame = _statusFrameObject.activeSelf;
			}

			// コスチューム変更ボタンを表示.
			if( _costumeButtonRootObject != null ) {
				_costumeButtonRootObject.SetActive( !_costumeButtonRootObject.activeSelf );
			}

			// ボタンラベルの切り替え.
			if( isActiveFrame ) {
				// Idle0154 is the same text Start sets and is shown while the status frame is
				// visible; Idle0155 is shown while it is hidden.
				SetChangeCostumeButtonText( StaticText.TextId.Idle0154 );
			} else {
				SetChangeCostumeButtonText( StaticText.TextId.Idle0155 );

			}
		}

		/// <summary>
		/// コスチュームOn/Offボタンに表示する文字を指定する.
		/// </summary>
		/// <param name="textId">Text identifier.</param>
		private void SetChangeCostumeButtonText( StaticText.TextId textId ) {
			if( _costumeChangeButtonText == null ) {
				return;
			}
			_costumeChangeButtonText.text = MasterDataManager.instance.GetStaticText( textId );
		}


		/// <summary>
		/// コスチューム選択ボタンのOnClickを設定する.
		/// </summary>
		private void SetupOpenCostumeSelectButtons() {
			if( _costumeButtons == null) {
				return;
			}
			for( int i=0; i<_costumeButtons.Length; ++i ) {
				if( _costumeButtons[i] == null ) {
					continue;
				}
				// 手動で作成するのは結構大変なのでAPI叩く.
				EventDelegate eventDelegate = new EventDelegate( this, "OnClickOpenCostumeSelect" );
				// The delegate targets the private method by name, and its single parameter is
				// fixed to the loop index, so button i opens costume select for slot i.
				eventDelegate.parameters[0].value = i;
				// Textures are appended in button order, skipping null buttons; ChangeCostumeIcon
				// later reads this list by slot index.
				_costumeButtons[i].onClick.Add( eventDelegate );

				// テクスチャーコンポーネントを取得.
				_costumeButtonTextures.Add( _costumeButtons[i].GetComponent<UITexture>() );
			}
		}


		/// <summary>
		/// 編成ユニットのコスチュームアイコンの設定.
		/// </summary>
		/// <param name="unitId">Unit identifier.</param>
		public void SetUnitCostumeIcon( int unitId ) {
			// Slot i of the plate receives the unit's costume id for slot i; the unit id must be
			// present in the unit dictionary.
			WorkUnitData.UnitData data = WorkDataManager.instance.unitData.dictionary[unitId];
			for( int i=0; i<_costumeButtons.Length; ++i ) {
				ChangeCostumeIcon( i, (int)data.GetCostumeId(i), (int)data.unitId );
			}
		}


		/// <summary>
		/// 衣装選択処理を呼び出す.
		/// </summary>
		/// <param name="unitSerialIndex">Unit serial index identifier.</param>
		private void OnClickOpenCostumeSelect( int unitSerialIndex ) {
			// Passes the edit team's selectUnit plus one along with the clicked slot index.
			CostumeSelectManager.instance.OpenCostumeSelect( _editTeamScript.selectUnit+1, unitSerialIndex, true, true );
		}




		/// <summary>
		/// 衣装選択で押したボタンのテクスチャー差し替え・表示.
		/// </summary>
		/// <param name="unitSerialIndex">Unit serial index.</param>
		/// <param name="costumeId">Costume identifier.</param>
		/// <param name="unitId">Unit identifier.</param>
		public void ChangeCostumeIcon( int unitSerialIndex, int costumeId, int unitId ) {
			// Resolves the icon in three steps: slot index to card serial within the unit, serial
			// to card id (left at 0 when card data has no such serial), then card id and costume
			// id to a real costume id through DressUtil.
			WorkUnitData.UnitData unitData = WorkDataManager.instance.unitData.dictionary[unitId];
			// 対象アイドルのシリアルId
			int serialId = (int)unitData.GetUnitSerial( unitSerialIndex );
			// 対象アイドルのシリアルから衣装カードの種類を取得
			int cardId = 0;
			WorkCardData workCardData = WorkDataManager.instance.cardData;
			if ( workCardData.ContainsSerialId( serialId ) ) {
				cardId = (int)workCardData.GetCardDataWithSerial( serialId ).GetCardId();
			}
			int realCostumeId = DressUtil.ConvertRealCostumeId( cardId, costumeId );
			UnityEngine.Texture2D texture2d = CostumeSelectManager.instance.GetCostumeIcon( realCostumeId );
			// Both the slot's texture and its button are updated, and the button is activated so
			// the new icon shows.
			_costumeButtonTextures[unitSerialIndex].mainTexture = texture2d;
			_costumeButtons[unitSerialIndex].gameObject.SetActive( true );
		}

		/// <summary>
		/// コスチューム変更ボタンのコリジョンの有効無効を変更.
		/// </summary>
		/// <param name="enable">If set to <c>true</c> enable.</param>
		public void SetCostumeChangeColEnable( bool enable ) {
			// Walks all five slots cached in Start, so it relies on Start having filled the array.
			for( int i=0; i<_costumeChangeBottuonColList.Length; ++i ) {
				_costumeChangeBottuonColList[i].enabled = enable;
			}
		}
	}
}
