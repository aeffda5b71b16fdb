/*
 * Moves one jacket image through a ring of slots, each given by a JacketPosInfo holding position,
 * scale and draw depth. During a drag, the owner calls SetMovePosition with a 0–1 ratio to place
 * the jacket between its current slot (_moveIndex) and the neighbour in the drag direction,
 * wrapping between minIndex and maxIndex. ChangeIndex and ResetIndex choose the slot the jacket
 * will settle in, and ChangeMoveIndex commits that slot. PlayCenterAnimation then lets Update
 * slide the jacket toward slot _index until FinishCenterAnimation snaps it in place and reports
 * through _finishCenterAnimation. Slots at or beyond the fade bounds are hidden, SetMask tints by
 * distance from the centre slot, and the NGUI touch handlers forward clicks and drags with the
 * slot where the touch began.
 */
using UnityEngine;

namespace Stage
{
	public class LiveSelectJacket : MonoBehaviour
	{
		public enum eDirection
		{
			None,
			Right,
			Left
		}

		/// <summary>
		/// One slot in the ring: where a jacket sits there, how large it is, and its NGUI draw
		/// depth.
		/// </summary>
		public struct JacketPosInfo
		{
			public Vector3 pos;

			public Vector3 scale;

			public int depth;
		}

		public delegate void OnDragStartEndNotification(int index);

		public delegate void OnDragNotification(Vector2 pos, int index);

		public delegate void OnClickNotification(int index);

		public delegate void OnFinishAnimation(int index);

		/// <summary>
		/// Share of a move past which the jacket takes the next slot's depth. SetMovePosition uses
		/// the same 0.5 as a literal.
		/// </summary>
		private const float INDEX_CHANGE_RATIO = 0.5f;

		/// <summary>
		/// Update moves 30 units per 0.0166 seconds, so speed follows Time.deltaTime. A
		/// 0.0332-second frame moves 60 units.
		/// </summary>
		private const float ONE_FRAME_MOVE_DIST = 30f;

		private const float ONE_FRAME_TIME = 0.0166f;

		/// <summary>
		/// Default centre slot, which Init applies. Tinting and the scale curves in SetMovePosition
		/// measure from the centre.
		/// </summary>
		private const int CENTER_JACKET_INDEX = 3;

		[SerializeField]
		private UITexture _jacketSprite;

		public LiveSelectJacket.OnDragStartEndNotification _onDragStartCallBack;

		public LiveSelectJacket.OnDragNotification _onDragCallBack;

		public LiveSelectJacket.OnDragStartEndNotification _onDragEndCallBack;

		public LiveSelectJacket.OnClickNotification _clickCallBack;

		public LiveSelectJacket.OnFinishAnimation _finishCenterAnimation;

		private LiveSelectJacket.JacketPosInfo[] _jacketPosInfoArray;

		/// <summary>
		/// Tints by distance from the centre: the centre slot keeps full colour, adjacent slots get
		/// 0.65, and all others get 0.5. Each has alpha 1.
		/// </summary>
		private Color DEEP_MASK_COLOR = new Color(0.5f, 0.5f, 0.5f);

		private Color MASK_COLOR = new Color(0.65f, 0.65f, 0.65f);

		private Color NOT_MASK_COLOR = new Color(1f, 1f, 1f);

		/// <summary>
		/// Slot the jacket held when the touch began. Every drag callback reports this slot even if
		/// _index changes mid-drag.
		/// </summary>
		private int _touchIndex;

		private bool _playAnimationFlag;

		/// <summary>
		/// Init sets the slot range and the fade range to the whole array. The owner may narrow the
		/// fade range so jackets vanish before the ends.
		/// </summary>
		private int _minIndex;

		private int _maxIndex;

		private int _minFadeIndex;

		private int _maxFadeIndex;

		/// <summary>
		/// Slot the jacket is heading for. It can differ from _moveIndex while a drag is undecided.
		/// </summary>
		private int _index;

