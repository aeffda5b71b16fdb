/*
 * Shows one jacket tile in the sound booth top list. It loads the jacket texture for a jacket id,
 * shows a not-open overlay when the song is not open, and reports its list index through
 * CallbackDetailOpenJacket when clicked. Init links dragging to the scroll view and sets a
 * baseline open state, which SetAllData then updates.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Stage
{
	public class GallerySoundBoothTopJacket : MonoBehaviour
	{
		public enum ePanelType : int
	    {
	      NONE = 0,
	      SOUND_BOOTH_TOP,
	      MAX
	    }
		
		public delegate void CallbackDetailOpenFunc(int index);
		public CallbackDetailOpenFunc CallbackDetailOpenJacket = null;

		[SerializeField] private GameObject _nonOpen;
		[SerializeField] private UITexture _textureJacket;
		[SerializeField] private UIDragScrollView _uiDragScrollView;
		[SerializeField] private GameObject _new;
		
		private int _jacketId;
		private bool _openFlag;
		
		private int _index;
		
		/// <summary>
		/// The id is padded to four digits, e.g. 5 gives Jacket/0005/jacket_0005_m.
		/// </summary>
		private const string JACKET_FILE_PATH = "Jacket/{0:0000}/jacket_{0:0000}_m";
		private const int JACKET_SIZE_XY = 194;
		
		public void Init(UIScrollView uiScrollView)
		{
			SetScrollView(uiScrollView);
			
			_jacketId = 0;
			// SetOpenInfo only acts on a change, so this baseline must match the overlay state set
			// on the next line.
			_openFlag = true;
			_nonOpen.SetActive(!_openFlag);
		}
		
		public void SetActive(bool visibleFlag)
		{
			this.gameObject.SetActive(visibleFlag);
		}
		
		public void SetAllData(int jacketId, bool openFlag, int index, List<WorkLiveData.LiveData> list, List<int> nonOpenList)
		{
			SetJacket(jacketId);
			SetOpenInfo(openFlag);
			
			_index = index;
			_new.SetActive(false);
		}
		
		private void SetScrollView(UIScrollView uiScrollview)
		{
			_uiDragScrollView.scrollView = uiScrollview;
		}
		
		/// <summary>
		/// Loading is skipped when the id matches and a texture is already shown; after Init sets
		/// id 0, a call with id 0 loads only if the texture is empty.
		/// </summary>
		private void SetJacket(int jacketId)
		{
			//テクスチャ変更
			if (jacketId == _jacketId && _textureJacket.mainTexture != null)
			{
				//jacketIdが同じ時はSetJacketの必要がないので、返す
				return;
			}
			
			_jacketId = jacketId;
			Texture2D jacketSres = SingletonMonoBehaviour<ResourcesManager>.instance.LoadObject<Texture2D>(string.Format(JACKET_FILE_PATH, _jacketId) , true );
			
			_textureJacket.mainTexture = jacketSres;
			_textureJacket.SetDimensions(JACKET_SIZE_XY, JACKET_SIZE_XY);
			_textureJacket.color = Color.white;
		}
		
		private void SetOpenInfo(bool flag)
		{
			if ( _openFlag == flag)
			{
				return;
			}
			_openFlag = flag;
			_nonOpen.SetActive(!_openFlag);
		}

		public void OnClick()
		{
			// The decide sound plays even when no callback is set.
			SingletonMonoBehaviour<AudioManager>.instance.PlaySeFromId(SoundDefine.eSeId.Decide_1);
			if ( CallbackDetailOpenJacket != null )
			{
				CallbackDetailOpenJacket(_index);
			}
		}
	}
}
