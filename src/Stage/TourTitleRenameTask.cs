/*
 * Sends a new tour title and, once the server accepts it, stores the same string as the local tour
 * title. SetParameter keeps the name in _rename, and Parse reads it back from there rather than
 * from the response.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using System;
namespace Stage
{
	public class TourTitleRenameTask : BaseTask
	{
		private string _rename;
		public TourTitleRenameTask()
		{
			this.type = ApiType.Type.TourTitleRename;
		}
		public void SetParameter(string tourName)
		{
			TourTitleRenameTaskParam tourTitleRenameTaskParam = new TourTitleRenameTaskParam();
			tourTitleRenameTaskParam.name = tourName;
			this._rename = tourTitleRenameTaskParam.name;
			this.Params = tourTitleRenameTaskParam;
		}
		protected override int Parse()
		{
			int num = base.Parse();
			if (num != 1)
			{
				return num;
			}
			WorkTourUserData.TourUserData tourUserData = SingletonMonoBehaviour<WorkDataManager>.instance.tourUserData.tourUserData;
			tourUserData.eventTourTitle = this._rename;
			return num;
		}
	}
}
