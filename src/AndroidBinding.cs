/*
 * Checks whether an Android package is installed by reading the installed-application list from
 * the activity's package manager and comparing each entry's packageName with the requested name.
 * Every JNI sequence runs inside its own local reference frame.
 */
using UnityEngine;

public static class AndroidBinding
{
	/// <summary>
	/// パッケージ名を取得する.
	/// </summary>
	/// <returns>The package name.</returns>
	/// <param name="joApplicationInfoList">Jo application info list.</param>
	/// <param name="index">Index.</param>
	private static string GetPackageName (AndroidJavaObject joApplicationInfoList, int index)
	{
		string packageName = string.Empty;

		// The thread is attached to the JVM first, and the pushed frame collects the local
		// references made here; finally pops it even when the catch returns.
		AndroidJNI.AttachCurrentThread ();
		AndroidJNI.PushLocalFrame (0);
		try {
			using (AndroidJavaObject joApplicationInfo = joApplicationInfoList.Call<AndroidJavaObject> ("get", index)) {
				packageName = joApplicationInfo.Get<string> ("packageName");
			}
		} catch (System.Exception) {
			return string.Empty;
		} finally {
			AndroidJNI.PopLocalFrame (System.IntPtr.Zero);
		}

		return packageName;
	}

	/// <summary>
	/// パッケージのインストール状態を確認する.
	/// </summary>
	/// <param name="currentActivity">Current activity.</param>
	/// <param name="packageName">Package name.</param>
	public static bool CheckInstalledPackage (AndroidJavaObject currentActivity, string packageName)
	{
		bool isInstalled = false;

		AndroidJNI.AttachCurrentThread ();
		AndroidJNI.PushLocalFrame (0);
		try {
			using (AndroidJavaObject joPackageManager = currentActivity.Call<AndroidJavaObject> ("getPackageManager")) {
				using (AndroidJavaObject joApplicationInfoList = joPackageManager.Call<AndroidJavaObject> ("getInstalledApplications", new object[] { 0 })) {
					int size = joApplicationInfoList.Call<int> ("size");
					for (int i = 0; i < size; i++) {
						string parsePackageName = GetPackageName (joApplicationInfoList, i);
						// インストール済みのパッケージ名に対象が有るかチェック
						if (!string.IsNullOrEmpty (parsePackageName) && packageName.Equals (parsePackageName)) {
							isInstalled = true;
							break;
						}
					}
				}
			}
		} catch (System.Exception) {
		} finally {
			AndroidJNI.PopLocalFrame (System.IntPtr.Zero);
		}
		// An exception leaves isInstalled unchanged, so the result is false unless a match was
		// found before the failure.
		return isInstalled;
	}
}
