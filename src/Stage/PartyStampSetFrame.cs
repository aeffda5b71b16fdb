/*
 * Handles one page of stamp select buttons that slides sideways between pages. A Play...Animation
 * call sets the move status. Update then passes that status, a frame counter and the base X
 * captured by Init to PartyCommonUtil.MovePlateObject for six frames. After that, FinishAnimation
 * steps the page index for out moves, wrapping at both ends, and reports the finished status to
 * the callback.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Stage
{
	public class PartyStampSetFrame : MonoBehaviour 
	{
		[SerializeField] List< StageButton2D>	_stampSelectButtonList;
		[SerializeField] List< UITexture>		_stampSelectIconList;
		
		/// <summary>
		/// Stays -1 until Init sets it to 0.
		/// </summary>
		private int									_plateIndex						= -1;
		private PartyCommonUtil.ePlateMoveStatus	_moveStatus;
		
		private	System.Action< PartyCommonUtil.ePlateMoveStatus>	_animationCallback;
		private int											_animeFrameCount;
		private float										_basePositionX;
		private int											_maxPlateIndex;

		public int plateIndex
		{
			get { return _plateIndex; }
			set { _plateIndex = value; }
		}

		public PartyCommonUtil.ePlateMoveStatus moveStatus
		{
			get { return _moveStatus; }
		}

		/// <summary>
		/// Call this while the frame rests at its base position, because its local X is stored as
		/// the reference for every slide. The last page index comes from the start or end default
		/// list by integer division: 12 entries give 12 / 5 - 1 = 1, so the indices are 0 and 1.
		/// </summary>
		public void Init( System.Action< PartyCommonUtil.ePlateMoveStatus>	animeFinishCallback = null, bool isEnd = false)
		{
			_moveStatus				= PartyCommonUtil.ePlateMoveStatus.Plate_Non;
			_animationCallback		= animeFinishCallback;
			_animeFrameCount		= 0;
			_plateIndex				= 0;
			_basePositionX			= this.gameObject.transform.localPosition.x;

			MasterStampData	stampData	= SingletonMonoBehaviour<MasterDataManager>.instance.masterStampData;
			if( isEnd)
			{
				_maxPlateIndex	= stampData.GetDefaultEndData().Count / 5 - 1;
			}
			else
			{
				_maxPlateIndex	= stampData.GetDefaultStartData().Count / 5 - 1;
			}
		}

		public void SetStampTexture( int index, Texture2D texture)
		{
			// index must be within both lists; StageUtil resizes the icon after the texture
			// changes.
			_stampSelectIconList[ index].mainTexture	= texture;
			StageUtil.SetStampIconSize( _stampSelectIconList[ index]);
		}

		public void SetStampCallback(int index, EventDelegate eventDelegate)
		{
			_stampSelectButtonList[ index].onClick.Add( eventDelegate);
		}

		/// <summary>
		/// Movement is counted in frames, not time. MovePlateObject sees counts 0 to 5, and the
		/// move finishes on that same Update.
		/// </summary>
		private void Update()
		{
			if( _moveStatus != PartyCommonUtil.ePlateMoveStatus.Plate_Non)
			{
				PartyCommonUtil.MovePlateObject( _moveStatus, _animeFrameCount, _basePositionX, this.gameObject);

				_animeFrameCount++;

				if( _animeFrameCount >= 6)
				{
					_animeFrameCount	= 0;
					FinishAnimation( _moveStatus);
				}
			}
		}

		public void PlayLeftOutAnimation()
		{
			// Restarting resets the counter, so a new move started mid-slide begins from its first
			// frame.
			_animeFrameCount = 0;
			_moveStatus = PartyCommonUtil.ePlateMoveStatus.Plate_Left_Out;
		}

		public void PlayLeftInAnimation()
		{
			_animeFrameCount = 0;
			_moveStatus = PartyCommonUtil.ePlateMoveStatus.Plate_Left_In;
		}

		public void PlayRightOutAnimation()
		{
			_animeFrameCount = 0;
			_moveStatus = PartyCommonUtil.ePlateMoveStatus.Plate_Right_Out;
		}

		public void PlayRightInAnimation()
		{
			_animeFrameCount = 0;
			_moveStatus = PartyCommonUtil.ePlateMoveStatus.Plate_Right_In;
		}
		
		/// <summary>
		/// In moves leave the index alone. With a maximum of 2, Left_Out from 0 wraps to 2 and
		/// Right_Out from 2 wraps to 0.
		/// </summary>
		private void FinishAnimation( PartyCommonUtil.ePlateMoveStatus moveStatus)
		{
			//配置変更
			//右移動のアウトアニメでは＋１
			//左移動のアウトアニメでは−１
			switch( _moveStatus)
			{
				case PartyCommonUtil.ePlateMoveStatus.Plate_Left_Out:
					_plateIndex--;
					if( _plateIndex < 0)
					{
						_plateIndex	= _maxPlateIndex;
					}
					break;
				case PartyCommonUtil.ePlateMoveStatus.Plate_Right_Out:
					_plateIndex++;
					
					if( _plateIndex > _maxPlateIndex)
					{
						_plateIndex	= 0;
					}
					break;
				default:
					break;
			}
			// Status is cleared before the callback, so the callback can start the next move, such
			// as an In after an Out, without it being overwritten here. The callback therefore
			// gets the finished status from the parameter.
			_animeFrameCount 	= 0;
			_moveStatus			= PartyCommonUtil.ePlateMoveStatus.Plate_Non;

			if( _animationCallback != null)
			{
				_animationCallback( moveStatus);
			}
		}
	}
}
