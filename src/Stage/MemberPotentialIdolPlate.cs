/*
 * Fills one character plate on the potential screen with name, icon, fan count, the four potential
 * values and a total-over-releasable line, and reports its list index on click. SetPlateData
 * caches the master and work data managers through Init before reading them. It falls back to zero
 * values when the icon or the master entry is missing.
 */
using UnityEngine;

namespace Stage
{
	public class MemberPotentialIdolPlate : MonoBehaviour
	{
		private const int DEFAULT_NUM = 0;

		[SerializeField] 
		UILabel _labelName;
		[SerializeField] 
		UITexture _spriteCharaIcon;

		[SerializeField] 
		UILabel _labelFan;
		[SerializeField] 
		UILabel _labelPotential;
		[SerializeField] 
		UILabel _labelVocal;
		[SerializeField] 
		UILabel _labelDance;
		[SerializeField] 
		UILabel _labelVisual;
		[SerializeField] 
		UILabel _labelLife;

		public delegate void CallbackFunc(int index);
		public CallbackFunc CallbackOnClick;

		bool _isInit = false;
		MasterDataManager _masterDataManager;
		WorkCharaData _workCharaData;

		/// <summary>
		/// List index set by SetPlateData; it is -1 until then, and that is the value OnClick
		/// reports.
		/// </summary>
		int _selectNum = -1;
		int _charaId;

		public int chraId{get{return _charaId;}}

		public void Init()
		{
			_masterDataManager = SingletonMonoBehaviour<MasterDataManager>.instance;
			_workCharaData = SingletonMonoBehaviour<WorkDataManager>.instance.charaData;
		}

		public void SetPlateData(MemberPotentialManager.MemberPotentialData data, int index)
		{
			if(!_isInit)
			{
				Init();	
			}

			_selectNum = index;
			_charaId = (int)data.charaId;

			// Common0080 serves as a two-argument format: the current total potential and the
			// releasable level for this character.
			string format = SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(StaticText.TextId.Common0080);
			
			_spriteCharaIcon.mainTexture = MemberPotentialManager.instance.GetCharaIconTexture((int)data.charaId);
			// Real values are shown only when the icon texture loaded and the master data holds
			// the character; otherwise the name is blank and every number is 0.
			if(_spriteCharaIcon.mainTexture != null && _masterDataManager.masterCharaData.dictionary.ContainsKey((int)data.charaId)){
				MasterCharaData.CharaData charaData = _masterDataManager.masterCharaData.dictionary[(int)data.charaId];
				_labelName.text = charaData.name;
				_labelFan.text = _workCharaData.CreateFanCountString((int)data.fan);
				
				_labelVocal.text = data.potentialVocal.ToString();
				_labelDance.text = data.potentialDance.ToString();
				_labelVisual.text = data.potentialVisual.ToString();
				_labelLife.text = data.potentialLife.ToString();

				int potentialAll = (int)SingletonMonoBehaviour<WorkDataManager>.instance.charaData.GetCanReleasePotentialLevel((int)data.charaId);
				_labelPotential.text = string.Format(format, data.GetAllPotential(), potentialAll);
			}
			else
			{	
				_labelName.text = string.Empty; 
				_labelFan.text = _workCharaData.CreateFanCountString(DEFAULT_NUM);
				
				_labelVocal.text = DEFAULT_NUM.ToString();
				_labelDance.text = DEFAULT_NUM.ToString();
				_labelVisual.text = DEFAULT_NUM.ToString();
				_labelLife.text = DEFAULT_NUM.ToString();

				// The releasable level is still looked up in the fallback, so the line reads 0
				// over that level.
				int potentialAll = (int)SingletonMonoBehaviour<WorkDataManager>.instance.charaData.GetCanReleasePotentialLevel((int)data.charaId);
				_labelPotential.text = string.Format(format, DEFAULT_NUM, potentialAll);
			}
		}
		
		public void OnClick()
		{
			if(CallbackOnClick != null) CallbackOnClick(_selectNum);
		}
	}
}
