/*
 * Shows one jacket tile in the sound booth top row: the jacket texture, a locked overlay, and a
 * "new" mark. Init binds the tile to the row's scroll view and resets its state; SetAllData then
 * loads the jacket, sets the overlay and the "new" mark, and stores the song list, the start index
 * and the locked list. OnClick passes that list and the locked list to the detail popup, registers
 * an after-close action with the start index, then closes the current popup.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Stage {
	public class RoomSoundBoothTopJacket: MonoBehaviour {
		
		/// <summary>
		/// Shown exactly when _openFlag is false.
		/// </summary>
		[SerializeField] private GameObject _nonOpen;//Open状態や欠損などのない，楽曲が未受理状態までを管理
		[SerializeField] private UITexture _textureJacket;//ジャケット画像
        [SerializeField] private UIDragScrollView _uiDragScrollView;         // ドラッグで画面スクロール用
        [SerializeField] private GameObject _new;// 新規フラグ

		public enum ePanelType{
			NONE,
			SOUND_BOOTH_TOP, // サウンドブース：トップ

			MAX,
		}
		
		private const string JACKET_FILE_PATH = "Jacket/{0:0000}/jacket_{0:0000}_m";	// ジャケット画像パス
		private const int JACKET_SIZE_XY = 194;										// ジャケット画像XYサイズ
		/// <summary>
		/// Id of the jacket currently shown, compared in SetJacket to skip a reload.
		/// </summary>
		private int _jacketId;//ジャケット画像のID
		private bool _openFlag;//LiveData.openFlagのコピーです。
		/// <summary>
		/// Index into _liveDataList of the song the detail screen starts from, and also the song
		/// whose "seen" state sets the new mark.
		/// </summary>
		private int _index;//一番上のジャケットを押された時に次の画面のどの曲から再生を始めるかのindexが入ります。
		private List<WorkLiveData.LiveData> _liveDataList;//全曲のリスト
		/// <summary>
		/// Passed on unchanged to the detail popup in OnClick.
		/// </summary>
		private List<int> _nonOpenList;//openFlagがfalseの曲のlistに入れ，アプデして更新来次第順次解放
		
		///--------------------------------------------------------------------------------------------
		/// @brief Init
		/// @param uiScrollView 上部にあるとドラッグして横に何本もあるScrollViewということです。
		///--------------------------------------------------------------------------------------------
		public void Init(UIScrollView uiScrollView){
			SetScrollView(uiScrollView);
			// With id 0 and no texture yet, the first SetJacket call still loads, because its skip
			// check also needs a texture.
			_jacketId = 0;
			_openFlag = true;
			_nonOpen.SetActive(!_openFlag);
		}

		///--------------------------------------------------------------------------------------------
		/// @brief 表示・非表示を切り替えます．
		/// @param visibleFlag 表示するかどうか
		///--------------------------------------------------------------------------------------------
		public void SetActive(bool visibleFlag) {
			gameObject.SetActive(visibleFlag);
		}
		
		///--------------------------------------------------------------------------------------------
		/// @brief  flagがfalse(何も表示されない)のときはジャケットの設定がされません．
		/// @param  jacketId ジャケット画像のID
		/// @param  openFlag 楽曲の受け取り情報
		/// @param  index 次の曲の再生開始です．一番上のジャケット画像をおされた時に次の画面がそのindexから再生されます．
		/// @param  list live楽曲情報がはいってます.
		/// @param  nonOpenList 未解放の曲のリスト
		///--------------------------------------------------------------------------------------------
		public void SetAllData(int jacketId, bool openFlag, int index, List<WorkLiveData.LiveData> list, List<int> nonOpenList){
			SetJacket(jacketId);//ジャケット
			SetOpenInfo(openFlag);//Openか否か
			_index = index;//次の画面に飛ぶ時に再生を開始する曲を決める添え字
			_liveDataList = list;
			_nonOpenList = nonOpenList;

            LocalData.RoomSaveData saveData = SingletonMonoBehaviour<LocalData>.instance.roomSaveData;
            saveData.Load();
            // list[index] must exist, so index has to lie within the list; the new mark shows
            // until the save data records this live id as seen.
            if (saveData.IsAlreadyLookedMusic((int)list[index].GetId())) {
                _new.SetActive(false);
            } else {
                _new.SetActive(true);
            }
		}
		
		///--------------------------------------------------------------------------------------------
		/// @brief スクロールビューを設定します．
		/// @param uiScrollView 一番上についたジャケット画像の行がドラッグできるようにします。
		///--------------------------------------------------------------------------------------------
		private void SetScrollView (UIScrollView uiScrollview) {
			_uiDragScrollView.scrollView = uiScrollview;
		}
		
		///--------------------------------------------------------------------------------------------
		/// @brief //設定されたジャケット画像を見せる．
		/// @param jacketId jackされたジャケット画像を指す
		///--------------------------------------------------------------------------------------------
		private void SetJacket(int jacketId){
			// ジャケット画像に変更なければ処理を返す
			if (jacketId == _jacketId && _textureJacket.mainTexture != null) {
				return;
			}
			// Reaching here means the id changed or no texture is loaded yet; the texture is
			// cleared so the old jacket is not shown while the new one loads.
			_jacketId = jacketId;
			//媒介を再利用するためにも，テクスチャーのnull入れています．
			_textureJacket.mainTexture = null;
			
			// 画像読み込み
			StageRoomLoadManager instanceLoader = StageRoomLoadManager.GetInstance();
			// The callback sets the texture, forces it to 194×194 and resets its tint to white
			// when loading finishes.
			StageRoomLoadObjectMusicJacket cccc =
				RoomSingleton<StageRoomLoadObjectMusicJacketManager>.instance.Add(_textureJacket, _jacketId, delegate (Texture2D texture) {
				_textureJacket.mainTexture = texture;
				_textureJacket.SetDimensions(JACKET_SIZE_XY, JACKET_SIZE_XY);
				_textureJacket.color = Color.white;
			});
			// Only a non-null load object is queued on the loader at normal priority.
			if (cccc != null) {
				instanceLoader.Load(cccc,StageRoomLoadManager.eRunPriority.Normal);
			}
		}
		///--------------------------------------------------------------------------------------------
		/// @brief //この行はすでにOpenされているか否かで色と押しタッチを制御します．
		/// @param flag 未オープンか否か．
		///--------------------------------------------------------------------------------------------
		private void SetOpenInfo (bool flag) {
			// Only a change of flag updates the overlay; Init has already set the overlay to match
			// _openFlag true.
			if (_openFlag == flag) {
				return;
			}
				_openFlag = flag;
				_nonOpen.SetActive(!_openFlag);//Open状態や欠損などのない，楽曲が未受理状態までを管理
		}
		
		///--------------------------------------------------------------------------------------------
		/// @brief //jackされたらどこの曲を聞くかを下の方に飛んだ時に合わせるかを決めます．
		/// @return void 
		///--------------------------------------------------------------------------------------------
		public void OnClick() {
			// The touch manager can refuse jacket touches, in which case no sound or popup
			// happens.
			if (!RoomSingleton<RoomTouchEventManager>.instance.IsTouchSoundBoothJacket()) {
				return;
			}

			SingletonMonoBehaviour<AudioManager>.instance.PlaySeFromId(SoundDefine.eSeId.Decide_1, false);
			
            // ポップアップを生成
            RoomUIManager sceneUIManager = SingletonMonoBehaviour<RoomUIManager>.instance;
			// The detail popup gets the song list only when CreatePopupContents returns true; the
			// locked list is set on it in both cases.
			if (sceneUIManager.CreatePopupContents(RoomUIManager.ePopupType.SOUND_BOOTH_DETAIL)) {
				sceneUIManager.popupSoundBoothDetail.Init(_liveDataList);
			}
			
			// 未解放の曲のリストをセット
			sceneUIManager.popupSoundBoothDetail.SetNonOpneList(_nonOpenList);
			// After the large popup closes, RoomController receives this tile's index.
			sceneUIManager.SetCallbackFuncOfPopupForTimingAction(
				RoomUIManager.ePopup.TITLE_L,
				Popup.eCallbackTiming.AFTER_CLOSE,
				()=>{
					RoomController.instance.CallbackFuncPopupSoundBoothAutoClose(_index);
				}
			);
			// Closing the current popup triggers the after-close action registered above.
			sceneUIManager.ClosePopup(); // トップ画面のポップアップを閉じます．
            StageRoomLoadManager loader = StageRoomLoadManager.GetInstance();
            // Load group 1100 is stopped after the popup is closed.
            loader.StopLoadGroup(1100);
		}
		
		///--------------------------------------------------------------------------------------------
		/// @brief //ポップアップを閉じて
		/// @return void 
		///--------------------------------------------------------------------------------------------
		IEnumerator FinishClosePopup(int dataIndex) {
			// トップ画面のポップアップが完全に閉じるまで待つ
			yield return null;
			
			// ポップアップを開く
			SingletonMonoBehaviour<RoomUIManager>.instance.OpenPopup(RoomUIManager.ePopupType.SOUND_BOOTH_DETAIL, dataIndex);
		}
	}
}
