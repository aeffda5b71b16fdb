/*
 * Single request field: 1 asks the server for effect info, 0 does not.
 */
namespace Stage
{
	//------------------------------------------------------------
	/**
	 * @brief   メドレーTOPロードパラメータ
	 */
	//------------------------------------------------------------
	public class MedleyTopLoadTaskParam : BaseParam
	{
		public int get_effect_info;
	}
}
