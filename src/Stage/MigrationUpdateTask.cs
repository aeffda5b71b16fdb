/*
 * Builds the migration request from locally saved tutorial and gossip progress, and on reply
 * merges the server's copy back into local storage. SetParameter picks a plain parameter or a
 * subclass carrying tutorial bit flags, depending on the tutorial load flag. It always attaches
 * the read gossip ids and sets the two get flags from each store's load flag. Parse decodes the
 * returned gossip ids and tutorial bit words into LocalData, marks each store as loaded from the
 * server, then clears the dirty flags and saves both stores. SetParameter must run before the
 * request is sent, because Params is only assigned at its end.
 */
using UnityEngine;

namespace Stage {
	public class MigrationUpdateTask : BaseTask
	{
		/// <summary>
		/// Number of tutorial bits packed into each int of the tutorial list; with four words that
		/// gives 64 bits, enough for the 55 tutorial types walked below.
		/// </summary>
		private const int TUTORIAL_FLAG_DEVIDE_SIZE = 16;
		private const int DIM_INDEX_SIZE = 4;

		public MigrationUpdateTask() {
			type = ApiType.Type.MigrationUpdate;
		}

		/// <summary>
		/// パラメータセット
		/// </summary>
		public void SetParameter()
		{
			LocalData localData = SingletonMonoBehaviour<LocalData>.instance;

			MigrationUpdateParam migrationUpdateParam = null;

			//チュートリアル情報がサーバーかローカルかをフラグで確認（１の時はローカルから情報を取得する）
			if (localData.tutorialData._LoadedFromServerFlag == 1) {
				// 個別チュートリアル情報を取って
				MigrationUpdateParamSendTutorial sendTutorialModel = new MigrationUpdateParamSendTutorial();

				// Type i goes to word i/16, bit i%16. For example, type 20 lands in word 1, bit 4,
				// adding 16 to that word. Each type is visited once, so += here acts as setting
				// the bit.
				sendTutorialModel.individual_tutorial_list = new int[DIM_INDEX_SIZE];
				for (int i = 0; i < 55; i++) {
					// i = tutorialType
					int listIndex = i / TUTORIAL_FLAG_DEVIDE_SIZE;
					if (localData.tutorialData.IsTutorialFinish((TutorialDefine.eTutorialHelp)i)) {
						// 個別チュートリアル開放フラグを有効にする
						sendTutorialModel.individual_tutorial_list[listIndex] += ( 1 << (i % TUTORIAL_FLAG_DEVIDE_SIZE) );
					}
				}
				migrationUpdateParam = sendTutorialModel;
			}
			else {
				migrationUpdateParam = new MigrationUpdateParam();
			}

			System.Collections.Generic.List<int> lookedTipsId = new System.Collections.Generic.List<int>();

			foreach (System.Collections.Generic.KeyValuePair<string, bool> item in localData.gossipSaveData._checkedGossipDictionary) {
				// gossipID
				lookedTipsId.Add( int.Parse(item.Key) );
			}
			migrationUpdateParam.tips_id_list = lookedTipsId.ToArray();

			// Defaults to 0 and is raised to 1 below only when gossip data has not yet been loaded
			// from the server.
			migrationUpdateParam.get_tips = 0;

			//ゴシップ情報がサーバーかローカルかをフラグで確認（１の時はサーバーに情報を送る）
			if (localData.gossipSaveData._LoadedFromServerFlag == 0) {
				migrationUpdateParam.get_tips = 1;
			}

			migrationUpdateParam.get_individual_tutorial = 0;

			//チュートリアル情報がサーバーかローカルかをフラグで確認（１の時はサーバーに情報を送る）
			if (localData.tutorialData._LoadedFromServerFlag == 0) {
				migrationUpdateParam.get_individual_tutorial = 1;
			}
			Params = migrationUpdateParam;
		}


		/// <summary>
		/// レスポンスデータをパースする
		/// </summary>
		protected override int Parse()
		{
			LocalData localData = SingletonMonoBehaviour<LocalData>.instance;
			int result = base.Parse ();
			if ( result != 1 ) {
				return result;
			}

			// 「みんなのウワサ」が登録されていたら
			if ((ResponseData["data"].Count != 0) && ResponseData["data"].Keys.Contains("tips_id_list")) {
				for (int i = 0; i < ResponseData["data"]["tips_id_list"].Count; i++) {
					localData.gossipSaveData.Add(ResponseData["data"]["tips_id_list"][i].ToInt());
				}
				localData.gossipSaveData._LoadedFromServerFlag = 1;
			}

			//「個別チュートリアルリスト」が登録されていたら
			if ((ResponseData["data"].Count != 0) && ResponseData["data"].Keys.Contains("individual_tutorial_list")) {
				
				// Words missing from the response stay zero, so their tutorial types are not
				// marked finished.
				int[] individualTutorialList = new int[DIM_INDEX_SIZE];
				for (int i = 0; i < ResponseData["data"]["individual_tutorial_list"].Count; i++) {
					individualTutorialList[i] = ResponseData["data"]["individual_tutorial_list"][i].ToInt();
				}


				//各個別チュートリアルのビットが立っているかをチェック
				for (int i = 0; i < 55; i++) {
					int listIndex = i / TUTORIAL_FLAG_DEVIDE_SIZE;

					if (( individualTutorialList[listIndex] & (1 << (i % TUTORIAL_FLAG_DEVIDE_SIZE)) ) != 0) {
						localData.tutorialData.SetTutorialFinish( (TutorialDefine.eTutorialHelp)i, true);
					}
				}

				localData.tutorialData._LoadedFromServerFlag = 1;
			}

			// The dirty flags are cleared and both stores saved even when neither list was present
			// in the response.
			localData.gossipSaveData.isDirtyLocalData = 0;
			localData.gossipSaveData.Save();

			localData.tutorialData.isDirtyLocalData = 0;
			localData.tutorialData.Save();

			return result;
		}
	}

	public class MigrationUpdateParamSendTutorial : MigrationUpdateParam
	{
		public int[] individual_tutorial_list;	//!< 表示済みチュートリアルリストのビットフラグ
	}

	public class MigrationUpdateParam : BaseParam
	{
		public int[] tips_id_list;				//!< みんなのウワサリスト
		public int get_individual_tutorial;		//!< 個別チュートリアルの表示済み情報の取得フラグ  0:サーバーからのみ受け取った情報のみ 1:サーバー、ローカル統合済みの情報
		public int get_tips;					//!< 閲読済みみんなのウワサの取得フラグ  0:サーバーからのみ受け取った情報のみ 1:サーバー、ローカル統合済みの情報
	}
}
