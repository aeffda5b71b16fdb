/*
 * Loads a debug CSV of live character formations once and serves it by live ID. Load reads the
 * text asset through ResourcesManager and converts it with Utility.ConvertCSV. For each row it
 * parses the five position cells into a Formation. Rows whose first column is an integer go into a
 * dictionary keyed by that ID, and any other first column becomes a named SpecialFormation, which
 * GetKeyVisualData searches for "KeyVisual". GetData and GetKeyVisualData return null until Load
 * has succeeded.
 */
using Cute;
using Stage;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// ライブ時のキャラフォーメーションのデバッグ用CSV
/// </summary>
public class DebugCharaFormationCSV
{
	/// <summary>
	/// Member order matches the CSV column indices: the live ID is column 0, and the five positions
	/// follow from left2 to right2.
	/// </summary>
	enum Column
	{
		LiveID,
		Left2,
		Left1,
		Center,
		Right1,
		Right2,
	}

	public class CharaData
	{
		public int charaID;
		public int openDressID;
	}


	public class Formation
	{
		public CharaData left2 = new CharaData();
		public CharaData left1 = new CharaData();
		public CharaData center = new CharaData();
		public CharaData right1 = new CharaData();
		public CharaData right2 = new CharaData();
	}

	public class SpecialFormation
	{
		public Formation		_formation;
		public string			_name = string.Empty;
	}

	const string kPath = "debug_chara_formation";
	const string kKeyVisualLiveID = "KeyVisual";

	bool _isLoaded = false;

	//キービジュアルは特殊扱い
	
	//mst_live_detailへの参照用
	Dictionary<int , Formation> _formationDict = new Dictionary<int, Formation>();
	List<SpecialFormation> _specialFormationList = new List<SpecialFormation>();
	public List<SpecialFormation> specialFormationList { get { return _specialFormationList; } }

	/// <summary>
	/// Cached list index of the KeyVisual entry, where -1 means not yet searched or not found.
	/// </summary>
	int _indexOfKeyVisualSpFormation = -1;

	public Formation GetKeyVisualData()
	{
		// This linear search stops at the first entry named KeyVisual, and the index ends at Count
		// when there is none.
		if(_indexOfKeyVisualSpFormation < 0)
		{
			_indexOfKeyVisualSpFormation = 0;
			while(_indexOfKeyVisualSpFormation < _specialFormationList.Count)
			{
				if(_specialFormationList[_indexOfKeyVisualSpFormation]._name == kKeyVisualLiveID)
				{
					break;
				}
				_indexOfKeyVisualSpFormation++;
			}
		}

		if(_indexOfKeyVisualSpFormation >= _specialFormationList.Count)
		{
			// Resetting to -1 makes the next call search again, so an entry added by a later
			// successful Load is still found.
			_indexOfKeyVisualSpFormation = -1;
			return null;
		}

		return _specialFormationList[_indexOfKeyVisualSpFormation]._formation;
	}

	public Formation GetData(int liveID)
	{
		Formation ret;
		if(_formationDict.TryGetValue(liveID , out ret))
		{
			return ret;
		}

		return null;
	}

	public void Load()
	{
		// Only a successful load sets the flag, so a call after a missing asset tries again.
		if(_isLoaded)
		{
			return;
		}

		ResourcesManager ins = ResourcesManager.instance;
		TextAsset textAsset = ins.LoadObject(kPath , false, false) as TextAsset;
		if(textAsset == null)
		{
			Debug.LogWarning("debug_chara_formation csv missing. " + kPath);
			return;
		}

		_formationDict.Clear();
		
		ArrayList arrayList = Utility.ConvertCSV(textAsset.ToString(), true);
		for(int rows = 0; rows < arrayList.Count; rows++)
		{
			ArrayList columns = arrayList[rows] as ArrayList;

			//キャラID[-ドレスID]という文法
			System.Func<string , CharaData> fnParseCharaData = (cell_) =>
			{
				CharaData data = new CharaData();

				int number;
				if(int.TryParse(cell_ , out number))
				{
					//ドレスなし
					data.charaID = number;
				}
				else
				{
					string[] temp = cell_.Split('-');

					// For "12-3" the whole-number parse fails, and the split gives charaID 12 and
					// openDressID 3; "12" takes the branch above with dress 0, and any part that
					// does not parse leaves its field at 0.
					if(int.TryParse(temp[0] , out number))
					{
						data.charaID = number;
					}
					if(temp.Length > 1 && int.TryParse(temp[1] , out number))
					{
						data.openDressID = number;
					}
				}

				return data;
			};

			System.Func<Formation> fnParseFormation = () =>
			{
				Formation formation = new Formation();
				formation.left2		= fnParseCharaData((string)columns[(int)Column.Left2]);
				formation.left1		= fnParseCharaData((string)columns[(int)Column.Left1]);
				formation.center	= fnParseCharaData((string)columns[(int)Column.Center]);
				formation.right1	= fnParseCharaData((string)columns[(int)Column.Right1]);
				formation.right2	= fnParseCharaData((string)columns[(int)Column.Right2]);

				return formation;
			};

			string strLiveID = (string)columns[(int)Column.LiveID];
			int liveID;
			if(!int.TryParse(strLiveID , out liveID))
			{
				//リザルトのキービジュアルだと特別扱い
				SpecialFormation spFormation = new SpecialFormation();
				spFormation._formation	= fnParseFormation();
				spFormation._name		= strLiveID;

				_specialFormationList.Add(spFormation);
			}
			else
			{
				// A repeated live ID overwrites the earlier row's formation.
				_formationDict[liveID] = fnParseFormation();
			}
		}

		_isLoaded = true;
	}

}//DebugCharaFormationCSV
