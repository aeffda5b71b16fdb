/*
 * Runs a popup holding a wrapping scroll list of MemberCardStorageEnterExitListContainer rows, one
 * for each place a card move can go to or come from. On Start it loads the row prefab from
 * Resources and builds the list. WrapScrollManager then calls InitPlate once for each created row
 * and PlateSetData whenever a row is bound to a data index. A row press returns through
 * CallbackSelectStorage, which closes the root popup and switches the storage view, so rootPopup
 * and storageListView must be assigned before use.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Stage
{
	public class MemberCardStorageEnterExitPopup : MonoBehaviour
	{
		private const string PREFAB_NAME_STORAGE_ENTER_EXIT_LIST_CONTAINER = "Prefabs/View/Member/MemberCardStorageEnterExitListContainer";

		[SerializeField] private UILabel _titleLabel = null;
		[SerializeField] private UILabel _descriptionLabel = null;
		[SerializeField] private WrapScrollManager _scrollManager = null;

		private Popup _rootPopup;
		/// <summary>
		/// Stays false until the first open. The first open only shows the popup, because Start
		/// builds the list; every later open rebuilds the list first.
		/// </summary>
		private bool _openPopup;

		private MemberCardStorage _storageListView;

		// Properties
		public Popup rootPopup {
			get {
				return _rootPopup;
			}
			set {
				_rootPopup = value;
			}
		}
		public MemberCardStorage storageListView {
			set {
				_storageListView = value;
			}
		}

		/// <summary>
		/// Maps each row object to its component so that binding skips GetComponent. Dictionary.Add
		/// throws if the same row object is initialized twice.
		/// </summary>
		private Dictionary<GameObject, MemberCardStorageEnterExitListContainer> _plate = new Dictionary<GameObject, MemberCardStorageEnterExitListContainer>();

		// Use this for initialization
		private void Start ()
		{
			GameObject prefab = Resources.Load(PREFAB_NAME_STORAGE_ENTER_EXIT_LIST_CONTAINER) as GameObject;
			_scrollManager.prefabPlate = prefab;
			CreateScrollView ();
		}
		
		// Update is called once per frame
		private void Update ()
		{
		}

		public void SetTitle(string str)
		{
			_titleLabel.text = str;
		}

		public void SetDescription(string str)
		{
			_descriptionLabel.text = str;
		}


		// Create scroll view
		// ------------------------------------------------------------
		protected virtual void InitPlate(GameObject clone)
		{
			MemberCardStorageEnterExitListContainer plate = clone.GetComponent<MemberCardStorageEnterExitListContainer>();
			_plate.Add(clone, plate);
			plate.parentPopup = this;
		}
		
		protected virtual void PlateSetData(GameObject plateObj, int dataIndex)
		{
			WorkDataManager dataManager = SingletonMonoBehaviour<WorkDataManager>.instance;
			MemberCardStorageEnterExitListContainer plate = _plate[plateObj];

			// Skips the storage that was opened (selectedId) by shifting every index at or past it
			// up by one. For example, with selectedId 2, indices 0, 1, 2 and 3 show ids 0, 1, 3
			// and 4; with selectedId 0, index 0 shows storage 1 and the member list never appears.
			if(dataIndex >= SingletonMonoBehaviour<TempData>.instance.cardStorageTempData.selectedId)
			{
				dataIndex += 1;
			}
			// After the shift, index 0 is the member list, whose count and limit come from card
			// data and user data instead of a storage.
			if(dataIndex < 1)
			{
				int memberCount = dataManager.cardData.GetMemberCount();
				int maxCount = (int)dataManager.userData.userData.cardMaxNum;
				plate.gameObject.SetActive(true);
				plate.SetStorageData(dataIndex, SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(StaticText.TextId.Idle0186), memberCount, maxCount);
			}else{
				// An id with no storage behind it hides the row instead of filling it.
				WorkCardStorage.CardStorage storage = dataManager.cardStorage.GetCardStorage(dataIndex);
				if(storage != null)
				{
					plate.gameObject.SetActive(true);
					plate.SetStorageData(dataIndex, storage.name, storage.memberCount, storage.maxCardNum);
				}else{
					plate.gameObject.SetActive(false);
				}
			}
		}

		public void CallbackSelectStorage()
		{
			rootPopup.Close();
			_storageListView.ChangeStorageSelectListView();
		}

		public void CreateScrollView()
		{
			// Storages plus the member list, minus the one skipped id, equals the storage count,
			// which is the number of rows built here.
			int count = SingletonMonoBehaviour<WorkDataManager>.instance.cardStorage.cardStorageList.Count;
			_scrollManager.CreateList(count, InitPlate, PlateSetData);

		}

		public void ReCreateScrollView(System.Action callback)
		{
			// The rebuild is given one more row than there are storages. The root popup and its
			// mask are shown before the rebuild starts, and callback is passed through to the
			// scroll manager.
			int count = SingletonMonoBehaviour<WorkDataManager>.instance.cardStorage.cardStorageList.Count + 1;
			rootPopup.gameObject.SetActive(true);
			rootPopup.SetMaskActive(true);
			_scrollManager.RecreateScrollView(count, true, callback, false);
		}

		public void OpenCardStorageEnterExitPopup()
		{
			if (_openPopup == true) {
				// On later opens the popup is opened from the rebuild callback, and once opening
				// completes the plates are reset to their start positions.
				ReCreateScrollView(() => {
					rootPopup.SetCallbackFuncAfterOpningPopup(() => {
						_scrollManager.ResetPlatePosition();
					});
					rootPopup.Open ();
				});
			} else {
				_openPopup = true;
				rootPopup.Open ();
			}
		}
	}
}
