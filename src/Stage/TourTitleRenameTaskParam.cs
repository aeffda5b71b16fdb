/*
 * Request body for TourTitleRenameTask, holding the new tour title.
 */
namespace Stage
{
	public class TourTitleRenameTaskParam : BaseParam
	{
		public string name;
	}
}
