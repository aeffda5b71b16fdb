namespace Stage
{
	public partial class MusicScore
	{
		/// <summary>
		/// Score file of a song at a difficulty, in the song's musicscores_mNNN.bdb; for example
		/// song 5 at difficulty 4 is "MusicScores/m005/m005_4".
		/// </summary>
		private const string SCORE_FILENAME = "MusicScores/m{0:D3}/m{0:D3}_{1}";

		/// <summary>
		/// Reads the score of a song at a difficulty in place of the current one. The song's
		/// score bundle must have been loaded.
		/// </summary>
		public void LoadScore(int musicId, int difficulty)
		{
			string text = SingletonMonoBehaviour<ResourcesManager>.instance.LoadGenericCSV(string.Format(SCORE_FILENAME, musicId, difficulty));
			Parse(text);
		}
	}
}
