namespace Stage
{
	public class NetworkDefine
	{
		/// <summary>desc_flag of the present requests: 1 sorts newest first.</summary>
		public enum PresentSortFlag
		{
			OldOrder = 0,
			NewOrder = 1,
		}
	}
}
