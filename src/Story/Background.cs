/*
 * Parses the background id and, only when it differs from the last one, picks a path by the raw
 * argument's length: three characters or fewer use the three-digit template, four use the
 * four-digit one and six use the card template. Any other length passes an empty path. "12" gives
 * "Bg/Bg_012/Bg_012".
 */
using System;
using UnityEngine;

namespace Story {
	namespace Command {
		/// <summary>
		/// 背景を変更する
		/// </summary>
		public class Background : Base {
			private int		_bgId			= 0;

			private string	_imagePath		= "Bg/Bg_{0:D3}/Bg_{0:D3}";			// 通常背景
			private string	_bgTexturePath	= "Bg/Bg_{0:D4}/Bg_{0:D4}";			// マルチ背景
			private string	_cardBGPath		= "Card/{0}/bg/bg_{0}";				// 育成カード背景

			/// <summary>
			/// 背景ID
			/// </summary>
			public int bgId {
				get {
					return _bgId;
				}
			}

		    /// <summary>
		    /// コマンド実行処理
		    /// </summary>
			public override void ExecCommand() {
				int bgId = int.Parse( _args[ 0 ] );
				// The check compares parsed numbers, so "12" after "0012" is skipped even though
				// its path would differ.
				if( bgId != _bgId ) {
					_bgId = bgId;

					// 取得する背景情報によってパスを変える
					string bgPath;
					if( _args[ 0 ].Length <= 3 ) {
						// 通常背景
						bgPath = String.Format( _imagePath, bgId );
					} else if( _args[ 0 ].Length == 4 ) {
						// マルチ背景
						bgPath = String.Format( _bgTexturePath, bgId );
					} else if( _args[ 0 ].Length == 6 ) {
						// 育成カード背景
						bgPath = String.Format( _cardBGPath, bgId );
					} else {
						bgPath = String.Empty;
					}

					Manager.Instance.ChangeBackground( ref bgPath );
				}

				base.ExecCommand();
			}
		}
	}
}
