/*
 * Builds one row of a radio-button list of note icons, placing it by its index and filling in its
 * icon, name and description. All rows share one static sibling list, set through SetSibling. The
 * height and center helpers measure that list, and SelectRadioButton walks it, so selecting one
 * row deselects the others.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Stage
{
public class NoteType : MonoBehaviour
{	
	public const float UI_HEADER_HEIGHT = 100f;
	public const float UI_OFFSET_X = 30f;
	public const float UI_HEIGHT = 60f;
	public const float UI_INTERVAL = 3f;
	public const int DEFIDX_NOTE_TYPE = 0;
	
	public enum eLabel
	{
		Name = 0,
		Desc,
	}
	
	[SerializeField] private StageButton2D	 _btnRadio;
	[SerializeField] private UITexture		 _texNotes;
	[SerializeField] private UILabel[]		 _lbText;
	
	static private List<NoteType>	_lstSibling = null;
	
	/// <summary>
	/// 兄弟構成通知
	/// </summary>
	static public void SetSibling(List<NoteType> lstSibling)
	{
		_lstSibling = lstSibling;
	}

	public static string GetAssetName(int idx)
	{
		// Names are 1-based with two digits: idx 0 gives "live_notesicon_icon_notes_01.unity3d".
		return string.Format("live_notesicon_icon_notes_{0:00}.unity3d", idx + 1);
	}

	public static string GetTexName(int idx)
	{
		return string.Format("Live/NotesIcon/icon_notes_{0:00}", idx + 1);
	}

	/// <summary>
	/// リスト全体の高さを取得
	/// </summary>
	static public float GetContentsHeight()
	{
		float height = 0.0f;
		if(_lstSibling != null && _lstSibling.Count > 0)
		{
			// Treats the last sibling as the bottom row. With three rows its y is -(63*2)-100 =
			// -226, so the height is 226 + 60 = 286.
			height = _lstSibling[_lstSibling.Count - 1].transform.localPosition.y * -1.0f + UI_HEIGHT;
		}
		
		return height;
	}
	
	/// <summary>
	/// リスト全体の中央位置を算出
	/// </summary>
	static public float GetContentsCenter()
	{
		// With a height of 286 the center is -(143 - 30) = -113.
		float center_y = GetContentsHeight() / 2 - UI_OFFSET_X;
		return center_y * -1.0f;
	}
	
	/// <summary>
	/// 管理しているインデックスを取得
	/// </summary>
	public int index { private set; get; }
	
	/// <summary>
	/// 初期化
	/// </summary>
	public void Init(int idx)
	{
		index = idx;
		
		if(_texNotes != null)
		{
			Texture2D tex = SingletonMonoBehaviour<ResourcesManager>.instance.LoadObject<Texture2D>( GetTexName(idx) );
			if(tex != null)
			{
				_texNotes.mainTexture = tex;
				_texNotes.width  = tex.width;
				_texNotes.height = tex.height;
			}
		}

		// ノーツ
		_lbText[(int)eLabel.Name].text = string.Format( SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(StaticText.TextId.Setting0110), idx + 1 );
		
		// 説明テキスト
		_lbText[(int)eLabel.Desc].text = idx > 1 ? SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(StaticText.TextId.Setting0082) : SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(StaticText.TextId.Setting0081);
		
		//リスト並びのセット
		Vector3 pos = transform.localPosition;

		// Rows step down 63 units each below a 100-unit header, so idx 2 sits at y = -226. The y
		// value is set outright, but x is shifted by 30 from its current value.
		pos.y = (UI_HEIGHT + UI_INTERVAL) * -1.0f * idx;
		pos.y -= UI_HEADER_HEIGHT;
		pos.x += UI_OFFSET_X;
		transform.localPosition = pos;
	}
	
	/// <summary>
	/// 選択状態を設定
	/// </summary>
	private void Select(bool bSelect)
	{
		// A selected row has its button and collider disabled, so it can't be clicked again;
		// IsSelect reads the state back from isEnabled.
		_btnRadio.isEnabled = !bSelect;
		
		BoxCollider collder = _btnRadio.GetComponent<BoxCollider>();
		if(collder != null)
		{
			collder.enabled = !bSelect;
		}
	}
	
	/// <summary>
	/// 選択状態を取得
	/// </summary>
	public bool IsSelect()
	{
		return !_btnRadio.isEnabled;
	}
	
	/// <summary>
	/// ラジオボタン状態を設定
	/// </summary>
	public void SelectRadioButton(bool bSelect)
	{
		// SetSibling must have been called first. Every sibling, including this row, gets the
		// opposite state, and then this row alone gets bSelect.
		foreach(NoteType element in _lstSibling)
		{
			element.Select(!bSelect);
		}
		
		Select(bSelect);
	}

	/// <summary>
	/// 自身がクリックされた際の挙動
	/// </summary>
	public void OnClick()
	{
		SelectRadioButton(true);
	}
}
}
