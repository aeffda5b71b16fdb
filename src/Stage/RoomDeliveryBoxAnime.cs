/*
 * Plays a delivery-box animation that reveals up to five items. Init builds the motion player,
 * finds each item slot's plane and motion, and creates a mask whose press calls PlayAnime. Callers
 * register callbacks and add item params, then PlayAnime drives a small state machine. From None,
 * it fills the slots and plays the item animation that matches the item count. Once the touch
 * animation starts, a press in Wait plays the matching out animation, hides the box and mask,
 * calls the exit callback and returns to None.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using MELVEFEN.Main;
using MELVEFEN.Main.Utility;

namespace Stage
{
	public class RoomDeliveryBoxAnime : MonoBehaviour
	{
		public delegate void CALL_BACK_EXIT();
		public delegate void CALL_BACK_WAIT();

		public enum eState
		{
			None = 0,
			InAnime = 1,
			Wait = 2,		//クリック待ち
			OpenAnime = 3,	//開く
			Anime = 4,		//アニメーションチェック
			OutWait = 5,	//流していくアニメ
		}
		public enum eType
		{
			None = 0,	//使わない
			Basic = 1,	//直接アイテムを指定
			Gift = 2,	//ギフトから参照
		}
		/// <summary>
		/// These values index ANIME_NAME. Each group of five is ordered by item count, so a base
		/// value plus (count - 1) selects the clip for that count.
		/// </summary>
		public enum eAnimeType
		{
			IN = 0,

			WAIT,
			
			OPEN,

			ITEM1,
			ITEM2,
			ITEM3,
			ITEM4,
			ITEM5,

			ITEM1_TOUCH,
			ITEM2_TOUCH,
			ITEM3_TOUCH,
			ITEM4_TOUCH,
			ITEM5_TOUCH,

			ITEM1_OUT,
			ITEM2_OUT,
			ITEM3_OUT,
			ITEM4_OUT,
			ITEM5_OUT,
		}

		/// <summary>
		/// StorageFull and DiscardedAccessory share ItemOver's value, so SetWarningText shows the
		/// item-over message for them.
		/// </summary>
		public enum eErrorMsg
		{
			None = 0,
			ItemOver = 1,
			Present = 2,
			StorageFull = ItemOver,
			DiscardedAccessory = ItemOver,
		}

		/// <summary>
		/// Basic entries name their texture by itemID. Gift entries build it from reward_type,
		/// reward_id and imageName. itemRare selects the rare motion for the slot.
		/// </summary>
		public struct DeliveryBoxParam
		{
			public eType type;
			public bool itemRare;
			public int itemID;
			public int reward_type;
			public int reward_id;
			public string imageName;
		}

		const int PARAM_MAX = 5;

		private MelvefenPlayer _melvefenPlayer;
		private bool _touchEnable;

		private CALL_BACK_WAIT _callBackWait;
		private CALL_BACK_EXIT _callBackExit;

		/// <summary>
		/// Planes are looked up in Init. Texts come only from the inspector. Motions are serialized
		/// but are overwritten by Init's lookups.
		/// </summary>
		private FlPlane[] _flPlaneList = new FlPlane[ PARAM_MAX ];
		[SerializeField]private FlText[] _flTextList = new FlText[ PARAM_MAX ];
		[SerializeField]private FlMotion[] _flMotionList = new FlMotion[ PARAM_MAX ];

		//出すアイテムのリスト
		private List<DeliveryBoxParam> _deliveryBoxParamList = new List<DeliveryBoxParam>();
		private eState _state;
		
		//collider用
		private BoxCollider _boxCollider;
		private UIWidget _uiWidget;
		private RoomGachaMask _roomGachaMask;

		/// <summary>
		/// The order must match eAnimeType, because enum values are used directly as indexes.
		/// </summary>
		private readonly string[] ANIME_NAME ={ "in","wait","open", "item_1", "item_2", "item_3", "item_4", "item_5", "item_1_touch" , "item_2_touch", "item_3_touch", "item_4_touch", "item_5_touch", "item_1_out", "item_2_out", "item_3_out", "item_4_out", "item_5_out" };
		private readonly string RARE_ANIME = "rare";
		private readonly string NORMAL_ANIME = "in";
		
		private readonly string ERROR_MESSAGE_ITEM_OVER = "PLN_dum_ErrorMessage_00";
		private readonly string ERROR_MESSAGE_PRESENT = "PLN_dum_ErrorMessage_01";
		public MelvefenPlayer melvefenPlayer{ get{ return _melvefenPlayer; } }
		public FlPlane[] flPlaneList{ get{ return _flPlaneList; } }
		public FlText[] flTextList{ get{ return _flTextList; } }
		public FlMotion[] flMotionList{ get{ return _flMotionList; } }
		public CALL_BACK_WAIT callBackWait{ get{ return _callBackWait; } }
		public CALL_BACK_EXIT callBackExit{ get{ return _callBackExit; } }

		public eState state{ get{ return _state; } }
		public List<DeliveryBoxParam> deliveryBoxParamList{ get { return _deliveryBoxParamList; } }

		public BoxCollider boxCollider{ get { return _boxCollider; } }
		public UIWidget uiWidget{ get { return _uiWidget; } }
		public RoomGachaMask roomGachaMask{ get { return _roomGachaMask; } }


		public void Init()
		{
			_melvefenPlayer = gameObject.AddComponent<MelvefenPlayer>();
			_melvefenPlayer.Init( "MOT_root" );
			_melvefenPlayer.isOneShot = ( false );

			for( int i = 0; i < _flPlaneList.Length; i++ )
			{
				// The {0:00} format pads the slot index, so slot 3 resolves to
				// OBJ_item_all_03/PLN_dum_item_03 for the plane and
				// OBJ_item_all_03/MOT_item_all_03 for the motion.
				_flPlaneList[i] = FlUtility.FindUI<FlPlane>( _melvefenPlayer.root, _melvefenPlayer.gameObject, string.Format( "OBJ_item_all_{0:00}/PLN_dum_item_{0:00}", i ), false );
				_flMotionList[i] = FlUtility.FindUI<FlMotion>( _melvefenPlayer.root, _melvefenPlayer.gameObject, string.Format( "OBJ_item_all_{0:00}/MOT_item_all_{0:00}", i ), false );

			}
			_melvefenPlayer.sortOffset = 20000;
			_melvefenPlayer.SetScale( Vector3.one );

			_roomGachaMask = SingletonMonoBehaviour<RoomResourceManager>.instance.AddChildUICenter( "Prefabs/Room/Parts/RoomGachaMask" , false ).GetComponent<RoomGachaMask>();
			_roomGachaMask.Init();
			// Every tap on the mask advances the state machine through PlayAnime.
			_roomGachaMask.pressCallback = () =>
			{
				PlayAnime();
			};

			Vector3 roomDeliveryBoxAnimePos = Vector3.one;
			roomDeliveryBoxAnimePos = gameObject.transform.localPosition;
			roomDeliveryBoxAnimePos.z = -1000.0f;
			gameObject.transform.localPosition = roomDeliveryBoxAnimePos;

			_melvefenPlayer.gameObject.SetActive( false );
			_roomGachaMask.gameObject.SetActive( false );
			_deliveryBoxParamList.Clear();
			
		}

		/// <summary>
		/// コールバック登録
		/// </summary>
		/// <param name="setCallBackWait">セットコールバック待ち.</param>
		/// <param name="setCallBackExit">セットコールバック終了.</param>
		public void EntryCallBack( CALL_BACK_WAIT setCallBackWait , CALL_BACK_EXIT setCallBackExit)
		{
			_callBackWait = setCallBackWait;
			_callBackExit = setCallBackExit;
		}

		/// <summary>
		/// 詳細指定
		/// </summary>
		/// <param name="setParam">アイテム詳細</param>
		public void AddDeliveryBoxParam( DeliveryBoxParam setParam )
		{
			// Only five slots and animations exist, so later entries are not shown.
			if( _deliveryBoxParamList.Count >= PARAM_MAX )
			{
				return;
			}
			_deliveryBoxParamList.Add( setParam );
		}

		/// <summary>
		/// 表示用文字列のセット
		/// </summary>
		/// <param name="type">タイプ</param>
		public void SetWarningText( eErrorMsg type )
		{
			// Both planes are looked up on each call, and a missing one is simply skipped.
			FlPlane itemOver = FlUtility.FindUI<FlPlane>( _melvefenPlayer.root, _melvefenPlayer.gameObject, ERROR_MESSAGE_ITEM_OVER ,false);
			FlPlane present = FlUtility.FindUI<FlPlane>( _melvefenPlayer.root, _melvefenPlayer.gameObject, ERROR_MESSAGE_PRESENT ,false);

			// Because the aliases equal ItemOver, they land in the ItemOver case.
			switch( type )
			{
				case eErrorMsg.None:
					if( itemOver != null )
					{
						itemOver.GameObject.SetActive( false );
					}
					if (present != null)
					{
						present.GameObject.SetActive( false );
					}
					break;
				case eErrorMsg.ItemOver:
					if( itemOver != null )
					{
						itemOver.GameObject.SetActive( true );
					}
					if( present != null )
					{
						present.GameObject.SetActive( false );
					}
					break;
				case eErrorMsg.Present:
					if( itemOver != null )
					{
						itemOver.GameObject.SetActive( false );
					}
					if( present != null )
					{
						present.GameObject.SetActive( true );
					}
					break;
			}
		}

		/// <summary>
		/// アニメーション開始要求
		/// </summary>
		public void PlayAnime()
		{
			switch( _state )
			{
				case eState.None:
					_state = eState.OpenAnime;
					// Room scaling stays disabled until the out animation's completion callback
					// turns it back on.
					RoomSingleton<RoomMapDataManager>.instance.roomScaling.SetEnableOff();
					_roomGachaMask.gameObject.SetActive( true );
					_touchEnable = false;
					// PlayNextAnime moves the state straight on to Wait, so OpenAnime never lasts
					// past this call.
					PlayNextAnime();
					break;
				case eState.Wait:
					// Presses in Wait are ignored until the touch clip's start action sets
					// _touchEnable. Presses in any other state besides None do nothing.
					if( _touchEnable )
					{
						_state = eState.OutWait;
						_touchEnable = false;
						// The out clip follows the item count; for example, three items play
						// item_3_out.
						_melvefenPlayer.Play(GetCountToAnimeName(eAnimeType.ITEM1_OUT), () =>
						{
							RoomSingleton<RoomMapDataManager>.instance.roomScaling.SetEnableOn();
							_roomGachaMask.gameObject.SetActive(false);
							gameObject.SetActive(false);

							// CallBackExit resets the state only after the callback runs, so the
							// callback still sees OutWait.
							CallBackExit();
						});
					}
					break;
			}
		}

		/// <summary>
		/// アニメさせる
		/// </summary>
		private void PlayNextAnime()
		{
			switch( _state )
			{
				case eState.OpenAnime:
					_state = eState.Wait;

					SingletonMonoBehaviour<AudioManager>.instance.PlaySeFromId( SoundDefine.eSeId.Room_Boxopen , false );

					MasterItemData masterItemData = SingletonMonoBehaviour<MasterDataManager>.instance.masterItemData;
					//アイテムごとに設定
					for( int i = 0; i < _deliveryBoxParamList.Count; i++ )
					{
						//itemTypeを参照
						Texture2D texture = null;
						DeliveryBoxParam box = _deliveryBoxParamList[i];
						switch( box.type )
						{
							case eType.Basic:
								// Index i also selects the plane, text and motion slot, so only
								// the first five entries are shown.
								texture =  SingletonMonoBehaviour<ResourcesManager>.instance.LoadObject<Texture2D>( string.Format( "Item/item_{0:00000}_s",box.itemID ) );
								// An id missing from master data leaves the slot with no texture,
								// text or motion, even when a texture was loaded.
								if( masterItemData.dictionary.ContainsKey( box.itemID) == false )
								{
									continue;
								}

								//textの入力
								if( _flTextList[i] != null )
								{
									string name = ( string )masterItemData.dictionary[box.itemID].name;

									_flTextList[i].SetText( name );
								}
								break;
							case eType.Gift:
								string textureName = RoomUtil.GetItemRewardTextureName( ( GameDefine.eRewardType )box.reward_type , box.reward_id , box.imageName );
								texture = SingletonMonoBehaviour<ResourcesManager>.instance.LoadObject<Texture2D>( textureName );
								break;
						}

						// A type other than Basic or Gift leaves texture null, so its slot stays
						// empty.
						if( texture == null )
						{
							continue;
						}
						//テクスチャーをセット
						_flPlaneList[i].SetOuterResizeTexture( texture );
						// Rare items play the rare motion; all others play the in motion.
						if( _deliveryBoxParamList[i].itemRare == true )
						{
							_flMotionList[i].SetMotionPlay( RARE_ANIME );
						}
						else
						{
							_flMotionList[i].SetMotionPlay( NORMAL_ANIME );
						}
					}



					// AddDeliveryBoxParam caps the list at PARAM_MAX, so this passes for entries
					// added through it.
					if( _deliveryBoxParamList.Count <= PARAM_MAX )
					{
						_melvefenPlayer.motion.SetAction( GetCountToAnimeName( eAnimeType.ITEM1_TOUCH ), () =>
						                                {
							_touchEnable = true;
						}, FlMotionActionTypes.Start );//タッチアニメ開始でタッチ可能に
						_melvefenPlayer.Play( GetCountToAnimeName( eAnimeType.ITEM1 ) );
					}
					break;
			}
		}

		/// <summary>
		/// countをアニメに合うようにする
		/// </summary>
		/// <returns>The to anime index.</returns>
		private int CountToAnimeIndex()
		{
			// One item gives index 0. With no items the index is -1, so each name shifts back one:
			// ITEM1 resolves to open and ITEM1_TOUCH to item_5.
			return _deliveryBoxParamList.Count - 1;
		}

		/// <summary>
		///アニメタイプをcountに合うようにする
		/// </summary>
		/// <returns>The to anime type.</returns>
		/// <param name="animeType">Anime type.</param>
		private eAnimeType CountToAnimeType( eAnimeType animeType )
		{
			// Example: with three items, ITEM1_TOUCH (8) + 2 = 10, which is ITEM3_TOUCH.
			return ( eAnimeType )((int)animeType + CountToAnimeIndex());
		}

		/// <summary>
		///アニメ時の名前をcountに合うようにして返してくれる
		/// </summary>
		/// <returns>The to anime name.</returns>
		/// <param name="animeType">Anime type.</param>
		private string GetCountToAnimeName( eAnimeType animeType )
		{
			return ANIME_NAME[(int)CountToAnimeType( animeType )];
		}

		/// <summary>
		/// アニメ終了時のコールバック
		/// </summary>
		private void CallBackExit()
		{
			if( _callBackExit != null )
			{
				_callBackExit();
			}
			_state = eState.None;
		}
	}
}
