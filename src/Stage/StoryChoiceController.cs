/*
 * Lazily created singleton that tracks the story's choice buttons and their starting positions in
 * two parallel lists. AddChoiceButton registers each button once and AdjustChoiceButton places
 * them. OpenChoiceButton shows one choice and starts waiting. A tap goes to ChoiceButton, which
 * records the first selection and tells Manager. CloseChoiceButtons hides the others and plays the
 * selection. Each button then calls CompleteInvisibleButton, and the last one ends the wait and
 * runs the current command.
 */
using System.Collections.Generic;
using Story;
using UnityEngine;

namespace Stage {
	/// <summary>
	/// ストーリー内の選択肢ボタン処理制御用
	/// </summary>
	public class StoryChoiceController {
		public const int NONE_SELECTED_INDEX = -1;
		private List<StoryChoiceButton> _choiceButtonList;		// 表示されている選択肢
		private List<Vector3> _choiceButtonDefaultPosList;		// 選択肢の座標初期値

		/// <summary>
		/// Index into the button list; it stays -1 until a tap and is cleared by each
		/// OpenChoiceButton.
		/// </summary>
		private int _selectedIndex = NONE_SELECTED_INDEX;		// 選ばれた選択肢の番号
		private bool _autoPlayContinuation;						// 選択肢の選択後に自動進行で動かすかどうか
		private bool _isWaitSelect = false;						// 選択動作をしているかどうか

		/// <summary>
		/// 自動進行で動かすかどうかセット
		/// </summary>
		public bool autoPlayContinuation {
			set {
				_autoPlayContinuation = value;
			}
		}

		/// <summary>
		/// 選択動作をしているかどうか
		/// </summary>
		public bool isWaitSelect {
			get {
				return _isWaitSelect;
			}
		}

		private StoryChoiceController() {}

		#region シングルトンパターン
		private static StoryChoiceController _instance = null;

		/// <summary>
		/// インスタンスを返す、なければ生成する
		/// </summary>
		public static StoryChoiceController Instance {
			get {
				if( _instance == null ) {
					_instance = new StoryChoiceController();
					// DestroyInstance only drops the reference, so the next access creates a fresh
					// instance with empty lists.
					_instance.Init();
				}
				
				return _instance;
			}
		}
		
		/// <summary>
		/// シングルトンのインスタンスを消し去る
		/// </summary>
		public static void DestroyInstance() {
			_instance = null;
		}
		#endregion

		/// <summary>
		/// 初期化
		/// </summary>
		public void Init() {
			_choiceButtonList = new List<StoryChoiceButton>();
			_choiceButtonDefaultPosList = new List<Vector3>();
		}
		
		/// <summary>
		/// すべてのデータを初期化する
		/// </summary>
		public void Reset() {
			// Both lists are replaced with empty ones, so buttons have to be added again; the
			// auto-play and wait flags keep their values.
			Init();
			_selectedIndex = NONE_SELECTED_INDEX;
		}

		/// <summary>
		/// 選択肢ボタンを追加する
		/// </summary>
		public void AddChoiceButton( StoryChoiceButton button ) {
			// Duplicates are ignored, and a button's position at registration shares its index
			// with the button.
			if( !_choiceButtonList.Contains( button ) ) {
				// 登録していない場合は 位置とともに登録
				_choiceButtonList.Add( button );
				_choiceButtonDefaultPosList.Add( button.transform.localPosition );
			}
		}
		
		/// <summary>
		/// 選択肢ボタンを表示する
		/// </summary>
		public void OpenChoiceButton( int index, string labelText, int tag ) {
			_selectedIndex = NONE_SELECTED_INDEX;

			// index must be below the number of registered buttons, or the List indexer throws.
			StoryScene scene = Manager.Instance.storyScene;

			// 選択肢時はAutoボタンを外す
			scene.menuBar.ChangeAutoButton( false );

			// 想定して設定された数の選択肢しか受け付けない
			_choiceButtonList[ index ].SetupButton( labelText, tag );

			_isWaitSelect = true;
			scene.SetEnableMask( true, 1200 );
		}

