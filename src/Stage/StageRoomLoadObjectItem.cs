/*
 * Loads one item icon into a UITexture through the room download manager and shows it once the
 * load ends. Init must come before SetData, which binds the widget and the id. Run then waits for
 * the shared download manager to go idle, registers the id with StageRoomLoadObjectItemManager,
 * queues the download and waits for its callback. The end hook loads the texture by its formatted
 * path and sizes the widget, while Stop and Reset clear the widget and drop the binding.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;


namespace Stage
{
    public class StageRoomLoadObjectItem : StageRoomLoadObjectBase
	{
		/// <summary>
		/// The id is zero-padded to five digits, so id 42 gives "Item/item_00042_s".
		/// </summary>
		public const string ITEM_TEXTURE_NAME = "Item/item_{0:00000}_s";


        private UITexture _texture = null;
		private int _id = -1;


		public int id { get { return _id; } }
		public UITexture texture { get { return _texture; } }


		public StageRoomLoadObjectItem()
		{
		}


		public bool IsSameObject(UITexture texture, int id)
		{
			if (_texture != texture) return false;
			if (_id != id) return false;
			return true;
		}


		public void SetData(UITexture tex, int id)
		{
			// Ignored while the object is in use or before Init, so the caller must call Init
			// first.
			if (IsBitFlg(eBit.Use)) return;
			if (!IsBitFlg(eBit.Init)) return;

			_texture = tex;
			_id = id;

			// Clears the old image so nothing stale shows while the new one loads.
			_texture.mainTexture = null;
		}


		public override IEnumerator Run()
		{
			RoomResourceDownloadManager downloadManager = SingletonMonoBehaviour<RoomResourceDownloadManager>.instance;

			while (downloadManager.isRunning)
			{
				// Stop or Reset nulls _texture during the wait, which ends the coroutine here.
				if (_texture == null) yield break;

				yield return null;
			}

			bool downloadEnd = false;

			if (IsBitFlg(eBit.Stop)) yield break;
            
            // Recorded in the manager before queueing, so AllRelease or RemoveNullKey can later
            // remove this download.
            RoomSingleton<StageRoomLoadObjectItemManager>.instance.AddLoadListCount(this, _id);

            downloadManager.AddDownLoadResource(RoomResourceDownloadManager.eDownloadType.ITEM, _id, -1);

			downloadManager.LoadExec(delegate () { downloadEnd = true; });

			while (!downloadEnd) yield return null;
		}


		protected override void RunEndCallbackOverride()
		{
            if (_texture == null) return;
            
			Texture2D tex = SingletonMonoBehaviour<ResourcesManager>.instance.LoadObject<Texture2D>(string.Format(ITEM_TEXTURE_NAME, _id), true, false);

			_texture.mainTexture = tex;

			// Snaps the widget to the texture's native size, then passes each side through
			// calcTextureSize.
			_texture.MakePixelPerfect();
            ResourcesManager.calcTextureSize(tex.width);
			_texture.width = ResourcesManager.calcTextureSize(_texture.width);
			_texture.height = ResourcesManager.calcTextureSize(_texture.height);
		}


		protected override void StopOverride()
		{
			if(_texture != null)
			{
				_texture.mainTexture = null;
			}

			_texture = null;
			_id = -1;
		}


		protected override void ResetOverride()
		{
			if(_texture != null)
			{
				_texture.mainTexture = null;
			}
			
			_texture = null;
			_id = -1;
		}
	}
}
