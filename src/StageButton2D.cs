/*
 * Extends UIButton so that pressing it lowers each child object by _moveChildLength and disabling
 * it tints child widgets grey. A click plays the effect in _seId, or the live common effect when a
 * LiveController instance exists and reports isUseLiveCommonSe. OnInit records the children with
 * their local positions and widget colours, and the later methods work from those records. A press
 * that leaves the button and comes back before release still raises OnClick, unless a
 * UIDragScrollView is on the same object.
 */
using UnityEngine;
using System;

public class StageButton2D : UIButton
{
	//! クリック時のSE指定
	public	Stage.SoundDefine.eSeId	_seId;
	
	private	GameObject[]			_childObjects;
	private	Vector3[]				_childPositions;
	private	Color[]					_childColors;
	
	//!ボタンの子オブジェクトをどれくらい下に下げるか
	public float		_moveChildLength = 4.0f; 

	/// <summary>
	/// This is set when isEnabled is assigned before OnInit has recorded the children. OnInit then
	/// applies the tint once the colours are captured.
	/// </summary>
	private	bool				_setEnableOnInit = false; //!< OnInitのタイミングでisEnabledが呼ばれた際の保存用

	private	bool				_isEnable		 = true;
	private	bool				_isTatget		 = false;

	private	bool				_isOut = false;		//ドラッグされた場合のみ使われる
	private	bool				_isDragged = false;	//ドラッグされた場合のみ使われる

    private Action<bool>            _onPressCallback = null;
    private Action<bool>            _onDragCallback = null;

    public Action<bool> onPressCallback { set { _onPressCallback = value; } }
    public Action<bool> onDragCallback { set { _onDragCallback = value; } }

    protected override void OnInit()
	{
		base.OnInit();

		pressed = Color.white;
		hover	= Color.white;

		_isDragged	= false;
		_isOut		= false;

		//アニメーション指定用
		_childObjects = new GameObject [this.transform.childCount];
		
		for( int i = 0; i < this.transform.childCount; ++i ) {
			_childObjects[i] = this.transform.GetChild( i ).gameObject;
		}
		
		//座標をあらかじめ取得して保存しておく。
		int childCount = _childObjects.Length;

		//Posデータ生成
		_childPositions = new Vector3[childCount];

		//Colorデータ生成
		_childColors = new Color[childCount];

		for( int i = 0; i < childCount; ++i )
		{
			GameObject obj = _childObjects[i];

			if( obj == this ) {
				// 自分自身は除く
				continue;
			}
			// Positions and colours are captured once here. MoveChildImage offsets from these
			// saved values rather than the current positions, so repeated presses do not add up. A
			// child without a UIWidget keeps the default colour entry.
			_childPositions[i] = obj.transform.localPosition;

			UIWidget widget = obj.GetComponent<UIWidget>();
			if( widget != null ){
				_childColors[i] = widget.color;
			}
		}
		
		if( _setEnableOnInit ){
			SetChildrenEnableColor();
		}
	}
	
	protected override void OnClick()
	{
		if ( this.isEnabled ) {
			// ライブフェスステージのボタンか？
			if (!SingletonMonoBehaviour<Stage.LiveController>.IsInstanceEmpty() &&
			    SingletonMonoBehaviour<Stage.LiveController>.instance.isUseLiveCommonSe &&
			    (_seId == Stage.SoundDefine.eSeId.Decide_1 || _seId == Stage.SoundDefine.eSeId.Common_Enter)
			    ) {
				// ライブステージ用ボタンだった為、通常再生しない
				SingletonMonoBehaviour <AudioManager>.instance.PlaySeFromId( Stage.SoundDefine.eSeId.Live_Common_Enter );
			} else {
				SingletonMonoBehaviour <AudioManager>.instance.PlaySeFromId( _seId );
			}

			base.OnClick();
		} else {
			// ライブフェスステージのボタンか？
			if (!SingletonMonoBehaviour<Stage.LiveController>.IsInstanceEmpty() &&
			    SingletonMonoBehaviour<Stage.LiveController>.instance.isUseLiveCommonSe) {
				// ライブステージ用ボタンだった為、通常再生しない
				SingletonMonoBehaviour <AudioManager>.instance.PlaySeFromId( Stage.SoundDefine.eSeId.Live_Common_Cancel );
			} else {
				SingletonMonoBehaviour <AudioManager>.instance.PlaySeFromId( Stage.SoundDefine.eSeId.Cancel_1 );
			}
		}
	}

