/*
 * Shows one gacha at a time on a single GachaInfoPlate and slides between gachas with a fade
 * counted in frames. Callers run CreateInfoPlate and ClearGachaList, fill the id lists, and then
 * call FixData. FixData sorts the ids for platinum gachas, picks the starting index and shows that
 * gacha. Prev and Next come from the arrow buttons or from a horizontal drag of more than 50
 * units; they wrap the index and start a fade-out. Update finishes that fade-out, loads the new
 * gacha while the plate is invisible and fades it back in. Most button handlers forward the gacha
 * id to GachaSelect2.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Stage
{
	public class GachaSelectPlate : MonoBehaviour
	{
		/// <summary>
		/// A fade lasts 4 frames, and the plate slides up to 400 units along x during it.
		/// </summary>
		private const int FADE_FRAME = 4;
		private const int FADE_DIST = 400;

		private List<int>		_gachaIdList		= new List<int>();
		private List<int>		_firstBonusIdList	= new List<int>();
		private List<int>		_specialBonusIdList	= new List<int>();

		[SerializeField]
		private GachaSelect2	_gachaSelect		= null;
		[SerializeField]
		private StageButton2D	_buttonL			= null;
		[SerializeField]
		private StageButton2D	_buttonR			= null;
		[SerializeField]
		private GameObject		_prefabGachaInfoPlate	= null;
		private GachaInfoPlate	_infoPlate			= null;
		/// <summary>
		/// Position in _gachaIdList; Prev and Next wrap it so that it stays inside the list.
		/// </summary>
		private int				_index				= 0;
		private bool			_isFadeIn			= false;
		private bool			_isFadeOut			= false;
		/// <summary>
		/// True after Next and false after Prev; it sets the side the plate slides from.
		/// </summary>
		private bool			_isNext				= false;
		private int				_frameCounter		= 0;

		// プラチナくじのドラッグイベント用
		private Vector2			_dragDist			= Vector2.zero;		//!< ドラッグ距離の累計ベクトル
		private bool			_isDragEnable		= false;			//!< ドラッグ距離の累計を取るか
		private List<int>		_scList				= new List<int>();

		public List<int> scList { get{ return _scList; } }

		public void ScListAdd( int scId )
		{
			// A gacha id is added at most once.
			if( !_scList.Contains( scId ) ){ _scList.Add( scId ); }
		}

		public int GetScId()
		{
			return _infoPlate.scId;
		}

		// Update is called once per frame
		void Update ()
		{
			if( _isFadeIn || _isFadeOut )
			{
				// Counts Update frames; once FADE_FRAME is reached, the current phase ends.
				++_frameCounter;
				if( _frameCounter >= FADE_FRAME )
				{
					_frameCounter = 0;
					if( _isFadeIn )
					{
						// At the end of a fade-in the plate snaps to x 0 and alpha 1, and the
						// arrows come back only when there are at least two gachas.
						Vector3	pos		= _infoPlate.transform.localPosition;
						pos.x = 0;
						_infoPlate.transform.localPosition = pos;
						_infoPlate.GetComponent<UIPanel>().alpha = 1.0f;
						_isFadeIn = false;
						if( _gachaIdList.Count >= 2 )
						{
							_buttonL.gameObject.SetActive(true);
							_buttonR.gameObject.SetActive(true);
						}
					}
					else if( _isFadeOut )
					{
						// At the end of a fade-out the plate is invisible, so its content is
						// swapped here before the fade-in starts.
						_infoPlate.GetComponent<UIPanel>().alpha = 0.0f;
						_isFadeOut = false;
						SetGachaData();
						StartFadeIn();
					}
				}
				else
				{
					// For example, at frame 1 a fade-in has t 0.25, alpha 0.25 and an offset of
					// 300, while a fade-out has t 0.75 and an offset of 100.
					float	t		= (float)_frameCounter/(float)FADE_FRAME;
					if( _isFadeOut ){ t = 1.0f - t; }
					int		offset	= (int)((float)FADE_DIST*(1.0f-t));
					Vector3	pos		= _infoPlate.transform.localPosition;
					// Next slides in from the right and leaves to the left, and Prev does the
					// reverse.
					if( (_isNext&&_isFadeIn) || (!_isNext&&_isFadeOut) ){ pos.x = offset; }
					else{ pos.x = -offset; }
					_infoPlate.GetComponent<UIPanel>().alpha = t;
					_infoPlate.transform.localPosition = pos;
				}
			}
			else
			{
			}
		}

		public void StartFadeIn()
		{
			_isFadeIn	= true;
			_isFadeOut	= false;
			_frameCounter = 0;
		}

		public void StartFadeOut()
		{
			_isFadeIn	= false;
			_isFadeOut	= true;
			_frameCounter = 0;
			_buttonL.gameObject.SetActive(false);
			_buttonR.gameObject.SetActive(false);
		}

		public void Prev()
		{
			// A press during a fade-out skips straight to the fade-in of the index already chosen;
			// a press during a fade-in moves the index and restarts the fade-in with the new data.
			if( _isFadeOut )
			{
				SetGachaData();
				StartFadeIn();
			}
			else
			{
				--_index;
				if( _index < 0 )
				{
					// Wraps around: with three gachas, Prev from index 0 goes to 2, and Next from
					// 2 goes back to 0.
					_index = _gachaIdList.Count - 1;
				}
				_isNext = false;
				if( _isFadeIn )
				{
					SetGachaData();
					StartFadeIn();
				}
				else
				{
					StartFadeOut();
				}
			}
		}

		public void Next()
		{
			if( _isFadeOut )
			{
				SetGachaData();
				StartFadeIn();
			}
			else
			{
				++_index;
				if( _index >= _gachaIdList.Count )
				{
					_index = 0;
				}
				_isNext = true;
				if( _isFadeIn )
				{
					SetGachaData();
					StartFadeIn();
				}
				else
				{
					StartFadeOut();
				}
			}
		}

		public void CreateInfoPlate()
		{
			GameObject	o		= Instantiate( _prefabGachaInfoPlate );
			_infoPlate	= o.GetComponent<GachaInfoPlate>();
			_infoPlate.Init();
			_infoPlate.transform.parent = gameObject.transform;
			_infoPlate.transform.localScale = Vector3.one;
			// The plate sits 32 units below the origin of this object.
			_infoPlate.transform.localPosition = (Vector3.zero+new Vector3(0.0f, -32.0f, 0.0f) );
			_infoPlate.SetSelectPlate( this );
		}

		public void ClearGachaList()
		{
			_gachaIdList.Clear();
			_firstBonusIdList.Clear();
			_specialBonusIdList.Clear();
			_index = 0;
		}

		public void AddGachaId( int gachaId )
		{
			if( !_gachaIdList.Contains( gachaId ) )
			{
				_gachaIdList.Add( gachaId );
			}
		}

		public void AddFirstBonusId( int gachaId )
		{
			// Unlike the other lists, this one accepts duplicates.
			_firstBonusIdList.Add( gachaId );
		}

		public void AddSpecialBonusId( int gachaId )
		{
			if( !_specialBonusIdList.Contains( gachaId ) )
			{
				_specialBonusIdList.Add( gachaId );
			}
		}

		public void FixData( GachaSelectDefine.eGachaType type, int initGachaId = 0 )
		{
			// With no gachas it returns early, because SetGachaData would index past the end of an
			// empty list.
			if( _gachaIdList.Count == 0 ){ return; }
			if( _gachaIdList.Count >= 2 )
			{
				_buttonL.gameObject.SetActive(true);
				_buttonR.gameObject.SetActive(true);
			}
			else
			{
				_buttonL.gameObject.SetActive(false);
				_buttonR.gameObject.SetActive(false);
			}

			// プラチナくじだけリストをIDの降順に並び変える
			if( type == GachaSelectDefine.eGachaType.PlatinumGacha )
			{
				// Sorts in descending order, so the ids 5, 9, 7 become 9, 7, 5.
				_gachaIdList.Sort(
					( int a , int b ) =>
					{
						if( a > b ){ return -1; };
						if( a < b ){ return 1; }
						return 0;
					}
				);
			}

			// If initGachaId is in the list, the index starts there and the temporary focasId is
			// reset to 0; otherwise the index keeps its value, which is 0 after ClearGachaList.
			for( int i=0; i<_gachaIdList.Count; ++i )
			{
				if( _gachaIdList[i] == initGachaId )
				{
					_index = i;
					SingletonMonoBehaviour<TempData>.instance.gachaSelectTemp.focasId = 0;
					break;
				}
			}
			SetGachaData();
		}

		private void SetGachaData()
		{
			int		gachaId		= _gachaIdList[_index];
			int		spGachaId	= 0;
			// spGachaId stays 0 unless this gacha is in _scList.
			if( _scList.Contains( gachaId ) ){ spGachaId = gachaId; }

			bool	isFirst		= false;
			int		firstCost	= GetFirstCost( gachaId );
			// First-draw mode applies only when a first-bonus gacha whose baseId matches has a
			// singleCost above 0.
			if( 0 < firstCost ){ isFirst = true; }

			_infoPlate.SetGachaData( gachaId, isFirst, firstCost, spGachaId );
			// The position is shown starting from 1, so index 0 of 3 gachas shows as 1 of 3.
			_infoPlate.SetCount( _index+1, _gachaIdList.Count );
		}

		public int GetFirstCost( int gachaId )
		{
			int ret = 0;
			for( int i=0; i<_firstBonusIdList.Count; ++i )
			{
				// Each first-bonus id is matched by its baseId, and the first match wins;
				// GetSpecialCost below matches by the gacha's own id and returns multiCost.
				MasterGachaData.GachaData	data	= SingletonMonoBehaviour<MasterDataManager>.instance.masterGachaData.Get( _firstBonusIdList[i] );
				if( (int)data.baseId == gachaId )
				{
					ret = (int)data.singleCost;
					break;
				}
			}
			return ret;
		}

		public int GetSpecialCost( int gachaId )
		{
			int ret = 0;
			for( int i=0; i<_specialBonusIdList.Count; ++i )
			{
				MasterGachaData.GachaData	data	= SingletonMonoBehaviour<MasterDataManager>.instance.masterGachaData.Get( _specialBonusIdList[i] );
				if( (int)data.id == gachaId )
				{
					ret = (int)data.multiCost;
					break;
				}
			}
			return ret;
		}

		private void OnDragStart()
		{
			// Dragging is ignored when there are fewer than two gachas.
			if( _gachaIdList.Count < 2 ){ return; }

			_isDragEnable	= true;
			_dragDist		= Vector2.zero;
		}

		private void OnDrag( Vector2 delta )
		{
			// The delta is added even while dragging is disabled; OnDragStart sets the sum back to
			// zero.
			_dragDist += delta;
			if( _isDragEnable )
			{
				const float ChangeDist = 50.0f; // ゴールドくじのドラッグ判定と同じような値
				// A drag of more than 50 units to the left goes Next, and one to the right goes
				// Prev; OnDragEnd then turns dragging off, so one drag changes at most one plate.
				if( _dragDist.x < -ChangeDist )
				{
					Next();
					OnDragEnd();
					SingletonMonoBehaviour<AudioManager>.instance.PlaySeFromId( SoundDefine.eSeId.Common_Slide, false );
				}
				else if( _dragDist.x > ChangeDist )
				{
					Prev();
					OnDragEnd();
					SingletonMonoBehaviour<AudioManager>.instance.PlaySeFromId( SoundDefine.eSeId.Common_Slide, false );
				}
			}
		}

		private void OnDragEnd()
		{
			_isDragEnable = false;
		}

		// ボタン系.
		public void OnClickButtonL()
		{
			Prev();
		}

		public void OnClickButtonR()
		{
			Next();
		}

		public void OnClickIdolButton( int gachaId )
		{
			_gachaSelect.OnClickIdolButton( gachaId );
		}

		public void OnClickInfoButton( int gachaId )
		{
			_gachaSelect.OnClickInfoButton( gachaId );
		}

		public void OnClickExeSingleButton( int gachaId )
		{
			_gachaSelect.OnClickExeSingleButton( gachaId );
		}

		public void OnClickExeMultiButton( int gachaId, int drawNum )
		{
			_gachaSelect.OnClickExeMultiButton( gachaId, drawNum );
		}

		public void OnClickExeFirstButton( int gachaId )
		{
			_gachaSelect.OnClickExeFirstButton( gachaId );
		}

		public void OnClickExeTicketButton( int gachaId )
		{
			_gachaSelect.OnClickExeTicketButton( gachaId );
		}

		public void OnClickScListButton( int gachaId, bool isHaveTicket  )
		{
			_gachaSelect.OnClickScIdolListButton( gachaId, isHaveTicket );
		}

		public void OnClickRateListButton( int costId )
		{
			_gachaSelect.OnClickRateListButton( costId );
		}

		/// プラチナくじ用ヘルプボタン.
		public void OnClickHelpButton()
		{
			_gachaSelect.OnClickScTicketHelpButton();
		}

		public void OnClickExeSpecialButton( int gachaId )
		{
			_gachaSelect.OnClickExeSpecialButton( gachaId  );
		}

		/// チュートリアルのチェックメソッドを呼び出す
		public void CheckTicketTutorial()
		{
			// The tutorial check is passed on only while GachaSelect2 reports it is not yet
			// initialised.
			if ( !_gachaSelect.isInit )
			{
				// NOTE: くじ情報生成してからチュートリアルのチェックを走らせたい
				_gachaSelect.CheckTicketTutorial( true );
			}
		}
	}
}