		/// <summary>
		/// Slot the current drag starts from. SetMovePosition interpolates away from it.
		/// </summary>
		private int _moveIndex;

		private int _dataIndex;

		private int _centerJacketIndex;

		public int minIndex
		{
			get
			{
				return this._minIndex;
			}
			set
			{
				this._minIndex = value;
			}
		}

		public int maxIndex
		{
			get
			{
				return this._maxIndex;
			}
			set
			{
				this._maxIndex = value;
			}
		}

		public int minFadeIndex
		{
			get
			{
				return this._minFadeIndex;
			}
			set
			{
				this._minFadeIndex = value;
			}
		}

		public int maxFadeIndex
		{
			get
			{
				return this._maxFadeIndex;
			}
			set
			{
				this._maxFadeIndex = value;
			}
		}

		public int index
		{
			get
			{
				return this._index;
			}
			set
			{
				this._index = value;
			}
		}

		public int moveIndex
		{
			get
			{
				return this._moveIndex;
			}
			set
			{
				this._moveIndex = value;
			}
		}

		public int dataIndex
		{
			get
			{
				return this._dataIndex;
			}
			set
			{
				this._dataIndex = value;
			}
		}

		public int centerJacketIndex
		{
			set
			{
				this._centerJacketIndex = value;
			}
		}

		/// <summary>
		/// Must run before Update, SetMovePosition or FinishCenterAnimation, since they all index
		/// the stored array.
		/// </summary>
		public virtual void Init(LiveSelectJacket.JacketPosInfo[] JacketPosInfoArray)
		{
			this._jacketPosInfoArray = JacketPosInfoArray;
			this._minIndex = 0;
			this._maxIndex = this._jacketPosInfoArray.Length - 1;
			this._minFadeIndex = this._minIndex;
			this._maxFadeIndex = this._maxIndex;
			this._playAnimationFlag = false;
			this._centerJacketIndex = 3;
		}

		private void Update()
		{
			if (!this._playAnimationFlag)
			{
				return;
			}
			// targetDistance is the signed distance from the current position to the target slot; the sign
			// sets the direction of this frame's step.
			float targetDistance = this._jacketPosInfoArray[this._index].pos.x - base.gameObject.transform.localPosition.x;
			Vector3 localPosition = base.gameObject.transform.localPosition;
			// A jacket headed left toward the minimum slot, or right toward the maximum, snaps
			// there at once instead of sliding.
			if (targetDistance < 0f)
			{
				localPosition.x -= 30f * Time.deltaTime / 0.0166f;
				if (this._index == this._minIndex)
				{
					this.FinishCenterAnimation();
					return;
				}
			}
			else
			{
				localPosition.x += 30f * Time.deltaTime / 0.0166f;
				if (this._index == this._maxIndex)
				{
					this.FinishCenterAnimation();
					return;
				}
			}
			float targetDistanceAfterStep = this._jacketPosInfoArray[this._index].pos.x - localPosition.x;
			// Stops when within 30 units before or after the step, or when the step crosses the
			// target. For example, with the target at 100 and the jacket at 40, the step reaches
			// 70, 30 remains, and the jacket snaps to 100.
			if (Mathf.Abs(targetDistance) <= 30f || Mathf.Abs(targetDistanceAfterStep) <= 30f || (targetDistance < 0f && targetDistanceAfterStep > 0f) || (targetDistance > 0f && targetDistanceAfterStep < 0f))
			{
				this.FinishCenterAnimation();
				return;
			}
			Vector3 localScale = base.gameObject.transform.localScale;
			// stepShare is the share of the remaining distance covered this frame; scale moves by the
			// same share. E.g. 30 of 120 gives 0.25 of the scale gap.
			float stepShare = (localPosition.x - base.gameObject.transform.localPosition.x) / (this._jacketPosInfoArray[this._index].pos.x - base.gameObject.transform.localPosition.x);
			localScale.x = (this._jacketPosInfoArray[this._index].scale.x - base.gameObject.transform.localScale.x) * stepShare + base.gameObject.transform.localScale.x;
			// Height follows width so the jacket scales uniformly, and z is left unchanged.
			localScale.y = localScale.x;
			// Alpha is set from this frame's share alone, not accumulated. It falls at the
			// fade-bound slots and rises at the slots just inside them.
			if (this._index == this._minFadeIndex || this._index == this._maxFadeIndex)
			{
				Color jacketColor = this._jacketSprite.color;
				jacketColor.a = 1f - stepShare;
				this._jacketSprite.color = jacketColor;
			}
			else
			{
				if (this._index == this._minFadeIndex + 1 || this._index == this._maxFadeIndex - 1)
				{
					Color jacketColor = this._jacketSprite.color;
					jacketColor.a = 1f * stepShare;
					this._jacketSprite.color = jacketColor;
				}
			}
			base.gameObject.transform.localPosition = localPosition;
			base.gameObject.transform.localScale = localScale;
		}

