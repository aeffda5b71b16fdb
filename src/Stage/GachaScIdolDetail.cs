namespace Stage
{
	/// <summary>
	/// The idol detail shown in the scout ticket popup: the member detail view, whose voice the
	/// popup stops when it closes.
	/// </summary>
	public class GachaScIdolDetail : MemberPopupIdolDetail
	{
		public void StopVoice()
		{
			if (SingletonMonoBehaviour<AudioManager>.instance.isPlayingVoice())
			{
				SingletonMonoBehaviour<AudioManager>.instance.StopVoice();
			}
		}
	}
}
