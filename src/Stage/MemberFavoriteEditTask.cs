/*
 * Sends the five card serials and change flags of favorite slot 0; a success changes no local
 * data.
 */
using UnityEngine;
using LitJson;

namespace Stage
{
	public class MemberFavoriteEditTask : BaseTask
	{
		public MemberFavoriteEditTask ()
		{
			type = ApiType.Type.MemberFavoriteEdit;
		}
		
		public void SetParameter ()
		{
			
			WorkDataManager workDataManager = SingletonMonoBehaviour<WorkDataManager>.instance;
			// Only favorite entry 0 is sent.
			WorkFavoriteData.FavoriteData favoritedataItem = workDataManager.favoriteData.dictionary [0];			
			MemberFavoriteEditTaskParam param = new MemberFavoriteEditTaskParam ();
			{
				for (int index=0; index<5; index++) {
					param.serial_ids [index] = (int)favoritedataItem.GetUnitSerial (index);
					// Each slot's change flag is encoded with the favorite data's CHANGE_INT or
					// NON_CHANGE_INT value.
					if (favoritedataItem.GetUnitChangeFlag (index) == true) {
						param.change_flags [index] = workDataManager.favoriteData.CHANGE_INT;
					} else {
						param.change_flags [index] = workDataManager.favoriteData.NON_CHANGE_INT;
					}					
				}
			}
			Params = param;
		}
		
		protected override int Parse ()
		{
			int result = base.Parse ();
			
			if (result != 1) {
				return result;
			}
			
			
			return result;
		}
	}
}
