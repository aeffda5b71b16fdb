/*
 * One selectable costume entry in the popup, showing a name and thumbnail and applying its costume
 * when its decide button is pressed. The line that creates it sets the parent, and SetData fills
 * the unit, slot index and costume id before use.
 */
using UnityEngine;

namespace Stage
{
	public class CostumeSelectPanel : MonoBehaviour
	{
		[SerializeField]
		private StageButton2D _decideButton;

		[SerializeField]
		private UILabel _costumeName;

		[SerializeField]
		private UITexture _thumbnail;

		[SerializeField]
		private GameObject _setIconObject;

		private CostumeSelectPopup _parentPopup;

		private int _unitId;

		private int _unitSerialIndex;

		private int _costumeId;

		public CostumeSelectPopup parentPopup
		{
			set
			{
				_parentPopup = value;
			}
		}

		public int unitId
		{
			set
			{
				_unitId = value;
			}
		}

		public int unitSerialIndex
		{
			set
			{
				_unitSerialIndex = value;
			}
		}

		public int costumeId
		{
			get
			{
				return _costumeId;
			}
			set
			{
				_costumeId = value;
			}
		}

		/// <summary>
		/// The handler is bound by method name, so renaming OnPushDecideButton breaks the button.
		/// </summary>
		private void Start()
		{
			if (!(_decideButton == null))
			{
				EventDelegate callback = new EventDelegate(this, "OnPushDecideButton");
				_decideButton.onClick.Add(callback);
			}
		}

		/// <summary>
		/// Sizes the widget to the texture's pixel size, then replaces those dimensions with the
		/// result of calcTextureSize.
		/// </summary>
		public void SetThumbnail(Texture2D texture)
		{
			if (!(_thumbnail == null))
			{
				_thumbnail.mainTexture = texture;
				_thumbnail.MakePixelPerfect();
				Vector2 vector = ResourcesManager.calcTextureSize(_thumbnail.localSize);
				_thumbnail.SetDimensions((int)vector.x, (int)vector.y);
			}
		}

		public void SetButtonEnable(bool isEnable)
		{
			if (!(_decideButton == null))
			{
				_decideButton.isEnabled = isEnable;
			}
		}

		public void SetCostumeName(string name)
		{
			if (!(_costumeName == null))
			{
				_costumeName.text = StageUtil.ReplaceNewLine(name);
			}
		}

		/// <summary>
		/// Applies the costume through the manager first, then lets the parent popup mark this
		/// panel as selected.
		/// </summary>
		public void OnPushDecideButton()
		{
			SingletonMonoBehaviour<CostumeSelectManager>.instance.ChangeCostume(_unitId, _unitSerialIndex, _costumeId);
			if (!(_parentPopup == null))
			{
				_parentPopup.ChangeSelectPanel(this);
			}
		}

		public void SetActiveSetIcon(bool isActive)
		{
			_setIconObject.SetActive(isActive);
		}
	}
}