		/// <summary>
		/// The deactivate-then-activate pair makes the widget re-enable with the new texture.
		/// </summary>
		public void SetData(Texture2D texture)
		{
			this._jacketSprite.mainTexture = texture;
			base.gameObject.SetActive(false);
			base.gameObject.SetActive(true);
		}

		/// <summary>
		/// A ratio of 0 leaves the jacket at its current slot and 1 puts it on the neighbour. For
		/// example, with slots at x 0 and 200, a ratio of 0.25 gives x 50.
		/// </summary>
		public void SetMovePosition(float ratio, LiveSelectJacket.eDirection direction)
		{
			int nextIndex;
			// Moving left from the minimum slot wraps to the maximum. Moving right wraps the other
			// way.
			if (direction == LiveSelectJacket.eDirection.Left)
			{
				nextIndex = this._moveIndex - 1;
				if (nextIndex < this._minIndex)
				{
					nextIndex = this._maxIndex;
				}
				// Left drag alpha: a jacket leaving maxFadeIndex fades in with the ratio, and one
				// leaving minFadeIndex+1 fades out. Jackets outside the fade range stay hidden,
				// and all others are opaque.
				if (this._moveIndex == this._maxFadeIndex)
				{
					Color jacketColor = this._jacketSprite.color;
					jacketColor.a = 1f * ratio;
					this._jacketSprite.color = jacketColor;
				}
				else
				{
					if (this._moveIndex == this._minFadeIndex + 1)
					{
						Color jacketColor = this._jacketSprite.color;
						jacketColor.a = 1f * (1f - ratio);
						this._jacketSprite.color = jacketColor;
					}
					else
					{
						if (this._moveIndex <= this._minFadeIndex || this._moveIndex > this._maxFadeIndex)
						{
							Color jacketColor = this._jacketSprite.color;
							jacketColor.a = 0f;
							this._jacketSprite.color = jacketColor;
						}
						else
						{
							Color jacketColor = this._jacketSprite.color;
							jacketColor.a = 1f;
							this._jacketSprite.color = jacketColor;
						}
					}
				}
			}
			else
			{
				nextIndex = this._moveIndex + 1;
				if (nextIndex > this._maxIndex)
				{
					nextIndex = this._minIndex;
				}
				// Right drag mirrors the left rules, with the roles of the two fade bounds
				// swapped.
				if (this._moveIndex == this._minFadeIndex)
				{
					Color jacketColor = this._jacketSprite.color;
					jacketColor.a = 1f * ratio;
					this._jacketSprite.color = jacketColor;
				}
				else
				{
					if (this._moveIndex == this._maxFadeIndex - 1)
					{
						Color jacketColor = this._jacketSprite.color;
						jacketColor.a = 1f * (1f - ratio);
						this._jacketSprite.color = jacketColor;
					}
					else
					{
						if (this._moveIndex < this._minFadeIndex || this._moveIndex >= this._maxFadeIndex)
						{
							Color jacketColor = this._jacketSprite.color;
							jacketColor.a = 0f;
							this._jacketSprite.color = jacketColor;
						}
						else
						{
							Color jacketColor = this._jacketSprite.color;
							jacketColor.a = 1f;
							this._jacketSprite.color = jacketColor;
						}
					}
				}
			}
			Vector3 pos = this._jacketPosInfoArray[this._moveIndex].pos;
			Vector3 targetPos = this._jacketPosInfoArray[nextIndex].pos;
			float moveX = (targetPos.x - pos.x) * ratio;
			pos.x += moveX;
			base.gameObject.transform.localPosition = pos;
			Vector3 scale = this._jacketPosInfoArray[this._moveIndex].scale;
			Vector3 targetScale = this._jacketPosInfoArray[nextIndex].scale;
			// Leaving the centre for the slot beside it uses ease-out 1-(r-1)^4, and entering the
			// centre uses ease-in r^4. Every other move is linear. At ratio 0.5, ease-in covers
			// 0.0625 of the scale gap and ease-out covers 0.9375.
			if ((direction != LiveSelectJacket.eDirection.Left || nextIndex != this._centerJacketIndex - 1) && (direction != LiveSelectJacket.eDirection.Right || nextIndex != this._centerJacketIndex + 1))
			{
				if (nextIndex == this._centerJacketIndex)
				{
					float easeInScaleStep = (targetScale.x - scale.x) * Mathf.Pow(ratio, 4f);
					scale.x += easeInScaleStep;
					scale.y += easeInScaleStep;
				}
				else
				{
					float linearScaleStep = (targetScale.x - scale.x) * ratio;
					scale.x += linearScaleStep;
					scale.y += linearScaleStep;
				}
			}
			else
			{
				float easeOutScaleStep = (targetScale.x - scale.x) * (-1f * Mathf.Pow(ratio - 1f, 4f) + 1f);
				scale.x += easeOutScaleStep;
				scale.y += easeOutScaleStep;
			}
			base.gameObject.transform.localScale = scale;
			// Draw depth switches at the halfway point so the jacket layers as if it already sits
			// in the slot it is nearer to.
			if (ratio > 0.5f)
			{
				this._jacketSprite.depth = this._jacketPosInfoArray[nextIndex].depth;
			}
			else
			{
				this._jacketSprite.depth = this._jacketPosInfoArray[this._moveIndex].depth;
			}
		}