		/// <summary>
		/// 選択肢ボタンを非表示にする
		/// </summary>
		public void CloseChoiceButtons() {
			int buttonCount = _choiceButtonList.Count;
			for( int i = 0; i < buttonCount; i++ ) {
				// When nothing is selected (-1), every button just hides.
				if( i != _selectedIndex ) {
					_choiceButtonList[ i ].SetVisible( false );
				} else {
					_choiceButtonList[ i ].OnSelected();
				}
			}
		}

		/// <summary>
		/// すべてのボタンが非表示になるとコールされる
		/// </summary>
		public void CompleteInvisibleButton() {
			int buttonCount			= _choiceButtonList.Count;
			int invisibleButtonCount= 0;

			for( int i = 0; i < buttonCount; i++ ) {
				if( !_choiceButtonList[ i ].isVisible ) {
					invisibleButtonCount++;
				}
			}
			// Every button calls this when it hides. With three buttons, the first two calls do
			// nothing and the third ends the wait.
			if( buttonCount == invisibleButtonCount ) {
				StoryScene scene = Manager.Instance.storyScene;

				// すべてのボタンが非表示になっていたら、表示選択時の動作を行う
				_isWaitSelect = false;
				scene.SetEnableMask( false, 1200 );
				// Auto-play restarts only if autoPlayContinuation was set beforehand.
				if( _autoPlayContinuation ) {
					scene.StartAutoPlay();
				}

				Manager.Instance.ExecCurrentCommand();
			}
		}

		/// <summary>
		/// 選択肢の数に合わせて位置を調整する
		/// </summary>
		public void AdjustChoiceButton( int choiceCount ) {
			int buttonCount		= _choiceButtonList.Count;
			int[] choiceIndex	= new int[ buttonCount ];

			// Two choices use the default positions of slots 1 and 2, three use 0, 1 and 2, and
			// one choice is centred using slot 0's x and slot 1's y. The one-choice case therefore
			// needs at least two registered buttons.
			switch( choiceCount ) {
				case 1:
					choiceIndex[ 0 ] = 0;
					break;
				case 2:
					choiceIndex[ 0 ] = 1;
					choiceIndex[ 1 ] = 2;
					break;
				case 3:
					choiceIndex[ 0 ] = 0;
					choiceIndex[ 1 ] = 1;
					choiceIndex[ 2 ] = 2;
					break;
				default:
					break;
			}

			if( 1 == choiceCount ) {
				// ボタン数が1個なら中央に移動させる
				Vector3 centerPos = _choiceButtonDefaultPosList[ 0 ];
				centerPos.y = _choiceButtonDefaultPosList[ 1 ].y;
				_choiceButtonList[ 0 ].transform.localPosition = centerPos;
			} else {
				for( int i = 0; i < choiceCount; i++ ) {
					_choiceButtonList[ i ].transform.localPosition = _choiceButtonDefaultPosList[ choiceIndex[i] ];
				}
			}
		}

		/// <summary>
		/// 選択肢のボタンがタップされた時にコールされる
		/// </summary>
		public void ChoiceButton( int tagId, StoryChoiceButton button ) {
			// 選択完了を候補欄外までタップしてもらえないので外でも送れるように
			if( _selectedIndex == NONE_SELECTED_INDEX ) {
				// The first tap wins, and later taps are ignored until OpenChoiceButton clears the
				// selection.
				_selectedIndex = _choiceButtonList.IndexOf( button );
				Manager.Instance.SelectChoice( tagId );
			}
		}

		/// <summary>
		/// 選択肢候補をアニメーションしきったらタップできるように
		/// </summary>
		public void CheckAndUnlockAllButton() {
			int buttonCount = _choiceButtonList.Count;
			// 誰かが最中なら何もしない
			for( int i = 0; i < buttonCount; i++ ) {
				// Any button still animating in blocks the unlock; the last one to finish unlocks
				// all of them.
				if( _choiceButtonList[ i ].isPlayingStartAnime ) {
					return;
				}
			}
			// 誰も最中でないなら有効に
			for( int i = 0; i < buttonCount; i++ ) {
				_choiceButtonList[ i ].UnlockButton();
			}
		}
	}
}
