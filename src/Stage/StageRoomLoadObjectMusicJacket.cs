/*
 * Loads one music jacket texture and hands it to a callback instead of a widget; the key marks
 * ownership and, once cleared, cancels the wait. Run waits for the download manager to go idle and
 * stops if the key was cleared or the Stop flag is set. Otherwise it registers with
 * StageRoomLoadObjectMusicJacketManager, queues the download and waits for it. The end hook then
 * loads the texture and invokes the action.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;


namespace Stage
{
    public class StageRoomLoadObjectMusicJacket : StageRoomLoadObjectBase
	{
		/// <summary>
		/// Both placeholders use the id padded to four digits, so id 7 gives
		/// "Jacket/0007/jacket_0007_m".
		/// </summary>
		private const string MUSIC_TEXTURE_NAME = "Jacket/{0:0000}/jacket_{0:0000}_m";

		private const int JACKET_SIZE_XY = 194;


		private object _key = null;
		private int _id = -1;
		private System.Action<Texture2D> _action = null;


		public int id { get { return _id; } }
		public object key { get { return _key; } }


		public StageRoomLoadObjectMusicJacket()
		{
		}


		public bool IsSameObject(object key, int id, System.Action<Texture2D> action)
		{
			if (_key != key) return false;
			if (_id != id) return false;
			// The callback is part of the identity, so a different action forces a new load.
			if (_action != action) return false;
			return true;
		}


		public void SetData(object key, int id, System.Action<Texture2D> action)
		{
			if (IsBitFlg(eBit.Use)) return;
			if (!IsBitFlg(eBit.Init)) return;

			_key = key;
			_id = id;
			_action = action;
		}


		public override IEnumerator Run()
		{
            RoomResourceDownloadManager downloadManager = SingletonMonoBehaviour<RoomResourceDownloadManager>.instance;

            while (downloadManager.isRunning)
            {
				// Stop or Reset nulls _key during the wait, which ends the coroutine.
				if (_key == null) yield break;

				yield return null;
            }

            bool downloadEnd = false;

            if (IsBitFlg(eBit.Stop)) yield break;

            // Recorded before queueing so the manager can later remove this download.
            RoomSingleton<StageRoomLoadObjectMusicJacketManager>.instance.AddLoadListCount(this, _id);

            downloadManager.AddDownLoadResource(RoomResourceDownloadManager.eDownloadType.MUSIC_JACKET, _id, -1);

            downloadManager.LoadExec(delegate () { downloadEnd = true; });

			while (!downloadEnd) yield return null;
		}


		protected override void RunEndCallbackOverride()
		{
			if (_key == null) return;

			Texture2D tex = SingletonMonoBehaviour<ResourcesManager>.instance.LoadObject<Texture2D>(string.Format(MUSIC_TEXTURE_NAME, _id), true, false);

			// _action is called without a null check, so SetData must have received a non-null
			// action.
			_action(tex);
		}


		protected override void StopOverride()
		{
			_key = null;
			_id = -1;
			_action = null;
		}


		protected override void ResetOverride()
		{
			_key = null;
			_id = -1;
			_action = null;
		}
	}
}
