/*
 * Drives one myset slot plate: it shows the slot's name, placed-item count and thumbnail, and
 * enables clear and load only when the slot holds data. SetMysetInfo takes the data directly,
 * while UpdateMysetInfo reads it again from RoomDataManager using the stored id. Every click
 * handler acts only while RoomController is in the MySet state. The save, delete and rename
 * handlers move that state to MysetConfirm and replace the open popup with a confirm or rename
 * popup.
 */
using UnityEngine;
using Cute;

namespace Stage
{
	public class RoomMysetListPlate : MonoBehaviour 
	{
		private const float PLATE_SCALE_LEVEL_1 = 2.0f;
		/// <summary>
		/// The integer reciprocal of the level-1 scale, used to shrink the sprite's pixel size by
		/// the same factor.
		/// </summary>
		private const int PLATE_SCALE_LEVEL_1_RECIPROCAL = 2;

		private int _mysetId = 0;
		private bool _isNoData = true;
		
		[SerializeField] private UILabel _labelMysetName;
		[SerializeField] private UILabel _labelSetItemNum;
		[SerializeField] private UILabel _labelSaveButton;
		[SerializeField] private StageButton2D _clearButton;
		[SerializeField] private StageButton2D _loadButton;
		[SerializeField] private UITexture _image;
		[SerializeField] private UISprite _spritePlate;

		public void Init()
		{
			gameObject.SetActive(false);
			_image.gameObject.SetActive(false);

			// At asset quality level 1 the plate is drawn at double scale with half the width and
			// height, so its on-screen size stays the same. For example, width 400 becomes 200 at
			// scale 2.
			if (QualityManager.GetAssetQualityLevel() == QualityManager.AssetQualityLevel.Level_1)
			{
				_spritePlate.transform.localScale = new Vector3(PLATE_SCALE_LEVEL_1, PLATE_SCALE_LEVEL_1, 1.0f);
				_spritePlate.height /= PLATE_SCALE_LEVEL_1_RECIPROCAL;
				_spritePlate.width /= PLATE_SCALE_LEVEL_1_RECIPROCAL;
			}
		}

		public void SetMysetInfo(int id, MySetData mysetData)
		{
			_mysetId = id;
			// A slot counts as empty unless its floor theme item id is positive. Null data also
			// leaves it empty, with an empty name and a count of 0.
			_isNoData = true;

			string mysetName	= string.Empty;
			int settingItemNum = 0;
			if (mysetData != null)
			{
				if (0 < mysetData.mySetItemFloorTheme.itemID)
				{
					_isNoData = false;
					settingItemNum = mysetData.GetSettingItemNum();
				}
				mysetName = mysetData.mysetName;
			}

			gameObject.SetActive(true);

			//表示を更新
			_labelMysetName.text = mysetName;
			_labelSetItemNum.text = settingItemNum.ToString();
			// Empty slots disable clear and load and give the save button a different label from
			// filled slots.
			if (_isNoData) 
			{
				_clearButton.isEnabled = false;
				_loadButton.isEnabled = false;
				_labelSaveButton.text = SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(StaticText.TextId.Room0200);
				_image.gameObject.SetActive(false);
			}
			else
			{
				_clearButton.isEnabled = true;
				_loadButton.isEnabled = true;
				_labelSaveButton.text = SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(StaticText.TextId.Room0181);
				_image.gameObject.SetActive(true);
				SetThumbnailTex();
			}
			_clearButton.UpdateColor(true);
			_loadButton.UpdateColor(true);
		}

		public void UpdateMysetInfo()
		{
			// Nothing is refreshed while the stored id is 0 or less, which includes the initial
			// value.
			if (0 < _mysetId)
			{
				MySetData mysetData = RoomSingleton<RoomDataManager>.instance.mySetData[_mysetId];
				_isNoData = true;
				
				string mysetName	= string.Empty;
				int settingItemNum = 0;
				if (mysetData != null)
				{
					if (0 < mysetData.mySetItemFloorTheme.itemID)
					{
						_isNoData = false;
						settingItemNum = mysetData.GetSettingItemNum();
					}
					mysetName = mysetData.mysetName;
				}
				
				gameObject.SetActive(true);
				
				//表示を更新
				_labelMysetName.text = mysetName;
				_labelSetItemNum.text = settingItemNum.ToString();
				if (_isNoData) 
				{
					_clearButton.isEnabled = false;
					_loadButton.isEnabled = false;
					_labelSaveButton.text = SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(StaticText.TextId.Room0200);
					_image.gameObject.SetActive(false);
				}
				else
				{
					_clearButton.isEnabled = true;
					_loadButton.isEnabled = true;
					_labelSaveButton.text = SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(StaticText.TextId.Room0181);
					_image.gameObject.SetActive(true);
					SetThumbnailTex();
				}
				_clearButton.UpdateColor(true);
				_loadButton.UpdateColor(true);
			}
		}

		public void OnClickLoadButton()
		{
			if ( RoomController.instance.state == RoomController.StateType.MySet )
			{
				// The coroutine runs on this plate, so it stops if the plate's object is
				// deactivated or destroyed.
				StartCoroutine(RoomController.instance.CallBackMysetReplace(_mysetId));
			}
		}

		public void OnClickSaveButton()
		{
			if ( RoomController.instance.state == RoomController.StateType.MySet )
			{
				RoomController.instance.state = RoomController.StateType.MysetConfirm;

				SingletonMonoBehaviour<RoomUIManager>.instance.ClosePopup();
				// Empty slots get the save confirmation, and filled slots get the overwrite
				// confirmation.
				if (_isNoData) 
				{
					SingletonMonoBehaviour<RoomUIManager>.instance.CreateMysetConfirmSavePopup(_mysetId);
				}
				else
				{
					SingletonMonoBehaviour<RoomUIManager>.instance.CreateMysetConfirmOverWritePopup(_mysetId);
				}
			}
		}

		public void OnClickDeleteButton()
		{
			if ( RoomController.instance.state == RoomController.StateType.MySet )
			{
				SingletonMonoBehaviour<RoomUIManager>.instance.ClosePopup();

				RoomController.instance.state = RoomController.StateType.MysetConfirm;
				SingletonMonoBehaviour<RoomUIManager>.instance.CreateMysetConfirmClearPopup(_mysetId);
			}
		}

		public void OnClickRenameButton()
		{
			if ( RoomController.instance.state == RoomController.StateType.MySet )
			{
				SingletonMonoBehaviour<RoomUIManager>.instance.ClosePopup();

				RoomController.instance.state = RoomController.StateType.MysetConfirm;
				SingletonMonoBehaviour<RoomUIManager>.instance.CreateMysetRenamePopup(_mysetId);
			}
		}

		private void SetThumbnailTex()
		{
			RoomMysetThumbnailManager thumbnailManager 
					= SingletonMonoBehaviour<RoomResourceManager>.instance.mysetThumbnailManager;
			long id = RoomSingleton<RoomDataManager>.instance.mySetData[_mysetId].saveTime;
			// The slot's save time is passed to the thumbnail manager along with the slot id. The
			// callback shows the image only when a texture arrives. When AddLoadAsync returns
			// false, the image is shown right away.
			if (!thumbnailManager.AddLoadAsync(_image, _mysetId, id,
			                                   (texture, error) =>
				{
					_image.mainTexture = texture;
					if (_image.mainTexture != null)
					{
						_image.gameObject.SetActive(true);
					}
				}))
			{
				_image.gameObject.SetActive(true);
			}
		}
	}
}
