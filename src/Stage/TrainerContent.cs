/*
 * Represents one item row where the player picks how many to use, kept between 0 and the owned
 * count. SetManager must be called before CreateTrainerContents, which fills the labels, starts
 * the icon request and wires the text box click back here. Plus and minus presses report item id,
 * row index and new count through CallbackTrainerContent. A text box click reports item id, owned
 * count and this row.
 */
using UnityEngine;

namespace Stage{
	public class TrainerContent : MonoBehaviour {
		public delegate void CallbackTrainerContentFunc(int itemId, int index, int num);
		public delegate void CallbackTextBoxFunc(int itemId, int num, TrainerContent trainerContent);
		public CallbackTrainerContentFunc CallbackTrainerContent;
		public CallbackTextBoxFunc CallbackClickTextBox;

		[SerializeField] GameObject _trainerCardTexture;
		[SerializeField] UILabel _nameLabel;
		[SerializeField] UILabel _numLabel;
		[SerializeField] UILabel _trainerNumLabel;
		[SerializeField] GameObject _textBox;
		MemberCardDownloadManager _manager;
		[SerializeField] StageButton2D _plusButton;

		int _useNum = 0;
		int _num = 0;
		int _itemId;
		int _index;

		TrainerTextBox _trainerTextBox;

		public int itemId{
			get{return _itemId;}
			set{_itemId = value;}
		}

		public int index{
			get{return _index;}
		}

		public void SetManager(MemberCardDownloadManager manager)
		{
			if(_manager == null){
				_manager = manager;
			}
		}

		public void CreateTrainerContents(WorkItemData.ItemData itemData, int dataIndex, int useCount)
		{
			_index = dataIndex;
			_useNum = useCount;
			_itemId = (int)itemData.GetId();

			_trainerNumLabel.text = _useNum.ToString();
			_numLabel.text = itemData.num.ToString();
			_num = itemData.num;
			_nameLabel.text = itemData.GetName();

			_trainerTextBox = _textBox.GetComponent<TrainerTextBox>();
			// Links TrainerTextBox clicks to CallbackTextBox, so the listener also receives this
			// row object.
			_trainerTextBox.CallbackClick = new TrainerTextBox.CallbackFunc(CallbackTextBox);

			_manager.RequestGetTexture((int)itemData.GetId(), (Texture2D texture, int id)=>{
				if((int)itemData.GetId() == id)
				{	
					UITexture iconTexture = _trainerCardTexture.GetComponent<UITexture>();
					iconTexture.mainTexture = texture;
				}
			});
		}

		public void CallbackTextBox()
		{
			if(CallbackClickTextBox != null)
			{
				CallbackClickTextBox(_itemId, _num, this);
			}
		}

		public void OnClickAddSub(GameObject button)
		{
			// Buttons are told apart by GameObject name; any other name leaves the count as is but
			// still refreshes the label and fires the callback. Example: owned 3 and count 3, plus
			// gives 4, which is clamped back to 3.
			switch(button.name)
			{
				case "PlusButton":
					_useNum++;
					if(_useNum > _num)
					{
						_useNum = _num;
					}
					break;
				case "MinusButton":
					_useNum--;
					if(_useNum < 0)
					{
						_useNum = 0;
					}
					break;
			}

			_trainerNumLabel.text = _useNum.ToString();

			if(CallbackTrainerContent != null)
			{
				CallbackTrainerContent(_itemId, _index, _useNum);
			}
		}

		public void SetUseCount(int selectNum)
		{
			// Clamps only to the owned count and fires no callback, unlike the button path.
			if(_num < selectNum)
			{
				selectNum = _num;
			}
			_useNum = selectNum;
			_trainerNumLabel.text = _useNum.ToString();
		}

		public void SetClearCounts()
		{
			_useNum = 0;
			_trainerNumLabel.text = _useNum.ToString();
		}

		public void SetButtonOnOff(bool flag)
		{
			_plusButton.isEnabled = flag;
		}
	}
}
