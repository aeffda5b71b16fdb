/*
 * Maps an Android graphics device name to a GPU quality level, using a table stored as one CSV
 * text cell. Rows group second keys and levels under a first key, and GetQuality matches both keys
 * as substrings of the device name.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

using Cute;

namespace Stage
{
	public class MasterQualityAndroid : AbstractMasterData
	{
		private Dictionary<string, QualityAndroid>					_dictionary = new Dictionary<string, QualityAndroid>();

		private class QualityAndroid
		{
			private Dictionary<string, QualityManager.GPUQualityLevel>	_quality = new Dictionary<string, QualityManager.GPUQualityLevel>();
	
			public	QualityAndroid()
			{
			}
	
			public	Dictionary<string, QualityManager.GPUQualityLevel>	quality
			{
				get
				{
					return _quality;
				}
			}
	
			public	void		AddQuality(string name, QualityManager.GPUQualityLevel level)
			{
				_quality.Add(name, level);
			}
		}

		public	MasterQualityAndroid(MasterQualityDatabase db)
			:	base(db)
		{
			// Only the record constructor builds usable data; CreateFromSchemalessTable reads the
			// CSV and calls it.
			throw new System.Exception("Schemaless tables cannot be constructed with DB. Use CreateFromSchemalessTable factory method instead");
		}
	
		public	MasterQualityAndroid(ArrayList list)
			:	base(list)
		{
			for (int i = 0; i < list.Count; ++i)
			{
				ArrayList subList = (ArrayList)list[i];
				string[] record = (string[])(subList.ToArray(typeof(string)));
				string qualityKey = record[0];

				if (!_dictionary.ContainsKey(qualityKey))
				{
					_dictionary.Add(qualityKey, new QualityAndroid());
				}

				int level = 0;
				// Rows whose level does not parse as an integer are skipped; others are clamped to
				// 0 through 3, so 5 becomes 3 and -1 becomes 0. A repeated key pair makes
				// AddQuality throw.
				if (int.TryParse(record[2], out level))
				{
					level = Mathf.Clamp(level, 0, 3);
					_dictionary[qualityKey].AddQuality(record[1], (QualityManager.GPUQualityLevel)level);
				}
			}
		}
	
		public	static	MasterQualityAndroid	CreateFromSchemalessTable(MasterQualityDatabase db)
		{
			// Load csv from schemaless table.
			MasterQualityAndroid ret = null;
			string sql = "SELECT `raw` FROM `quality_android`";
			using (Sqlite3Plugin.Query query = db.Query(sql))
			{
				// Returns null when the table has no row.
				if (query.Step())
				{
					string csv = query.GetText(0);
					ArrayList list = Utility.ConvertCSV(csv, true);
					ret = new MasterQualityAndroid(list);
				}
				else
				{
					// do nothing
				}
			}
			return ret;
		}
	
		/// <summary>
		/// Record-built data is held for the object's lifetime, so there is nothing to release.
		/// </summary>
		public	override		void		Unload()
		{
		}

		public	QualityManager.GPUQualityLevel		GetQuality(string graphicsDeviceName)
		{
			// The first key pair, in enumeration order, whose keys are both contained in the
			// device name wins; with no match the result is Level_1.
			foreach (string keyA in _dictionary.Keys)
			{
				if (graphicsDeviceName.Contains(keyA))
				{
					foreach (string keyB in _dictionary[keyA].quality.Keys)
					{
						if (graphicsDeviceName.Contains(keyB))
						{
							return _dictionary[keyA].quality[keyB];
						}
					}
				}
			}
			return QualityManager.GPUQualityLevel.Level_1;
		}
	}
}
