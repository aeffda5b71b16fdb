/*
 * Renders one row of the main storage list, showing a storage's name and fill, with buttons that
 * switch views or start a card move. Before handing off to the MemberCardStorage view, the Member
 * List, Enter and Exit buttons record this row's id in TempData's card storage temp data. The
 * popups and rows opened next read the mode, selectedId and source or destination from there.
 * Enter makes this storage the destination and Exit makes it the source, and the enter/exit list
 * rows then fill in the other end.
 */
using UnityEngine;

namespace Stage
{
	public class MemberCardStorageListContainer : MonoBehaviour
	{
		[SerializeField] private GameObject _addStorageNode = null;
		[SerializeField] private GameObject _buttonsNode = null;
		[SerializeField] private GameObject _fullAttentionNode = null;
		[SerializeField] private StageButton2D _enterButton = null;
		[SerializeField] private StageButton2D _exitButton = null;
		[SerializeField] private UILabel _storageName = null;
		[SerializeField] private UILabel _memberCountLabel = null;


		private MemberCardStorage _storageListView;
		private int _storageId;

		// Properties
		public MemberCardStorage storageListView {
			set {
				_storageListView = value;
			}
		}
		public int storageId {
			get {
				return _storageId;
			}
		}

		// Use this for initialization
		private void Start ()
		{
		}
		
		// Update is called once per frame
		private void Update ()
		{
		}

		/// <summary>
		/// When enabled is false, the row becomes an add-storage slot: the buttons are hidden and
		/// the add node is shown. When memberCount &gt;= maxCount, Enter is disabled and the full
		/// notice appears; a count of 0 disables Exit. For example, 30 of 30 leaves only Exit
		/// usable, and 0 of 30 leaves only Enter usable.
		/// </summary>
		public void SetStorageData (int id, string name, int memberCount, int maxCount, bool enabled=true)
		{
			_storageId = id;

			_storageName.text = name;

			MasterDataManager masterManager = SingletonMonoBehaviour<MasterDataManager>.instance;
			string memberCountText = string.Empty;
			if(memberCount >= maxCount)
			{
				memberCountText = masterManager.GetStaticText(StaticText.TextId.Idle0210);
			}else{
				memberCountText = masterManager.GetStaticText(StaticText.TextId.Idle0211);
			}
			_memberCountLabel.text = string.Format(memberCountText, memberCount, maxCount);

			_buttonsNode.gameObject.SetActive(enabled);
			_addStorageNode.SetActive(!enabled);
			if(memberCount >= maxCount)
			{
				_enterButton.isEnabled = false;
				_fullAttentionNode.SetActive(true);
			}else{
				_enterButton.isEnabled = true;
				_fullAttentionNode.SetActive(false);
			}
			if(memberCount == 0)
			{
				_exitButton.isEnabled = false;
			}else{
				_exitButton.isEnabled = true;
			}


		}

		public void SetStorageName(string name)
		{
			_storageName.text = name;
		}

		// Touch Action
		// ------------------------------------------------------------
		public void OnPushMemberListButton()
		{
			// Records which storage was picked before switching, so the list view that opens next
			// can read it.
			SingletonMonoBehaviour<TempData>.instance.cardStorageTempData.selectedId = _storageId;
			_storageListView.ChangeStorageListView();
		}

		public void OnPushEnterStorageButton()
		{
			// All three temp values are set before the popup opens, because its rows read the mode
			// and selectedId while being filled.
			SingletonMonoBehaviour<TempData>.instance.cardStorageTempData.selectedId = _storageId;
			SingletonMonoBehaviour<TempData>.instance.cardStorageTempData.dstStorageId = _storageId;
			SingletonMonoBehaviour<TempData>.instance.cardStorageTempData.tmpDataType = TempData.CardStorageTempData.Type.Enter;
			_storageListView.OpenEnterStoragePopup(this);
		}

		public void OnPushExitStorageButton()
		{
			// Mirrors Enter, except that this storage becomes the source.
			SingletonMonoBehaviour<TempData>.instance.cardStorageTempData.selectedId = _storageId;
			SingletonMonoBehaviour<TempData>.instance.cardStorageTempData.srcStorageId = _storageId;
			SingletonMonoBehaviour<TempData>.instance.cardStorageTempData.tmpDataType = TempData.CardStorageTempData.Type.Exit;
			_storageListView.OpenExitStoragePopup(this);
		}

		public void OnPushShopButton()
		{
			_storageListView.ChangeShopView();
		}

		public void OnPushEditButton()
		{
			// Passes the name currently shown on the label as the starting text to edit.
			_storageListView.OpenStorageRenamePopup(this, _storageName.text);
		}
	}
}
