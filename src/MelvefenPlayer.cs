/*
 * Wraps a child FlRoot and one FlMotion found under it, so callers can play labels, pause,
 * recolour and reach named parts. Init resolves both lazily, once. Play, Stop, StopAnime and the
 * sortOffset setter call Init themselves; the other members use _root or _motion directly and need
 * Init to have run first. Play registers End as the label's end action, so End calls the caller's
 * callback and then destroys the object when isOneShot is set. Pause and Resume share
 * _lastMotionSpeed and _pause, and SetMotion can swap the motion they act on.
 */
using MELVEFEN.Main;
using MELVEFEN.Main.Utility;
using System;
using UnityEngine;

public class MelvefenPlayer : MonoBehaviour
{
	[SerializeField]
	private int _sortOffset;

	public int sortOffset
	{
		get { return _sortOffset; }
		// Init runs first so that _motion exists; after that, each new offset is pushed straight
		// to the current motion.
		set { _sortOffset = value; Init (); _motion.SetSortOffset(_sortOffset); }
	}

	[SerializeField]
	private bool _isOneShot = false;

	public bool isOneShot
	{
		get { return _isOneShot; }
		set { _isOneShot = value; }
	}

	[SerializeField]
	private string _playLabel = "In";

    /// <summary>
    /// Once this is true, Init returns at once, so a later strPlayMot is ignored; SetMotion is the
    /// way to change the motion afterwards.
    /// </summary>
    private bool _isInit = false;
    private System.Action _endFunction;
    private FlMotion _motion;
    private FlRoot _root;
	/// <summary>
	/// Speed saved by Pause before it sets the speed to 0, and restored by Resume.
	/// </summary>
	private float _lastMotionSpeed;
	private bool _pause = false;

	public FlMotion motion
	{
		get { return _motion; }
		set { _motion = value; }
	}

	public FlRoot root{
		get { return _root; }
	}

	public void Init( string strPlayMot = "MOT_root" )
	{
		if( _isInit )
		{
			return;
		}

		// The current activeSelf is saved and the object is switched on for the lookups; the saved
		// state is put back at the end.
		bool active = gameObject.activeSelf;
		gameObject.SetActive( true );

		_root = transform.FindChild(FlCommon.RootName).GetComponent(typeof(FlRoot)) as FlRoot;
		// A partial-name search (fullMatch false) for the motion under the root.
		_motion = FlUtility.FindUI<FlMotion>(_root, _root.gameObject, strPlayMot, false);
		_motion.SetSortOffset(_sortOffset);

		_isInit = true;
		gameObject.SetActive( active );
	}

	public void Play( Action endFunction )
	{
		Play (_playLabel, endFunction);
	}

	public void Play( string label, Action endFunction = null )
	{
		// The object is activated before Init, so an inactive player still plays; Init then
		// restores activeSelf as true, which keeps it active.
		gameObject.SetActive (true);

		Init();

		// Only one callback is held, so a second Play before the first label ends replaces it.
		_endFunction = endFunction;
		// Registering End for the End action type is what triggers the callback and the one-shot
		// destroy.
		_motion.SetAction(label, End, FlMotionActionTypes.End);
		_motion.SetMotionPlay( label );
	}

	public void Pause()
	{
		if( _pause )
		{
			return;
		}

		// Outside the Play state nothing is saved and _pause stays false, so a later Resume does
		// nothing.
		if( _motion.CurrentState == FlMotionStates.Play )
		{
			_lastMotionSpeed = _motion._motionSpeed;
		 	_motion.SetMotionSpeed( 0.0f );
			_pause = true;
		}
	}

	public void Resume()
	{
		if( _pause == false )
		{
			return;
		}

		if( _pause )
		{
			_motion.SetMotionSpeed( _lastMotionSpeed );
			_pause = false;
		}
	}

	public void Stop()
	{
		Init();
		// Stop calls SetMotionPause on the motion, while StopAnime below calls SetMotionStop.
		_motion.SetMotionPause();
	}

    public void StopAnime()
    {
        Init();
        _motion.SetMotionStop();
    }

	/// <summary>
	/// The callback runs before the destroy, so it still sees a live object.
	/// </summary>
	void End()
	{
		if( _endFunction != null )
		{
			_endFunction();
		}

		if( _isOneShot )
		{
			GameObject.Destroy( gameObject );
		}
	}

	public void SetColor( Color col )
	{
		// Alpha is passed separately from col.a, on top of the colour itself.
		_motion.SetMultiplyColor( col );
		_motion.SetMultiplyAlpha( col.a );
	}

	public virtual void SetActionCallBack( string labelName, Action action, FlMotionActionTypes actiontype = FlMotionActionTypes.End )
	{
		_motion.SetAction(labelName, action, actiontype);
	}

    public GameObject GetNowMotionGameObject()
    {
        return _motion.GameObject;
    }

	/// <summary>
	/// FlObjectを検索する.
	/// </summary>
	/// <param name="path">検索文字列</param>
	/// <param name="fullMatch">完全に一致した場合にtrue,部分的一致でもよい場合にfalse</param>
	public FlObject GetFlObject(string path, bool fullMatch = false)
	{
		return FlUtility.FindUI<FlObject>(_root, _root.gameObject, path, fullMatch);
	}

	/// <summary>
	/// 現在再生中のラベル名を取得
	/// </summary>
	public string GetCurrentLabel()
	{
		return _motion.CurrentLabelName;
	}

