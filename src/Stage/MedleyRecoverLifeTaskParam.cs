/*
 * Request payload for medley life recovery, holding the total number of jewels the player owns.
 */
using UnityEngine;
using System.Security.Cryptography;
using LitJson;
using CodeStage.AntiCheat.ObscuredTypes;

namespace Stage
{
	/// <summary>
	/// API実行用PARAM - 送信パラメータが詰まっている
	/// </summary>
	public class MedleyRecoverLifeTaskParam : BaseParam
	{
		public int	total_jewel;	// プレイヤーの所有ジュエル数
	}
}
