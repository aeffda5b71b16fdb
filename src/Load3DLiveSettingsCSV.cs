using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Stage;

/// <summary>
/// Reads a 3D live settings CSV (the 3d_live_data table of a season): one row a live, with its
/// cutt and the song a direct boot loads. The first row names the columns; rows are read by
/// those names, as Master3dLive reads them.
/// </summary>
public class Load3DLiveSettingsCSV
{
	private const string COLUMN_ID = "id";
	private const string COLUMN_CUTT = "cutt";
	private const string COLUMN_DEBUG_MUSIC_DATA_ID = "debug_music_data_id";

	public List<Master3dLive.Live3dData> _infos = new List<Master3dLive.Live3dData>();

	/// <summary>
	/// Reads the CSV at a resource path in place of the rows read before. Throws if the resource
	/// is missing or is not text.
	/// </summary>
	public void Load(string csvPath, bool isServer)
	{
		TextAsset textAsset = SingletonMonoBehaviour<ResourcesManager>.instance.LoadObject(csvPath, isServer) as TextAsset;
		ArrayList rows = Cute.Utility.ConvertCSV(textAsset.ToString(), false);

		_infos.Clear();
		if (rows == null || rows.Count == 0)
		{
			return;
		}
		ArrayList header = (ArrayList)rows[0];
		int idColumn = header.IndexOf(COLUMN_ID);
		int cuttColumn = header.IndexOf(COLUMN_CUTT);
		int musicColumn = header.IndexOf(COLUMN_DEBUG_MUSIC_DATA_ID);
		for (int i = 1; i < rows.Count; ++i)
		{
			ArrayList row = (ArrayList)rows[i];
			int id;
			// Rows without a readable id are skipped.
			if (idColumn < 0 || idColumn >= row.Count || !int.TryParse((string)row[idColumn], out id))
			{
				continue;
			}
			int musicId = 0;
			if (musicColumn >= 0 && musicColumn < row.Count)
			{
				int.TryParse((string)row[musicColumn], out musicId);
			}
			string cutt = (cuttColumn >= 0 && cuttColumn < row.Count) ? (string)row[cuttColumn] : string.Empty;
			_infos.Add(new Master3dLive.Live3dData(id, cutt, musicId));
		}
	}
}
