/*
 * Calls the delete-all-album API without parameters; a base parse result of 1 logs the response as
 * JSON.
 */
using System;

namespace Stage
{
	public class DeleteAllAlbumTask : BaseTask
	{
		public DeleteAllAlbumTask()
		{
			type = ApiType.Type.DeleteAllAlbum;
		}

		protected override int Parse()
		{
			Debug.Log("DeleteAllAlbumTask.Parse");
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
