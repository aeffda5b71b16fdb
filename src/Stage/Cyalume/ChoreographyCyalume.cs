using System;
using System.Collections.Generic;
using UnityEngine;

namespace Stage.Cyalume
{
	/// <summary>
	/// The glow stick choreography of a live: entries in time order, each saying from which second
	/// the sticks sway how, how fast, and in which colours.
	/// </summary>
	[Serializable]
	public class ChoreographyCyalume
	{
		/// <summary>
		/// How the colours of an entry are spread over the sticks: one colour for all, colours in
		/// turn, one per row, or by position from left to right. The number is the colour count.
		/// </summary>
		public enum ColorPattern
		{
			All1,
			Random2,
			Random3,
			Random4,
			Random5,
			Line2,
			Line4,
			Div2,
			Div3,
			Div4,
			Div5,
		}

		/// <summary>
		/// The sway; its name is the motion the sticks play. Stop holds the sticks still.
		/// </summary>
		public enum ChoreographyType
		{
			Stop,
		}

		/// <summary>
		/// The colour of a stick's inner and outer parts.
		/// </summary>
		[Serializable]
		public class ColorData
		{
			public Color _inColor = Color.white;
			public Color _outColor = Color.white;
		}

		[Serializable]
		public class ChoreographyCyalumeData
		{
			/** この演出が始まる楽曲時間(秒) */
			public float _startTime;
			public ChoreographyType _choreographyType;
			/** モーションの再生速度 */
			public float _playSpeed = 1f;
			public ColorPattern _colorPattern;
			/** 使う色の数 */
			public int _colorCount;
			public ColorData[] _colorData = new ColorData[0];
			/// <summary>
			/// For the Div patterns: the right edge of each colour's part, from 0 at the left
			/// anchor to 1 at the right, ascending.
			/// </summary>
			public float[] _colorWidth = new float[0];
		}

		public List<ChoreographyCyalumeData> _choreographyDataList = new List<ChoreographyCyalumeData>();
	}
}
