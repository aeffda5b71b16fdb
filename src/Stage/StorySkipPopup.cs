/*
 * Both cancel and skip close the popup, but skip is remembered and Story.Manager skips the story
 * only after the close finishes.
 */
namespace Stage
{
	public class StorySkipPopup : StoryPopupBase
	{
		private bool _isSkip;

		public StorySkipPopup()
			: base()
		{
		}

		public void CancelSkip()
		{
			ClosePopup();
			_isSkip = false;
		}

		public void SkipStory()
		{
			if (!IsEnable())
			{
				return;
			}

			ClosePopup();
			_isSkip = true;
		}

		protected override void OnFinishClosePopup()
		{
			base.OnFinishClosePopup();

			if (_isSkip)
			{
				Story.Manager.Instance.SkipStory();
			}
		}
	}
}
