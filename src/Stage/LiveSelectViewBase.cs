using UnityEngine;

namespace Stage
{
	/// <summary>
	/// ライブ選択画面の各ビューの基底クラス
	/// </summary>
	public class LiveSelectViewBase : MonoBehaviour 
	{
		//! リソースのロードを開始する
		public virtual void AddLoadResource()
		{}

		//! ロード終了後の処理
		public virtual void FinishLoad()
		{}

		//! ビューの開始処理
		public virtual void StartViewProcess()
		{}

		//! ビューの終了開始時処理
		public virtual void PrepareEndView()
		{}

		//! ビューの終了時処理
		protected virtual void EndView()
		{}

		//! 端末のバックキー押下時の処理
		public virtual void OnPushOsBackKey()
		{}

		//! 戻るボタン押下時の処理
		public virtual void OnClickBackButton()
		{}
	}
}
