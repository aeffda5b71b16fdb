/*
 * Sends the player's name card exchange and distribution settings as four integer fields; the
 * response carries nothing to store, so Parse only relays the base result.
 */
namespace Stage
{
	using CodeStage.AntiCheat.ObscuredTypes;
	using LitJson;

	public class NameCardSettingTask : BaseTask
	{
		public class NameCardSettingTaskParam : BaseParam
		{
			// exchange 交換設定
			public int exchange;
			// distribution 配布確認
			public int distribution;
			// dist_guest ゲスト配布確認
			public int dist_guest;
			// dist_party 自己募集配布確認
			public int dist_party;
		}

		public NameCardSettingTask()
		{
			this.type = ApiType.Type.NameCardSetting;
		}

		/// <summary>
		/// The guest and party distribution fields are sent as 0 when a caller passes only the
		/// first two values.
		/// </summary>
		public void SetParameter(int exchangeType, int distributionType,  int requestGuestType = 0, int requestPartyType = 0)
		{
			NameCardSettingTaskParam param = new NameCardSettingTaskParam();
			param.exchange = exchangeType;
			param.distribution = distributionType;
			param.dist_guest = requestGuestType;
			param.dist_party = requestPartyType;
			this.Params = param;

		}

		protected override int Parse()
		{
			int ret = base.Parse();
			if (ret != 1)
				return ret;

			return ret;
		}
	}
}