	protected override void OnPress (bool isPressed)
	{
		base.OnPress(isPressed);

		MoveChildImage(isPressed);

		_isTatget = isPressed;

        if(_onPressCallback != null)
        {
            _onPressCallback(isPressed);
        }

        if ( isPressed == true ) {
			_isDragged	= false;
			_isOut		= false;
		} else {
			// This handles a release after the pointer left and came back while held: OnDragOut
			// set _isOut and the next OnDragOver set _isDragged. The release counts as a click
			// only when UICamera.currentTouch.current is this object.
			if( _isDragged && UICamera.currentTouch.current ==  gameObject ) {
				//ドラッグ中かつマウスの上にいる

				//スクロールビューでない場合のみイベントを投げる
				if( IsScrollView() == false ) {
					OnClick();
				}
			}
		}
	}

	private bool IsScrollView()
	{
		UIDragScrollView dragScrollView = gameObject.GetComponent<UIDragScrollView>();
		if( dragScrollView != null ) {
			return true;
		}

		return false;
	}
	
	protected override void OnDragOver()
	{
		if( _isOut ) {	//ドラッグされて下にあったオブジェクトのイベント
			_isDragged = true;
		}

		base.OnDragOver();

		if( _isTatget ) {
			MoveChildImage( true );
		}

        if(_onDragCallback != null)
        {
            _onDragCallback(true);
        }
	}
	
	protected override void OnDragOut()
	{
		_isOut = true;

		base.OnDragOut();

		if( _isTatget ) {	//自分自身がOnPresしている
			MoveChildImage( false );
		}

        if(_onDragCallback != null)
        {
            _onDragCallback(false);
        }
    }
	
	private void MoveChildImage( bool isPressed )
	{
		//Posデータがある = OnInitが通ってる
		if( _childObjects == null ) {
			return;
		}

		// With the default of 4.0, a press puts each child at its saved y minus 4. A release, or a
		// disabled button, uses 0 and restores the saved position.
		float moveLength = -_moveChildLength;

		//無効な場合の設定
		if( !isEnabled ) {
			moveLength = 0.0f;
		}

		//isPressedから来ないタイミングでも動かないようにする
		if( !isPressed ) {
			moveLength = 0.0f;
		}

		if (enabled) {
			Vector3 pos;

			int count = _childObjects.Length;
			for (int i = 0; i < count; ++i) {
				
				if( _childObjects[i].gameObject == gameObject ) {
					//自分自身は対象外
					continue;
				}

				//移動開始
				pos = _childPositions[i];
				pos.y += moveLength;

				_childObjects[i].transform.localPosition = pos;
			}
		}
	}

	public override bool  isEnabled{
		set { 
			_isEnable = value;

			if( _childObjects != null ) {
				SetChildrenEnableColor();
			} else {
				_setEnableOnInit = true;
			}

			// Besides the tint, the setter also moves the underlying UIButton state to Normal or
			// Disabled.
			SetState (value ? State.Normal : State.Disabled, false);
		}
		get { return _isEnable; }
	}
	
	/// <summary>
	/// Call this only after OnInit, because _childObjects is null before then. It only replaces the
	/// captured colours; the widgets show them at the next SetChildrenEnableColor, which runs on
	/// the next isEnabled assignment.
	/// </summary>
	public void SetChildrenColors( Color color )
	{
		int childCount = _childObjects.Length;

		for( int i = 0; i < childCount; ++i ) {

			_childColors[i] = color;
		}
	}

	private void SetChildrenEnableColor()
	{
		// Each widget colour is its captured colour multiplied component by component with white,
		// or with 0.5 grey at full alpha. A disabled child at (1,1,1,1) becomes (0.5,0.5,0.5,1).
		Color disableColor = new Color( 0.5f, 0.5f, 0.5f, 1.0f );

		if( isEnabled ) {
			disableColor = Color.white;
		}

		int childCount = _childObjects.Length;

		for( int i = 0; i < childCount; ++i ) {

			UIWidget widget = _childObjects[i].GetComponent<UIWidget>();
			if(widget != null)
			{
				widget.color = _childColors[i] * disableColor;
			}
		}
	}

	/// <summary>
	///	カーソル以外を動かした際に、座標を指定する必要があります。その際に使用してください。
	/// </summary>
	public void ResetChildImagePos()
	{
		// Call this after other code moves the children, so that later presses offset from the new
		// positions. Like SetChildrenColors, it needs OnInit to have run.
		int childCount = _childObjects.Length;

		for( int i = 0; i < childCount; ++i ) {
			GameObject obj = _childObjects[i];
			
			if( obj == this ) {
				// 自分自身は除く
				continue;
			}
			_childPositions[i] = obj.transform.localPosition;
		}
	}

	/// <summary>
	/// 子供を元の位置に戻します。
	/// </summary>
	public void MoveBackChildImage()
	{
		//Posデータがある = OnInitが通ってる
		if( _childObjects == null ) {
			return;
		}

		int count = _childObjects.Length;
		for (int i = 0; i < count; ++i) {

			if( _childObjects[i].gameObject == gameObject ) {
				//自分自身は対象外
				continue;
			}

			//移動開始

			_childObjects[i].transform.localPosition = _childPositions[i];
		}
	}
}