		/// <summary>
		/// Points _index at the neighbour of _moveIndex and retints the jacket. It returns false
		/// when _index is already there. _moveIndex is left alone so ResetIndex can undo the
		/// choice.
		/// </summary>
		public bool ChangeIndex(LiveSelectJacket.eDirection direction)
		{
			int num;
			if (direction == LiveSelectJacket.eDirection.Left)
			{
				num = this._moveIndex - 1;
				if (num < this._minIndex)
				{
					num = this._maxIndex;
				}
			}
			else
			{
				num = this._moveIndex + 1;
				if (num > this._maxIndex)
				{
					num = this._minIndex;
				}
			}
			if (this._index == num)
			{
				return false;
			}
			this._index = num;
			this.SetMask();
			return true;
		}

		/// <summary>
		/// Commits one step in the given direction, with wrap, and aligns _index with the new
		/// _moveIndex.
		/// </summary>
		public void ChangeMoveIndex(LiveSelectJacket.eDirection direction)
		{
			if (direction == LiveSelectJacket.eDirection.Left)
			{
				this._moveIndex--;
				if (this._moveIndex < this._minIndex)
				{
					this._moveIndex = this._maxIndex;
				}
			}
			else
			{
				this._moveIndex++;
				if (this._moveIndex > this._maxIndex)
				{
					this._moveIndex = this._minIndex;
				}
			}
			this._index = this._moveIndex;
		}

		/// <summary>
		/// Undoes a pending ChangeIndex by returning _index to _moveIndex. It returns whether
		/// anything changed.
		/// </summary>
		public bool ResetIndex()
		{
			if (this._index == this._moveIndex)
			{
				return false;
			}
			this._index = this._moveIndex;
			this.SetMask();
			return true;
		}

