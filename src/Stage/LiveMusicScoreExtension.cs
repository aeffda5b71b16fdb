/*
 * Loads a JSON extension file for a live score through ResourcesManager and keeps the parsed
 * Live2D animation overrides for later lookups. Load must run first. Until it succeeds,
 * AddDownloadList adds nothing and GetExtension2DAnimaChange returns null. AddDownloadList turns
 * the overrides that match the current unit's cards into asset bundle names.
 * GetExtension2DAnimaChange maps a single card id to its animation name.
 */
using LitJson;
using System;
using System.Collections.Generic;
using UnityEngine;
namespace Stage
{
	public class MusicScoreExtension
	{
		public Live2DAnimaChange[] Live2DAnimaChanges;
	}
	public class LiveMusicScoreExtension
	{
		/// <summary>
		/// Stays null until Load parses a non-null object.
		/// </summary>
		private MusicScoreExtension _musicScoreExtension;
		public bool Load(string strFileName)
		{
			ResourcesManager instance = SingletonMonoBehaviour<ResourcesManager>.instance;
			// Cleared before reading, so a failed load does not leave the previous score's
			// overrides in place.
			this._musicScoreExtension = null;
			byte[] bytes = instance.LoadGenericBytes(strFileName, instance.IsUseAssetBundle(), false);
			if (bytes == null)
			{
				return false;
			}
			string @string = global::System.Text.Encoding.UTF8.GetString(bytes);
			// LitJson maps the UTF-8 text onto MusicScoreExtension by member name, so the JSON key
			// must be Live2DAnimaChanges.
			this._musicScoreExtension = JsonMapper.ToObject<MusicScoreExtension>(@string);
			return this._musicScoreExtension != null;
		}
		public void AddDownloadList(List<string> downloadList)
		{
			if (this._musicScoreExtension == null)
			{
				return;
			}
			if (downloadList == null)
			{
				return;
			}
			TempData.LiveTempData liveTemp = SingletonMonoBehaviour<TempData>.instance.liveTemp;
			LocalData.OptionData.eQualityType playModeQuality = liveTemp.playModeQuality;
			// Override animations are only queued in 2D quality outside rehearsal; every other
			// mode leaves the list unchanged.
			if (playModeQuality == LocalData.OptionData.eQualityType.Quality2D && !liveTemp._isRehearsal && this._musicScoreExtension.Live2DAnimaChanges != null)
			{
				// Commu lives compare card_id with the series id of each unit card, while other
				// lives compare it with the raw unit card id.
				if (liveTemp.isCommu)
				{
					for (int i = 0; i < this._musicScoreExtension.Live2DAnimaChanges.Length; i++)
					{
						// Five unit slots are scanned, and break stops at the first match. Each
						// override therefore adds at most one name: anime_name "Abc" gives
						// "anime_abc.unity3d". Duplicates across overrides are not filtered.
						for (int j = 0; j < 5; j++)
						{
							if (this._musicScoreExtension.Live2DAnimaChanges[i].card_id == (int)liveTemp._unitCardData[j].GetSeriesId())
							{
								string bundleName = "anime_" + this._musicScoreExtension.Live2DAnimaChanges[i].anime_name.ToLower() + ".unity3d";
								downloadList.Add(bundleName);
								break;
							}
						}
					}
				}
				else
				{
					for (int k = 0; k < this._musicScoreExtension.Live2DAnimaChanges.Length; k++)
					{
						for (int l = 0; l < 5; l++)
						{
							if (this._musicScoreExtension.Live2DAnimaChanges[k].card_id == liveTemp._unitCardId[l])
							{
								string bundleName = "anime_" + this._musicScoreExtension.Live2DAnimaChanges[k].anime_name.ToLower() + ".unity3d";
								downloadList.Add(bundleName);
								break;
							}
						}
					}
				}
			}
		}
		public string GetExtension2DAnimaChange(int cardId)
		{
			if (this._musicScoreExtension == null)
			{
				return null;
			}
			if (this._musicScoreExtension.Live2DAnimaChanges == null)
			{
				return null;
			}
			// The first override with a matching card_id wins, and later entries with the same id
			// are ignored.
			for (int i = 0; i < this._musicScoreExtension.Live2DAnimaChanges.Length; i++)
			{
				if (this._musicScoreExtension.Live2DAnimaChanges[i].card_id == cardId)
				{
					return this._musicScoreExtension.Live2DAnimaChanges[i].anime_name;
				}
			}
			return null;
		}
	}
}
