/*
 * Keeps an in-memory flag for an account combine or data migration started by opening an external
 * URL, and saves a successful outcome, which URLScheme.ProcessSetting triggers from a parsed
 * result.
 */
using UnityEngine;
using Stage;

namespace Cute
{
	public class DataMigration
	{

		public enum status
		{
			NONE,
			OVER,
			FAIL,
		};

		static private bool inProgress = false;
		
		public static bool canCombine()
		{
			// A viewer id of 0 means no id has been stored yet.
			if (Certification.ViewerId == 0)
				return  false;
			
			return true;
		}		

		public static void CombineStart(string url)
        {
			Application.OpenURL (url);
			ProgressStart ();
        }

		public static void ProgressStart()
		{
			inProgress = true;
		}

		public static bool isCombineSucceed()
		{
            int value = Toolbox.SavedataManager.GetInt("COMBINED", 0);
			if(value == 1)
			{
				return true;
			}

			return false;
		}

		public static bool isProgressing()
		{
			return inProgress;
		}

		public static void ProgressOverOnly()
		{
			inProgress = false;
		}

		public static void ProgressOver()
		{
			inProgress = false;
			// Unlike ProgressOverOnly, this also resets the parsed URL scheme state.
			URLScheme.Clear();
		}

		public static void CombineSucceed()
		{
            // status.OVER is 1, the value isCombineSucceed checks for.
            Toolbox.SavedataManager.SetInt("COMBINED", (int)status.OVER);
		}

		public static void CombineFailed()
		{
		}

		public static void MigrationStart(string url)
		{
			Application.OpenURL (url);
			inProgress = true;
		}

		public static void MigrationSucceed()
		{

			var localData = LocalData.instance;
			var data = localData.tutorialData;
			data.step = TutorialDefine.eTutorialStep.Finish;
			data.Save ();

			CombineSucceed ();
		}

		public static void MigrationFailed()
		{

		}

	}
}
