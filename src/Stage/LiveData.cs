/*
 * Holds live stats for one card and for a unit. LiveCharacterParam keeps raw stats plus percentage
 * scales, and its getters apply those scales. LiveUnitParam stores plain totals and sums them into
 * an appeal value.
 */
using UnityEngine;

namespace Stage {
	/// <summary>
	/// ライブキャラクターパラメーター
	/// </summary>
	public struct LiveCharacterParam
	{
		public int charaId;
		public int attribute;
		int _hp;
		public int hp{
			// Scales are percentages rounded up: _hp 1001 with hpScale 105 gives ceil(1051.05) =
			// 1052.
			get { return Mathf.CeilToInt(this._hp * (this.hpScale * 0.01f)); } 
		}
		int _vocal;
		public int vocal{
			get { return Mathf.CeilToInt(this._vocal * (this.vocalScale * 0.01f)); } 
		}
		public int baseVocal{
			get { return this._vocal; } 
		}
		int _dance;
		public int dance{
			get { return Mathf.CeilToInt(this._dance * (this.danceScale * 0.01f)); } 
		}
		public int baseDance{
			get { return this._dance; } 
		}
		int _visual;
		public int visual{
			get { return Mathf.CeilToInt(this._visual * (this.visualScalel * 0.01f)); } 
		}

		public int baseVisual{
			get { return this._visual; } 
		}
		public float hpScale;
		public float vocalScale;
		public float danceScale;
		public float visualScalel;
		public float skillScale;

		/// <summary>
		/// Scales a probability by skillScale percent, so 50 at scale 120 gives 60.
		/// </summary>
		public float skillProbability( float original )
		{
			return original * (this.skillScale * 0.01f) ;
		}

		/// <summary>
		/// Always resets all five scales to 100. A null card gives charaId -1, attribute 0 and zero
		/// stats.
		/// </summary>
		public void SetParam(WorkCardData.CardData cardData)
		{
			this.hpScale = 100.0f;
			this.vocalScale = 100.0f;
			this.danceScale = 100.0f;
			this.visualScalel = 100.0f;
			this.skillScale = 100.0f;
			if( cardData == null ) {
				this.charaId   = -1;
				this.attribute = 0;
				this._hp 	 = 0;
				this._vocal    = 0;
				this._visual   = 0;
				this._dance    = 0;
			} else {
				this.charaId   = (int)cardData.GetCharaId();
				this.attribute = (int)cardData.GetAttribute();
				this._hp 	 = (int)cardData.GetParam((int)LiveDefine.eLiveParameterType.HP);
				this._vocal    = (int)cardData.GetParam((int)LiveDefine.eLiveParameterType.VOCAL);
				this._visual   = (int)cardData.GetParam((int)LiveDefine.eLiveParameterType.VISUAL);
				this._dance    = (int)cardData.GetParam((int)LiveDefine.eLiveParameterType.STEP);
			}
		}

		/// <summary>
		/// Resets only four scales; skillScale, charaId and attribute keep their values.
		/// </summary>
		public void SetParamInBonus(int setHp, int setVocal, int setDance, int setVisual)
		{
			_hp 	 = setHp;
			_vocal    = setVocal;
			_dance    = setDance;
			_visual   = setVisual;
			this.hpScale = 100.0f;
			this.vocalScale = 100.0f;
			this.danceScale = 100.0f;
			this.visualScalel = 100.0f;
		}

		/// <summary>
		/// Sums the scaled vocal, visual and dance values; hp is not included.
		/// </summary>
		public int GetTotalParam()
		{
			return this.vocal + this.visual + this.dance;
		}
	}


	/// <summary>
	/// ライブユニットパラメーター
	/// </summary>
	public struct LiveUnitParam
	{
		int _hp;
		public int hp
		{
			get{ return _hp; }
			set{ _hp = value; }
		}
		
		int _vocal;
		public int vocal
		{
			get{ return _vocal; }
			set{ _vocal = value; }
		}
		
		int _visual;
		public int visual
		{
			get{ return _visual; }
			set{ _visual = value; }
		}
		
		int _dance;
		public int dance
		{
			get{ return _dance; }
			set{ _dance = value; }
		}
		
		/// <summary>
		/// Plain sum of the stored values, with no scaling and no hp.
		/// </summary>
		public int totalAppeal
		{
			get{ return _vocal + _visual + _dance; }
		}
	}
}
