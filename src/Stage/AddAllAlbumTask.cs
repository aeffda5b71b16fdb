/*
 * Calls the add-all-album API with no parameters and logs the response JSON when the base parse
 * returns 1.
 */
using System;

namespace Stage
{
	public class AddAllAlbumTask : BaseTask
	{
		public AddAllAlbumTask()
		{
			type = ApiType.Type.AddAllAlbum;
		}

		protected override int Parse()
		{
			Debug.Log("AddAllAlbumTask.Parse");
			var ret = base.Parse();
			if (ret != 1)
			{
				return ret;
			}

			Debug.Log(ResponseData.ToJson());
			return ret;
		}

	}
}
