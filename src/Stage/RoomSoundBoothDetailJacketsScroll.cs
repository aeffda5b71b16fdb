/*
 * Sound booth jacket carousel built on LiveSelectJacketManager, with five jackets created, three
 * shown and index 2 in the centre. Init wires the touch area and every jacket's click and drag
 * callbacks to this class's overrides. Drag start and arrow presses first check
 * RoomTouchEventManager and then set its state to SoundBoothScroll. The jacket frame is hidden
 * while dragging and shown again on drag end. Textures are requested through the
 * StageRoomLoadObjectMusicJacketManager queue: each target is cleared to null first and filled in
 * from the load callback.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Stage
{
	/*
	 * ジャケットスクロールマネージャ
	 */
	public class RoomSoundBoothDetailJacketsScroll : LiveSelectJacketManager
	{
		public const int				CREATE_JACKET_NUM				= 5;						// 生成するジャケットの数
		public const int				DISPLAY_JACKET_NUM				= 3;						// 表示ジャケットの数
		public const int				CENTER_JACKET_INDEX				= 2;						// 中心にあるジャケットのインデックス
		//---------------------------------------------------------------------------------
		[SerializeField] private GameObject	_jacketFrame;										// ジャケットのフレーム
		//---------------------------------------------------------------------------------
		public int[] DEFAULT_JACKET_INDEX0	= new int[]{ 2, 1, 3, 0, 4 };	// 先頭と右末尾でのジャケットのIndex遷移を見やすくする為に、左下に先頭、右下に末尾を持ってくて右展開にする。
		public Dictionary<int, Texture2D> textureList { get { return( _textureList ); } }
		//---------------------------------------------------------------------------------
		/*
		 * 初期化
		 */
		public void Init()
		{
			// The parameterless form uses the class constants with isTextureLoadJacket false.
			Init( CREATE_JACKET_NUM, DEFAULT_JACKET_INDEX0, DISPLAY_JACKET_NUM, CENTER_JACKET_INDEX, false );
		}
		/*
		 * 初期化
		 */
		public override void Init( int createJacketNum, int[] jIndex, int displayJacketNum, int centerJacketIndex, bool isTextureLoadJacket )
		{
			base.Init( createJacketNum, jIndex, displayJacketNum, centerJacketIndex, isTextureLoadJacket );

			// Touch-area drags route to the overrides with the default index -1.
			_touchArea._onDragStartCallBack = () => OnTouchStart();
			_touchArea._onDragEndCallBack	= () => OnTouchEnded();
			// LiveSelectJacket用
			for( int i=0; i<CREATE_JACKET_NUM; i++ )
			{
				// Each jacket forwards its own index on click and on drag end.
				_jacketClasses[i]._clickCallBack		= ( jacketIndex ) => OnClickJacket( jacketIndex );
				_jacketClasses[i]._onDragEndCallBack	= ( jacketIndex ) => OnTouchEnded( jacketIndex );
			}
			// Started only when the callback manager singleton exists.
			if( RoomSingleton<RoomFlashCallbackManager>.instance != null )
			{
				RoomSingleton<RoomFlashCallbackManager>.instance.Run();
			}
		}
		//---------------------------------------------------------------------------------
		/*
		 * ドラッグ開始
		 */
		public override void OnTouchStart( int jacketIndex = -1 )
		{
			RoomTouchEventManager roomTouchEvent = RoomSingleton<RoomTouchEventManager>.instance;
			// When scrolling is not allowed the drag is ignored, and the frame stays visible.
			if( roomTouchEvent.IsTouchSoundBoothScroll() == false ) { return; }	// 触文可動チェック

			base.OnTouchStart( jacketIndex );
			roomTouchEvent.state = RoomTouchEventManager.eState.SoundBoothScroll;

			// The frame stays hidden until OnTouchEnded.
			_jacketFrame.SetActive( false );
		}
		/*
		 * ドラッグ終了
		 */
		public override void OnTouchEnded( int jacketIndex = -1 )
		{
			// No permission check on drag end, so the frame is shown again whatever the start did.
			base.OnTouchEnded( jacketIndex );
			_jacketFrame.SetActive( true );
		}
		/*
		 * 右矢印ボタン押下
		 */
		public override void PushArrowRButton()
		{
			RoomTouchEventManager roomTouchEvent = RoomSingleton<RoomTouchEventManager>.instance;
			// Arrows use their own permission check, separate from the drag check.
			if( roomTouchEvent.IsTouchSoundBoothArrow() == false ) { return; }	// 触文可動チェック

			base.PushArrowRButton();
			roomTouchEvent.state = RoomTouchEventManager.eState.SoundBoothScroll;
		}
		/*
		 * 左矢印ボタン押下
		 */
		public override void PushArrowLButton()
		{
			RoomTouchEventManager roomTouchEvent = RoomSingleton<RoomTouchEventManager>.instance;
			if( roomTouchEvent.IsTouchSoundBoothArrow() == false ) { return; }	// 触文可動チェック

			base.PushArrowLButton();
			roomTouchEvent.state = RoomTouchEventManager.eState.SoundBoothScroll;
		}
		/*
		 * ジャケット表示用のテクスチャをセット
		 */
		protected override void SetJacketData( LiveSelectJacket jacket, int jacketId )
		{
			// The jacket shows no texture until the queued load calls back.
			jacket.SetData( null );
			StageRoomLoadManager stageRoomLoadMgr = StageRoomLoadManager.GetInstance();
			StageRoomLoadObjectMusicJacket sroMusicJacket = RoomSingleton<StageRoomLoadObjectMusicJacketManager>.instance
					.Add( jacket, jacketId, ( Texture2D texture ) =>
			{
				jacket.SetData( texture );
			} );
			// When Add returns null nothing is queued, and the jacket stays cleared.
			if( sroMusicJacket != null ) {
				stageRoomLoadMgr.Load( sroMusicJacket, StageRoomLoadManager.eRunPriority.Normal );
			}
		}
		/*
		 * ジャケット表示用のテクスチャをセット。(ジャケットフラット用)
		 */
		protected override void SetJacketFlashData( MelvefenPlayer player, string childName, int jacketId )
		{
			// The named Flash child is cleared the same way and filled from the callback.
			player.SetTextureWithDefaultParameter( childName, null );
			StageRoomLoadManager stageRoomLoadMgr = StageRoomLoadManager.GetInstance();
			StageRoomLoadObjectMusicJacket sroMusicJacket = RoomSingleton<StageRoomLoadObjectMusicJacketManager>.instance
					.Add( childName, jacketId, ( Texture2D texture ) =>
			{
				player.SetTextureWithDefaultParameter( childName, texture );
			} );
			if( sroMusicJacket != null ) {
				stageRoomLoadMgr.Load( sroMusicJacket, StageRoomLoadManager.eRunPriority.Normal );
			}
		}
	}
}
