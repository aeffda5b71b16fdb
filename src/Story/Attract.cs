/*
 * Scales each active character whose GameObject name appears in the colon-separated first argument
 * to 1.1 and every other character to 1.0, then completes at once. An argument of "3:5" matches
 * objects named "3" and "5".
 */
using System.Collections.Generic;
using Stage;
using UnityEngine;

namespace Story {
	namespace Command {
		/// <summary>
		/// 指定したキャラクターを強調する
		/// </summary>
		public class Attract : Base {
			private float _scaleSize		= 1.1f;	// 手前に表示される方の倍率
			private float _defaultScaleSize	= 1.0f;	// 手前に表示される方以外の倍率

		    /// <summary>
		    /// コマンド実行処理
		    /// </summary>
			public override void ExecCommand() {
				// Every other active character is set back to 1.0, so only the listed ones stay
				// enlarged.
				string[] targetName				= _args[0].Split( ':' );
				List<string> targetNameList		= new List<string>( targetName );
				List<StoryCharacter> charaList	= Manager.Instance.storyScene.GetActiveCharactor();

				int charaCount	= charaList.Count;
				for( int i = 0; i < charaCount; i++ ) {
					// 手前表示のキャラ以外の倍率を変更し、立ち位置から見て手前なキャラクターを強調させる
					float scaleSize = _defaultScaleSize;
					if( targetNameList.Contains( charaList[ i ].name ) ) {
						scaleSize	= _scaleSize;
					}

					ToScale( charaList[ i ].gameObject, scaleSize );
				}

				OnCompleteCommand();
			}

		    /// <summary>
		    /// キャラクターの大きさを変更する
		    /// </summary>
			public void ToScale( GameObject target, float toScale ) {
				Vector3 scale = Vector3.one * toScale;
				target.transform.localScale = scale;
			}
		}
	}
}
