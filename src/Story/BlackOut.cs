/*
 * Fades out to black over the optional seconds and delay (1.0 and 0.5 by default), registers a
 * touch handler that always returns true, and completes when the fade ends.
 */
using Stage;
using UnityEngine;

namespace Story {
	namespace Command {
		/// <summary>
		/// 同じく暗転エフェクトを行うが、タップ可能にする
		/// 暗転前アニメーション後、ボタンを押さないと次が表示されない時に使う
		/// </summary>
		public class BlackOut : Base {
		    /// <summary>
		    /// コマンド実行処理
		    /// </summary>
			public override void ExecCommand() {
				float fadeTime	= 1.0f;
				float delayTime	= 0.5f;
				// Any other argument count, including none or more than two, keeps both defaults.
				if( _args.Length == 1 ) {
					fadeTime = float.Parse( _args[ 0 ] );
				} else if ( _args.Length == 2 ) {
					fadeTime = float.Parse( _args[ 0 ] );
					delayTime = float.Parse( _args[ 1 ] );
				}

				// タップ判定を取る
				Manager.Instance.SetTouchDelegate( OnTouchDelegate );

				StoryMask mask = Manager.Instance.GetFadeLayer();
				mask.ColorFadeOut( Color.black, OnCompleteCommand, fadeTime, delayTime );
			}

		    /// <summary>
		    /// タッチされた時の挙動
		    /// </summary>
			public override bool OnTouchDelegate() {
				return true;
			}
		}
	}
}
