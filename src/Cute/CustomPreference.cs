namespace Cute
{
	/// <summary>
	/// Server addresses and resource folders. Addresses are kept without a scheme, ending in a
	/// slash (e.g. "host/stage/"); the scheme mode adds it. All default to this machine
	/// (loopback) until set. The URL getters that name a resource folder return no trailing
	/// slash; callers append "/" and the file name.
	/// </summary>
	public static class CustomPreference
	{
		public enum eSchemeType
		{
			Http,
			StreamingAssets,
		}

		private const string DEFAULT_SERVER_URL = "127.0.0.1/";
		private const string DEFAULT_NODE_SERVER_URL = "127.0.0.1:13560/";

		/// <summary>True when the asset bundles are read from the app's own files.</summary>
		public static bool isLocalAssetBundles = false;

		private static eSchemeType schemeType = eSchemeType.Http;
		private static string applicationServerURL = DEFAULT_SERVER_URL;
		private static string resourceServerURL = DEFAULT_SERVER_URL;
		private static string nodeServerURL = DEFAULT_NODE_SERVER_URL;
		private static string rootFolderName = "dl/";
		private static string assetBundleFolderName = "AssetBundles/";
		private static string soundFolderName = "Sound/";
		private static string movieFolderName = "Movie/";
		private static bool usingObsoleteSoundResourceURL = false;
		private static string cryptKey = string.Empty;

		public static void SetScemeMode(eSchemeType type)
		{
			schemeType = type;
		}

		public static void SetApplicationServerURL(string url)
		{
			applicationServerURL = url;
		}

		public static void SetResourceServerURL(string url)
		{
			resourceServerURL = url;
		}

		public static void SetNodeServerURL(string url)
		{
			nodeServerURL = url;
		}

		public static void SetRootFolderName(string name)
		{
			rootFolderName = name;
		}

		public static void SetAssetBundleFolderName(string name)
		{
			assetBundleFolderName = name;
		}

		public static void SetSoundFolderName(string name)
		{
			soundFolderName = name;
		}

		public static void SetMovieFolderName(string name)
		{
			movieFolderName = name;
		}

		/// <summary>
		/// The older layout keeps the sound folder inside the asset bundle folder.
		/// </summary>
		public static void SetUsingObsoleteSoundResourceURL(bool use)
		{
			usingObsoleteSoundResourceURL = use;
		}

		/// <summary>
		/// Key of CryptAES (32 bytes as UTF-8). There is no default: it is given by the setup
		/// that points the game at its server.
		/// </summary>
		public static void SetCryptKey(string key)
		{
			cryptKey = key;
		}

		public static string GetCryptKey()
		{
			return cryptKey;
		}

		/// <summary>The application server's address as set, without the scheme.</summary>
		public static string GetApplicationServerAddress()
		{
			return applicationServerURL;
		}

		/// <summary>The resource server's address as set, without the scheme.</summary>
		public static string GetResourceServerAddress()
		{
			return resourceServerURL;
		}

		public static string GetApplicationServerURL()
		{
			return GetScheme() + applicationServerURL;
		}

		public static string GetResourceServerURL()
		{
			return GetScheme() + resourceServerURL;
		}

		/// <summary>The node (socket) server always speaks http.</summary>
		public static string GetNodeServerURL()
		{
			return "http://" + nodeServerURL;
		}

		public static string GetAssetBundleURL()
		{
			return Join(GetResourceRoot(), assetBundleFolderName);
		}

		public static string GetSoundResourceURL()
		{
			if (usingObsoleteSoundResourceURL)
			{
				return Join(GetAssetBundleURL() + "/", soundFolderName);
			}
			return Join(GetResourceRoot(), soundFolderName);
		}

		public static string GetMoiveResourceURL()
		{
			return Join(GetResourceRoot(), movieFolderName);
		}

		public static string GetManifestsURL()
		{
			return Join(GetResourceRoot(), "manifests");
		}

		public static string GetBlobResourceURL()
		{
			return Join(GetResourceRoot(), "blob");
		}

		public static string GetMasterResourceURL()
		{
			return Join(GetResourceRoot(), "master");
		}

		/// <summary>
		/// The Hush URLs hold files named by their hash, under "hash/" beside the named files.
		/// </summary>
		public static string GetHushAssetBundleURL()
		{
			return Join(GetResourceRoot() + "hash/", assetBundleFolderName);
		}

		public static string GetHushSoundResourceURL()
		{
			return Join(GetResourceRoot() + "hash/", soundFolderName);
		}

		public static string GetHushBlobResourceURL()
		{
			return Join(GetResourceRoot() + "hash/", "blob");
		}

		public static string GetHushMasterResourceURL()
		{
			return Join(GetResourceRoot() + "hash/", "master");
		}

		private static string GetScheme()
		{
			return schemeType == eSchemeType.StreamingAssets ? "jar:file://" : "http://";
		}

		private static string GetResourceRoot()
		{
			return GetResourceServerURL() + rootFolderName;
		}

		private static string Join(string root, string folder)
		{
			string name = folder.Trim('/');
			if (name.Length == 0)
			{
				return root.TrimEnd('/');
			}
			return root + name;
		}
	}
}
