/*
 * Handles touch on a default icon. A click reports the icon's index through CallbackDefault. Once
 * SetDrag has been called, a horizontal drag of more than 50 units to the left fires
 * DefaultIconDragNext and one to the right fires DefaultIconDragPrev.
 */
using UnityEngine;

namespace Stage
{
	public class MemberDefaultIcon : MonoBehaviour {
		public delegate void CallbackDefaultClickFunc( int index );
		public CallbackDefaultClickFunc CallbackDefault = null;
		
		public delegate void DefaultIconDragNextFunc();
		public DefaultIconDragNextFunc DefaultIconDragNext = null;
		public delegate void DefaultIconDragPrevFunc();
		public DefaultIconDragPrevFunc DefaultIconDragPrev = null;
		
		private float DRAG_MOVE = 50.0f;
		
		private bool _dragMoveFlag = false;
		private Vector2 moveTotal;
		
		private int _index;
		
		public int index{
			get{
				return _index;
			}
			set{
				_index = value;
			}
		}
		
		void OnClick()
		{
			if (CallbackDefault != null) {
				CallbackDefault(_index);
			}
		}

        /// <summary>
        /// Scales X and Y by ResourcesManager.TextureScaleRatio and leaves Z at 1; a UITexture must
        /// be on this object.
        /// </summary>
        public void SetAppropriateScale()
        {
            UITexture plateThumUITexture = this.gameObject.GetComponent<UITexture>();
            float scale = ResourcesManager.TextureScaleRatio;
            Vector3 scaleVector3 = Vector3.one;
            scaleVector3.x = scale;
            scaleVector3.y = scale;
            plateThumUITexture.transform.localScale = scaleVector3;

        }
		
		// mobile action
		private void OnDragStart()
		{
			moveTotal = Vector2.zero;
		}
		/// <summary>
		/// moveTotal is reset at drag start and whenever the callback fires, so each further
		/// threshold of movement is needed before firing again. Swipes do nothing until SetDrag is
		/// called.
		/// </summary>
		private void OnDrag(Vector2 delta)
		{
			// Movement builds up even before SetDrag is called, and it is cleared only at drag
			// start or after a callback fires.
			moveTotal += delta;
			
			if(_dragMoveFlag){
				// Example: deltas of -30 then -25 add up to -55, which passes -50, so next fires
				// once and the total resets; a total of +60 fires previous instead.
				if(moveTotal.x < -DRAG_MOVE){
					if(DefaultIconDragNext != null){
						DefaultIconDragNext ();
					}
					moveTotal = Vector2.zero;
				}else if(moveTotal.x > DRAG_MOVE){
					if(DefaultIconDragPrev != null){
						DefaultIconDragPrev ();
					}
					moveTotal = Vector2.zero;
				}
			}
		}
		
		public void SetDrag(){
			_dragMoveFlag = true;
		}
		
		
	}
}