	/// <summary>
	/// モーションラベルが存在するか判定
	/// </summary>
	public bool IsExistLabel(string label, string objcectName = null, bool fullMatch = false)
	{
		// Without an object name, the current motion's labels are checked; with one, a searched
		// motion is used, and a failed search returns false.
		if( objcectName == null )
		{
			return _motion.Parameter.ExistLabel(label);
		}
		else
		{
			FlMotion motion = FlUtility.FindUI<FlMotion>(_root, _root.gameObject, objcectName, fullMatch);
            if(motion == null)
            {
                return false;
            }
            else
            {
                return motion.Parameter.ExistLabel(label);
            }
		}
	}

	/// <summary>
	/// 表示設定
	/// </summary>
	/// <param name="visible"></param>
	public void SetVisible( bool visible )
	{
		_root.SetVisible( visible );
	}

	public void SetScale( Vector3 scale )
	{
		_root.transform.localScale = scale;
	}

	public bool IsExistMotion( string objcectName, bool fullMatch = false )
	{
		FlMotion motion = FlUtility.FindUI<FlMotion>(_root, _root.gameObject, objcectName, fullMatch);
		if( motion != null )
		{
			return true;
		}

		return false;
	}

	public void SetMotion( string objcectName )
	{
		SetMotion( objcectName, false );
	}

	public void SetMotion( string objcectName, bool fullMatch )
	{
		// Replaces the motion that Play, Pause, Resume and Stop act on, and reapplies the sort
		// offset to it.
		_motion = FlUtility.FindUI<FlMotion>(_root, _root.gameObject, objcectName, fullMatch);
		_motion.SetSortOffset(_sortOffset);
	}

	public void SetMotionPause( int frame, string label = "" )
	{
		FlMotion mot;

		// With no label, a partial search for "MOT_typ_" is used; otherwise the label text is used
		// as the object name to search. Reset mode None is set before pausing at the frame.
		if( label == string.Empty )
		{
			mot = FlUtility.FindUI<FlMotion>(_root, _root.gameObject, "MOT_typ_", false);
		}
		else
		{
			mot = FlUtility.FindUI<FlMotion>(_root, _root.gameObject, label, false);
		}

		mot.SetResetModeType(FlMotion.ResetModeTypes.None);
		mot.SetMotionPause(frame);
	}

	public void SetTexture( string childName, Texture2D texture, bool keepCenter = false, float offsetX = 0.0f, float offsetY = 0.0f )
	{
		var p = FlUtility.FindUI<FlPlane>(_root, _root.gameObject, childName, false);
		// The three texture setters share the same search. They differ in the fourth flag, the
		// offsets and the keepCenter value they pass, and SetTextureWithNotResize calls
		// SetOuterTexture instead.
		p.SetOuterResizeTexture( texture, null, false, false, 0.0f, 0.0f, offsetX, offsetY, keepCenter, 1,1, 0.0f, 0.0f );
	}

	public void SetTextureWithDefaultParameter( string childName ,Texture2D texture )
	{
		var p = FlUtility.FindUI<FlPlane>(_root, _root.gameObject, childName, false);
		p.SetOuterResizeTexture( texture, null, false, true, 0.0f, 0.0f, 0.0f, 0.0f, false, 1,1, 0.0f, 0.0f );
	}

	public void SetTextureWithNotResize( string childName, Texture2D texture, bool keepCenter = false, float offsetX = 0.0f, float offsetY = 0.0f )
	{
		var p = FlUtility.FindUI<FlPlane>(_root, _root.gameObject, childName, false);
		p.SetOuterTexture( texture, null, false, true, 0.0f, 0.0f, offsetX, offsetY, keepCenter, 1,1, 0.0f, 0.0f );
	}

	public void SetTextureVisible( string childName, bool enabled )
	{
		var p = FlUtility.FindUI<FlPlane>(_root, _root.gameObject, childName, false);
		p.GameObject.SetActive (enabled);
	}

	public FlPlane GetPlane( string childName )
	{
		var p = FlUtility.FindUI<FlPlane>(_root, _root.gameObject, childName, false);
        return p;
	}

	public FlText GetText( string childName )
	{
		return FlUtility.FindUI<FlText>(_root, _root.gameObject, childName, false);
	}

    /// <summary>
    /// モーションの再生仕様によってオブジェクトの配置が不正になる場合はこのメソッドで指定（再生位置は戻さないように指定できます）
    /// </summary>
    /// <param name="resetModeType"></param>
    public void SetResetMode(MELVEFEN.Main.FlMotion.ResetModeTypes resetModeType )
    {
		// Goes through the motion property, which returns the current _motion.
		motion.SetResetModeType( resetModeType );
    }

	/// <summary>
	/// 登録されているSE全てのコールバックを指定した関数で更新：効果音用（名前がse_で始まるラベルのみ対応）
	/// 
	/// 再生中にコールしてしまった場合、再生済みの効果音はこの判定に通らないので注意
	/// </summary>
	/// <param name="action"></param>
	public void SetLabelCallBackAll( Action<string> action, FlMotionActionTypes actiontype = FlMotionActionTypes.Start, string name = "se_" )
	{
		// Walks the labels of the current motion only; each label whose name starts with the
		// prefix gets an action that passes its own name to action.
		var param = _motion.Parameter;
		foreach( var labelParam in param.LabelParamList )
		{
			if( labelParam.Name.StartsWith(name) )
			{
				string labelName = labelParam.Name;
				// labelName is a fresh local in each iteration, so each lambda captures its own
				// label name.
				motion.SetAction( labelName, ()=>{action(labelName);}, actiontype );
			}
		}
	}

}
