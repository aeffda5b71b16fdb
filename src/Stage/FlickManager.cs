/*
 * Turns horizontal NGUI drag messages into at most one Prev or Next event per drag. OnDragStart
 * resets the running x distance. OnDrag adds each delta until the total reaches 50 units either
 * way; the first crossing fires the event and blocks further events until the next drag starts.
 */
using UnityEngine;

namespace Stage
{
    //パズル画面フリックスクロール.
    public class FlickManager : MonoBehaviour
    {
        private bool    _isMoved    = false;

        private Vector2 _dragDist = Vector2.zero;

        public delegate void OnFlick();

        /// <summary>
        /// Raised only through Next and Prev, which do nothing when no handler is attached.
        /// </summary>
        public event OnFlick _onFlickNext;
        public event OnFlick _onFlickPrev;

        public void Prev()
        {
            if(_onFlickPrev == null)
            {
                return;
            }
            
            _onFlickPrev();
        }

        public void Next()
        {
            if(_onFlickNext == null)
            {
                return;
            }

            _onFlickNext();
        }

        void OnDragStart()
        {
            _dragDist = Vector2.zero;
            _isMoved = false;
        }

        void OnDrag(Vector2 delta)
        {
            if(!_isMoved)
            {
                // Only x is summed. For example, deltas of -20, -20 and -15 reach -55 on the third
                // call, which fires Prev.
                _dragDist.x += delta.x;

                //値のチェック.
                if( _dragDist.x <= -50.0f)
                {
                    //NGUIでは基本ドラッグをプラスで計算する.
                    Prev();
                    _isMoved = true;
                }
                else if( _dragDist.x >= 50.0f)
                {
                    //NGUIでは基本ドラッグをマイナスで計算する.
                    Next();
                    _isMoved = true;
                }

            }
        }

        void OnDragEnd()
        {
        }
    }
}
