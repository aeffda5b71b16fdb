/*
 * Shows text on a plate, activating one line object per text line and hiding the rest;
 * GetMaxLineCount reports the count from the last SetText.
 */
using UnityEngine;

namespace Stage {
    public class RoomItemInfoPlate : MonoBehaviour
    {
		[SerializeField]
		private UILabel _label = null;
		[SerializeField]
		private GameObject[] _lines = null;

		private int _lineNum = 0;	//なんの小細工もしないときの最大行数

		// Use this for initialization
		void Start()
		{
		}

        public void SetText(string str, int line = 0)
		{
			_label.text = StageUtil.ReplaceNewLine(str);
			_lineNum =  (line == 0) ? Mathf.FloorToInt(_label.localSize.y/(_label.fontSize + _label.spacingY)) : line;

			//とりあえず必要行分だけ表示する  ex.ベッド
			for(int i = 0;i < _lineNum; i++)
			{
				if(_lines[i] != null)
				{
					_lines[i].SetActive(true);	
				}
			}

			//の前に出力できる最大行数 ex.ドレッサー
			for(int i = _lineNum;i < _lines.Length; i++)
			{
				_lines[i].SetActive(false);
			}
		}

		public int GetMaxLineCount()
		{
			return _lineNum;
		}
	}
}