		/// <summary>
		/// Makes the target slot the start for later drags and starts Update's slide toward it.
		/// </summary>
		public void PlayCenterAnimation()
		{
			this._moveIndex = this._index;
			this._playAnimationFlag = true;
			this.SetMask();
			if (this._index == this._minFadeIndex + 1 || this._index == this._maxFadeIndex - 1)
			{
				Color jacketColor = this._jacketSprite.color;
				if (jacketColor.a == 0f)
				{
					jacketColor.a += 0.05f;
				}
				this._jacketSprite.color = jacketColor;
			}
		}

		/// <summary>
		/// Retints the jacket, then hides it when its slot is at or beyond either fade bound and
		/// shows it otherwise.
		/// </summary>
		public void SetFade()
		{
			this.SetMask();
			if (this._moveIndex <= this._minFadeIndex || this._moveIndex >= this._maxFadeIndex)
			{
				Color jacketColor = this._jacketSprite.color;
				jacketColor.a = 0f;
				this._jacketSprite.color = jacketColor;
			}
			else
			{
				Color jacketColor = this._jacketSprite.color;
				jacketColor.a = 1f;
				this._jacketSprite.color = jacketColor;
			}
		}

		/// <summary>
		/// Because every tint has alpha 1, this also makes the jacket opaque. SetFade and
		/// FinishCenterAnimation set alpha afterwards where the jacket must be hidden.
		/// </summary>
		public void SetMask()
		{
			if (this._index == this._centerJacketIndex)
			{
				this._jacketSprite.color = this.NOT_MASK_COLOR;
			}
			else
			{
				if (Mathf.Abs(this._index - this._centerJacketIndex) == 1)
				{
					this._jacketSprite.color = this.MASK_COLOR;
				}
				else
				{
					this._jacketSprite.color = this.DEEP_MASK_COLOR;
				}
			}
		}

		/// <summary>
		/// Snaps position, scale and depth exactly to the target slot, and stops Update before
		/// notifying. Visibility is judged by _moveIndex, which PlayCenterAnimation made equal to
		/// _index.
		/// </summary>
		private void FinishCenterAnimation()
		{
			base.gameObject.transform.localPosition = this._jacketPosInfoArray[this._index].pos;
			base.gameObject.transform.localScale = this._jacketPosInfoArray[this._index].scale;
			this._jacketSprite.depth = this._jacketPosInfoArray[this._index].depth;
			this._playAnimationFlag = false;
			if (this._moveIndex <= this._minFadeIndex || this._moveIndex >= this._maxFadeIndex)
			{
				Color jacketColor = this._jacketSprite.color;
				jacketColor.a = 0f;
				this._jacketSprite.color = jacketColor;
			}
			else
			{
				Color jacketColor = this._jacketSprite.color;
				jacketColor.a = 1f;
				this._jacketSprite.color = jacketColor;
			}
			if (this._finishCenterAnimation != null)
			{
				this._finishCenterAnimation(this._index);
			}
		}

		/// <summary>
		/// NGUI click message. The touch slot is recorded only when a click callback is registered.
		/// </summary>
		private void OnClick()
		{
			if (this._clickCallBack != null)
			{
				this._touchIndex = this._index;
				this._clickCallBack(this._touchIndex);
			}
		}

		/// <summary>
		/// The touch slot is recorded whether or not a start callback is set, so later drag and end
		/// callbacks can use it.
		/// </summary>
		private void OnDragStart()
		{
			this._touchIndex = this._index;
			if (this._onDragStartCallBack != null)
			{
				this._onDragStartCallBack(this._touchIndex);
			}
		}

		/// <summary>
		/// Forwards the drag delta unchanged, together with the slot where the drag began.
		/// </summary>
		private void OnDrag(Vector2 delta)
		{
			if (this._onDragCallBack != null)
			{
				this._onDragCallBack(delta, this._touchIndex);
			}
		}

		private void OnDragEnd()
		{
			if (this._onDragEndCallBack != null)
			{
				this._onDragEndCallBack(this._touchIndex);
			}
		}
	}
}
