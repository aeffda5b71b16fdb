/*
 * Turns a horizontal drag into a single page turn. Drag deltas are summed; past 50 units left it
 * calls NextMove and the next callback, and past 50 units right it calls PrevMove and the prev
 * callback.
 */
namespace Stage
{
using System;
using UnityEngine;

public class LowerStampFlick : MonoBehaviour {
	private StampEditList _stampEditList;
	private Action _nextCallback;
	private Action _prevCallback;
	public Vector2 total;
	private bool _nonMoveFlag;

	public bool nonMoveFlag {
		get {
			return this._nonMoveFlag;
		}

		set {
			this._nonMoveFlag = value;
		}
	}

	public void SetStampScript(StampEditList stampEditList) {
		this._stampEditList = stampEditList;
	}

	public void SetNextCallback(Action callback) {
		this._nextCallback = callback;
	}

	public void SetPrevCallback(Action callback) {
		this._prevCallback = callback;
	}

	private void OnDragStart() {
		this.total = Vector2.zero;
	}

	/// <summary>
	/// nonMoveFlag latches after a move, so one drag fires at most once until OnDragEnd clears it.
	/// Example: deltas of -30 then -25 give -55, so NextMove fires on the second delta.
	/// </summary>
	private void OnDrag(Vector2 delta) {
		this.total += delta;

		if (!this.nonMoveFlag) {
			if (this.total.x < (-50.0f)) {
				if (this._stampEditList != null) {
					this._stampEditList.NextMove();
				}

				if (this._nextCallback != null) {
					this._nextCallback();
				}

				this.nonMoveFlag = true;
			} else if (this.total.x > 50.0f) {
				if (this._stampEditList != null) {
					this._stampEditList.PrevMove();
				}

				if (this._prevCallback != null) {
					this._prevCallback();
				}

				this.nonMoveFlag = true;
			}
		}
	}

	private void OnDragEnd() {
		this.nonMoveFlag = false;
	}
}
}
