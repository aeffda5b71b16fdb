/*
 * Swaps two characters found by position key. Each object takes the other's id, type, face, focus
 * and visibility, then slides from the other's old spot back to its own, or is simply left in
 * place when the frame count is 0. As a result each character appears to move into the other's
 * place.
 */
using Stage;
using UnityEngine;

namespace Story {
	namespace Command {
		/// <summary>
		/// 二人の立ち位置を入れ替える
		/// </summary>
		public class Change : Base {
			// 入力引数
			public enum eArgs {
				Pos1,		// 入れ替え先(1人目)
				Pos2,		// 入れ替え先(2人目)
				MoveFrame,	// 移動に要するフレーム数(通常0.5秒 60FPS値なので30)

				Count,
			}

			// 入力されなかったときにつかうデフォルトの移動時間
			private const float DefaultMoveFrame = 30f;

		    /// <summary>
		    /// コマンド実行処理
		    /// </summary>
			public override void ExecCommand() {
				string pos1			= _args[ 0 ];
				string pos2			= _args[ 1 ];
				// The third argument is read only when there are exactly three arguments; 30
				// frames at 60 per second is 0.5 s.
				float moveFrame		= (_args.Length == (int)eArgs.Count) ? float.Parse( _args[ 2 ] ) : DefaultMoveFrame;

				// 互いに入れ替える情報を取得する
				StoryCharacter chara1 = Manager.Instance.GetCharacterWithPos( pos1 );
				StoryCharacter chara2 = Manager.Instance.GetCharacterWithPos( pos2 );

				#region 画像情報

				// 座標を変更する
				Vector3 pos1v3			= chara1.transform.localPosition;
				Vector3 pos2v3			= chara2.transform.localPosition;

				// 変更する前に値のスワップ用に変更前の値を転送
				int chara1Id			= chara1.charaId;
				int chara1Type			= chara1.typeId;
				int chara1Face			= chara1.faceId;
				bool chara1Focus		= chara1.IsFocus();
				bool chara1Visible		= chara1.IsVisible();

				// 入れ替え作業① 相手の情報を1人目にセットする
				chara1.Setup( chara2.charaId, chara2.typeId, chara2.faceId );
				chara1.SetFocus( chara2.IsFocus() );
				chara1.SetVisible( chara2.IsVisible() );
				// This placement is needed because Setup moves the character back to its stored
				// default position.
				chara1.transform.localPosition = pos2v3;

				// 入れ替え作業② 1人目の情報を記録した値から2人目にセットする
				chara2.Setup( chara1Id, chara1Type, chara1Face );
				chara2.SetFocus( chara1Focus );
				chara2.SetVisible( chara1Visible );
				chara2.transform.localPosition = pos1v3;

				#endregion 画像情報

				#region 移動処理

				// Tweenの制御を有効化するために、無効になっているコンポーネントの制御を有効にする
				// 無効の状態だと操作しても挙動が変わらないので
				chara1.gameObject.SetActive( false );
				chara1.gameObject.SetActive( true );
				chara2.gameObject.SetActive( false );
				chara2.gameObject.SetActive( true );

				// With zero frames each object goes straight back to its own spot, so the swap is
				// instant.
				if( moveFrame == 0.0f ) {
					chara1.transform.localPosition = pos1v3;
					chara2.transform.localPosition = pos2v3;
				} else {
					// 移動にかかる時間
					float moveTime = ( moveFrame / 60.0f );

					// 移動アニメーションを行う
					System.Action<GameObject, Vector3, Vector3> MoveUpdate = delegate( GameObject chara, Vector3 from, Vector3 to ) {
						TweenPosition tween = chara.AddComponent<TweenPosition>();
						tween.from		= from;
						tween.to		= to;
						tween.duration	= moveTime;
						tween.SetOnFinished( delegate {
							// Tweenを破棄する事で暴走防止する
							// (入れ替わっていないキャラが散らばる事があった)
							UnityEngine.Object.Destroy( tween );
						} );
					};

					// キャラクターX → 移動先Y へ、 キャラクターY → 移動先X へ移動して入れ替わる
					MoveUpdate( chara1.gameObject, pos2v3, pos1v3 );
					MoveUpdate( chara2.gameObject, pos1v3, pos2v3 );
				}

				#endregion 移動処理

				base.ExecCommand();
			}
		}
	}
}
