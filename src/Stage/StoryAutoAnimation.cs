/*
 * Cycles a row of progress dots while the object is active: every frame bumps a counter, and once
 * it passes 30 the lit-dot count advances by one and wraps back to none. StartAnimation shows the
 * object and hides every dot, and StopAnimation hides the object, which also stops Unity calling
 * Update.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Stage {
	public class StoryAutoAnimation : MonoBehaviour {

		private const int UPDATE_INTERVAL	= 30;	// フレーム値

		[SerializeField]
		private List<UISprite> _progressSprite;	// 進行ドット

		private int _timeCount;				// 演出実行時間
		private int _progressCount;			// 進行ドットインデックス

		/// <summary>
		/// 更新
		/// <summary>
		public void Update() {
			_timeCount++;
			if( _timeCount > UPDATE_INTERVAL ) {
				UpdateProgress();
				_timeCount = 0;
			}
		}

		/// <summary>
		/// アニメーション開始
		/// <summary>
		public void StartAnimation() {
			gameObject.SetActive( true );
			_timeCount = 0;
			_progressCount = 0;
			int max = _progressSprite.Count;
			for( int i = 0; i < max; i++ ) {
				_progressSprite[ i ].gameObject.SetActive( false );
			}
		}
		
		/// <summary>
		/// 進行ドットを進行
		/// <summary>
		private void UpdateProgress() {
			int max = _progressSprite.Count;
			// With three dots the count runs 1, 2, 3, 0, 1 and so on, and each dot whose index is
			// below the count is lit.
			_progressCount = _progressCount < max ? _progressCount + 1 : 0;
			for( int i = 0; i < max; i++ ) {
				_progressSprite[ i ].gameObject.SetActive( ( i < _progressCount ) );
			}
		}

		/// <summary>
		/// アニメーション終了
		/// <summary>
		public void StopAnimation() {
			gameObject.SetActive( false );
		}
	}
}
