using Stage;
using UnityEngine;

namespace Story {
	namespace Command {
		/// <summary>
		/// 効果線エフェクト
		/// </summary>
		public class Angry : EffectBase {
		    /// <summary>
		    /// コマンド実行処理
		    /// </summary>
			public override void ExecCommand() {
				// This adds no behaviour. All of the work is done by EffectBase.ExecCommand.
				base.ExecCommand();
			}
		}
	}
}
