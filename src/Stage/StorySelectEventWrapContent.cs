/*
 * Shows a long vertical list on an NGUI scroll view using at most _plateNum plate objects. When a
 * plate scrolls past one edge of the panel, it moves to the next data slot beyond the other edge
 * and is refilled through the PlateSetData callback. Callers set plateHeightList and margin, then
 * call CreateList, which computes each slot's Y, spawns the plates, and turns the scroll view and
 * bar on only when the plates overflow the panel. Start routes the panel's clipping-move event to
 * WrapContent, which tracks the data indices of the top and bottom plates.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Stage
{
	public class StorySelectEventWrapContent : MonoBehaviour
	{
		#region delegate define
        public delegate void InitPlate(GameObject clone);
		public delegate void PlateSetData(GameObject plateObj,int dataIndex);
		#endregion


		#region pubric valiable define
        public Dictionary<int,int> plateHeightList
        {
            get{
                return _plateHeightList;
            }
			set{
				_plateHeightList = value;
			}
        }
        public float margin
        {
            get{
                return _margin;
            }
            set{
                _margin = value;
            }
        }
		#endregion


		#region MonoBehaviour method
		void Start(){
	    	if(_mScroll != null){
            	// Assigning replaces any handler already on onClipMove.
            	_mScroll.GetComponent<UIPanel>().onClipMove = new UIPanel.OnClippingMoved(OnMove);
			}
		}
		#endregion

		#region private method
		void OnMove(UIPanel panel)
		{
			WrapContent();
		}
		#endregion


        #region pubric method

        /// <summary>
        /// Null callbacks keep the ones set by an earlier call.
        /// </summary>
        public void CreateList(int dataNumber,InitPlate initPlate = null ,PlateSetData plateSetData = null)
        {
            if (initPlate != null)
            {
                _initPlate = initPlate;
            }
            if (plateSetData != null)
            {
                _plateSetData = plateSetData;
            }

			// One slot per plateHeightList entry. WrapContent reads slots up to dataNumber - 1, so
			// heights are needed for keys 0 to dataNumber - 1.
			CreateTransformList();

			int plateCrateNum = 0;
			// Pool size is the smaller of dataNumber and _plateNum: 3 items make 3 plates, 20 make
			// 6.
			if(dataNumber < _plateNum){
				plateCrateNum = dataNumber;
			}else{
				plateCrateNum = _plateNum;
			}


			NGUITools.DestroyChildren(_wrapcontent);
			_mChildren.Clear();


			for (int i = 0; i < plateCrateNum; i++){
				GameObject clone = NGUITools.AddChild(_wrapcontent.gameObject,_prefabPlate);

				_mChildren.Add(clone.transform);

                if (_initPlate != null)
                {
                    _initPlate(clone);
                }

				Vector3 pos = Vector3.zero;
				pos.y = _transformList[i];
				clone.transform.localPosition = pos;
				UpdateItem(_mChildren[i],i);
			}
			_topIndex = 0;
			// With dataNumber 0 no plate is made and _bottomIndex becomes -1, which the scroll
			// check below handles.
			_bottomIndex = plateCrateNum - 1;
			_minIndex = 0;
			_maxIndex = dataNumber - 1;

			_mScroll.ResetPosition();
			_mScroll.restrictWithinPanel = true;
			_startPosY = 0;

			// Corners are moved into the content's local space; NGUI orders them so index 0 is
			// bottom-left and 2 is top-right.
			Vector3[] corners = _mPanel.worldCorners;

            for (int j = 0; j < 4; j++)
            {
                Vector3 v = corners[j];

                v = _wrapcontent.InverseTransformPoint(v);

                corners[j] = v;
            }
			
            float yMin = corners[0].y;

            // Scrolling stays off when the list is empty or the panel's bottom edge is at or below
            // the last created plate's centre. For example, a panel bottom of -300 and a last
            // centre of -220 give -300 <= -220, so scrolling is switched off.
            if (_bottomIndex < 0 || yMin <= _transformList[_bottomIndex] )
            {
				_mScroll.enabled = false;
				_mScrollBar.gameObject.SetActive(false);
            }else{
				_mScroll.enabled = true;
				_mScrollBar.gameObject.SetActive(true);
			}
            
        }
		#endregion

        #region private method
		void UpdateItem(Transform item, int realIndex)
        {
            if (_plateSetData != null)
            {
                _plateSetData(item.gameObject,realIndex);
            }
        }


		public void WrapContent()
		{
		    Vector3[] corners = _mPanel.worldCorners;

			for (int i = 0; i < 4; i++){
				Vector3 v = corners[i];

				v = _wrapcontent.InverseTransformPoint(v);

				corners[i] = v;
			}

			Vector3 center = Vector3.Lerp(corners[0], corners[2], 0.5f);

			float yMax = corners[2].y;
			float yMin = corners[0].y;

            // Truncated shift of the panel centre since the last wrap. Positive means the view
            // moved down toward later items, negative means back up, and shifts under one unit
            // count as zero.
            int gapMoveY = (int)(_startPosY - center.y);

            if (gapMoveY > 0){

                float topDistance = _transformList[_topIndex] - yMax;

                // The top plate is recycled once its centre is more than its own height above the
                // panel's top edge; for example, centre 0, height 100 and yMax -150 give 150 >
                // 100.
                if (topDistance > _plateHeightList[_topIndex])
                {

					for (int i = 0, imax = _mChildren.Count; i < imax; ++i){
						Transform t = _mChildren[i];
						// Exact float match works because every plate Y is copied straight from
						// _transformList.
						if(t.localPosition.y == _transformList[_topIndex]){
							Vector3 pos = t.localPosition;
							// At the end of the data nothing moves and the indices stay put.
							if(_bottomIndex + 1 < _transformList.Count){ 
								pos.y = _transformList[_bottomIndex+1];
								_mChildren[i].localPosition = pos;
                                _topIndex++;
                                _bottomIndex++;
                                UpdateItem(t, _bottomIndex);
								break;
							}
						}
					}

                    // The baseline resets only after the threshold test passes, and at most one
                    // plate moves per call.
                    _startPosY = center.y;

                    if (yMin < _transformList[_maxIndex] || yMax > _transformList[_minIndex])
                    {
                        _mScroll.restrictWithinPanel = true;
                    }
                }

            }
            else if (gapMoveY < 0)
            {

                float bottomDistance = yMin - _transformList[_bottomIndex];

                // Mirror case: the bottom plate moves above the top once its centre is more than
                // its height below the panel's bottom edge.
                if (bottomDistance > _plateHeightList[_bottomIndex])
                {

					for (int i = 0, imax = _mChildren.Count; i < imax; ++i){
						Transform t = _mChildren[i];
						if(t.localPosition.y == _transformList[_bottomIndex]){
							Vector3 pos = t.localPosition;
							if(_topIndex - 1 >= 0){
								pos.y = _transformList[_topIndex-1];
								_mChildren[i].localPosition = pos;
                                _topIndex--;
                                _bottomIndex--;
                                UpdateItem(t, _topIndex);
								break;
							}
						}
					}

                    _startPosY = center.y;

                    if (yMin < _transformList[_maxIndex] || yMax > _transformList[_minIndex])
                    {
                        _mScroll.restrictWithinPanel = true;
                    }
                }

            }
		}

        /// <summary>
        /// Returns the slot nearest posY; for example, slots 0 and -110 with posY -60 give
        /// distances 60 and 50, so the result is 1. Positions outside every slot pair return 0.
        /// </summary>
        private int CalcRealIndex(float posY){
			int len = _transformList.Count;
			int realIndex = 0;
            for (int i = 0; i < len - 1; i++)
            {
                if (posY <= _transformList[i] && posY >= _transformList[i + 1])
                {
                    float calc0,calc1;
                    calc0 = Mathf.Abs(_transformList[i] - posY);
                    calc1 = Mathf.Abs(_transformList[i + 1] - posY);

                    if (calc0 < calc1)
                    {
                        realIndex = i;
                    }else{
                        realIndex = i + 1;
                    }
                    break;
                }
            }
            return realIndex;
         }

        /// <summary>
        /// Span between the highest and lowest plate centres; needs at least one plate, since it
        /// reads _mChildren[0].
        /// </summary>
        private float CalcExtents()
        {
            int len = _mChildren.Count;
            float maxY = _mChildren[0].localPosition.y;
            float minY = _mChildren[0].localPosition.y;

            for (int i = 0; i < len; i++)
            {
                if (_mChildren[i].localPosition.y > maxY)
                {
                    maxY = _mChildren[i].localPosition.y;

                }
            }
            for (int i = 0; i < len; i++)
            {
                if (_mChildren[i].localPosition.y < minY)
                {
                    minY = _mChildren[i].localPosition.y;
                }
            }

            float extents = maxY - minY;
            return extents;
        }

        private void CreateTransformList()
        {
            int count = _plateHeightList.Count;

            if(_transformList != null){
                _transformList.Clear();
            }else{
                _transformList = new Dictionary<int, float>(); 
            }

            // Slot 0 sits at Y 0 and each later slot lies lower by the margin plus half of both
            // heights, leaving the margin between plate edges. For example, heights 100 and 120
            // with margin 10 put slot 1 at -120. Keys must run unbroken from 0.
            _transformList.Add(0,0);
			for (int i = 1; i < count; i++)
            {
				float addValue = _margin + ( _plateHeightList[i - 1] + _plateHeightList[i] ) * 0.5f;
                _transformList.Add(i,_transformList[i - 1] - addValue);
            }
        }
        #endregion


		#region public valiable define
		public int _plateNum = 6;
		#endregion


        #region private valiable define
        private Dictionary<int, int> _plateHeightList = new Dictionary<int, int>();
        private float _margin = 10;


        [SerializeField] 
        private UIPanel _mPanel;
        [SerializeField] 
        private UIScrollView _mScroll;
        [SerializeField] 
        private GameObject _prefabPlate;
        [SerializeField] 
        private Transform _wrapcontent;
        [SerializeField] 
        private UIScrollBar _mScrollBar;

		/// <summary>
		/// Slot centre Y per data index, 0 at the top and decreasing downward.
		/// </summary>
		private Dictionary<int,float> _transformList;
        
		private int _topIndex;
        private int _bottomIndex;
        private int _minIndex;
        private int _maxIndex;
		/// <summary>
		/// Panel centre Y at the last wrap, reset to 0 by CreateList.
		/// </summary>
		private float _startPosY;

        private event InitPlate _initPlate;
        private event PlateSetData _plateSetData;

		private List<Transform> _mChildren = new List<Transform>();
        #endregion

	}
}
