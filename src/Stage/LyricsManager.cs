using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

namespace Stage
{
	/// <summary>
	/// 歌詞の管理クラス. Shows the line of a song's lyrics that is being sung.
	///
	/// The lyrics file is CSV text, one line a row: time,text. time is the second of the song
	/// from which the text shows; the rows are in time order and an empty text clears the line.
	/// </summary>
	public class LyricsManager : MonoBehaviour
	{
		/// <summary>
		/// Lyrics of a live; for example live 5 is "MusicScores/m005/m005_lyrics".
		/// </summary>
		private const string LYRICS_FILENAME = "MusicScores/m{0:D3}/m{0:D3}_lyrics";

		private static readonly string[] LINE_SEPARATOR = { "\r\n", "\n" };

		private class LyricsLine
		{
			public float time;
			public string text;
		}

		[SerializeField]
		private UILabel _lyricsLabel = null;

		private List<LyricsLine> _lines = new List<LyricsLine>();
		/** 表示中の行。-1 は表示なし */
		private int _lineIndex = -1;

		/// <summary>
		/// The lyrics manager of the scene, or null when the scene shows no lyrics.
		/// </summary>
		public static LyricsManager getCompornent()
		{
			return FindObjectOfType<LyricsManager>();
		}

		/// <summary>
		/// Reads the lyrics of a live. A live without lyrics shows none.
		/// </summary>
		public void CreateLyricsObject(int liveId)
		{
			_lines.Clear();
			_lineIndex = -1;
			_lyricsLabel.text = string.Empty;

			string text = SingletonMonoBehaviour<ResourcesManager>.instance.LoadGenericCSV(string.Format(LYRICS_FILENAME, liveId));
			if (text == null)
			{
				return;
			}
			string[] rows = text.Split(LINE_SEPARATOR, StringSplitOptions.RemoveEmptyEntries);
			for (int i = 0; i < rows.Length; i++)
			{
				// The text may hold commas, so only the first one separates.
				int comma = rows[i].IndexOf(',');
				if (comma < 0)
				{
					continue;
				}
				LyricsLine line = new LyricsLine();
				line.time = float.Parse(rows[i].Substring(0, comma), CultureInfo.InvariantCulture);
				line.text = rows[i].Substring(comma + 1);
				_lines.Add(line);
			}
		}

		/// <summary>
		/// Shows the last line whose time has come.
		/// </summary>
		public void UpdateTime(float time)
		{
			int index = -1;
			for (int i = 0; i < _lines.Count; i++)
			{
				if (_lines[i].time > time)
				{
					break;
				}
				index = i;
			}
			if (index == _lineIndex)
			{
				return;
			}
			_lineIndex = index;
			_lyricsLabel.text = index >= 0 ? _lines[index].text : string.Empty;
		}
	}
}
