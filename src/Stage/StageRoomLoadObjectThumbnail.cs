/*
 * Loads one room item thumbnail at a given level into a UITexture, handling it the same way as the
 * item icon loader but with the level as part of the request. After Init and SetData, Run waits
 * for the download manager to go idle and registers the id and level with
 * StageRoomLoadObjectThumbnailManager. It then queues an ITEM_THUMBNAIL download and waits. The
 * end hook loads the texture by its formatted path and sizes the widget, while Stop and Reset
 * clear the widget and the binding.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;


namespace Stage
{

	public class StageRoomLoadObjectThumbnail : StageRoomLoadObjectBase
    {
        /// <summary>
        /// The id is padded to six digits with the level appended, so id 123 at level 2 gives
        /// "Room/Thumbnail/000123_2".
        /// </summary>
        public const string THUMBNAIL_TEXTURE_NAME = "Room/Thumbnail/{0:D6}_{1}";


        private UITexture _texture = null;
        private int _id = -1;
		private int _level = -1;


        public int id { get { return _id; } }
		public int level { get { return _level; } }

        public UITexture texture { get { return _texture; } }


        public StageRoomLoadObjectThumbnail()
		{
		}


		public bool IsSameObject(UITexture texture, int id, int level)
        {
			if (_texture != texture) return false;
            if (_id != id) return false;
			// The level is part of the identity, so the same widget and id at a new level count as
			// a different request.
			if (_level != level) return false;
            return true;
        }


        /// <summary>
        /// Empty override: Init needs no extra setup here.
        /// </summary>
        protected override void InitOverride()
        {
        }
        

		public void SetData(UITexture tex, int id, int level)
        {
            if (IsBitFlg(eBit.Use)) return;
            // Ignored while in use or before Init, so Init must be called first.
            if (!IsBitFlg(eBit.Init)) return;
            
            _texture = tex;
            _id = id;
			_level = level;
			
			// Clears the old image so nothing stale shows during the load.
			_texture.mainTexture = null;
        }


		public override IEnumerator Run()
        {
			RoomResourceDownloadManager downloadManager = SingletonMonoBehaviour<RoomResourceDownloadManager>.instance;

			while (downloadManager.isRunning)
            {
                // Stop or Reset nulls _texture during the wait, which ends the coroutine early.
                if (_texture == null) yield break;

                yield return null;
            }

			bool downloadEnd = false;

            if (IsBitFlg(eBit.Stop)) yield break;

			// Recorded before queueing so the manager can later remove this id and level.
			RoomSingleton<StageRoomLoadObjectThumbnailManager>.instance.AddLoadListCount(this, _id, _level);
            
			downloadManager.AddDownLoadResource(RoomResourceDownloadManager.eDownloadType.ITEM_THUMBNAIL, _id, _level);

			downloadManager.LoadExec(delegate () { downloadEnd = true; });

			while (!downloadEnd) yield return null;
        }


        protected override void RunEndCallbackOverride()
        {
            if (_texture == null) return;

			Texture2D tex = SingletonMonoBehaviour<ResourcesManager>.instance.LoadObject<Texture2D>(string.Format(THUMBNAIL_TEXTURE_NAME, _id, _level), true, false);

            _texture.mainTexture = tex;

            // Snaps the widget to the texture's native size, then passes each side through
            // calcTextureSize.
            _texture.MakePixelPerfect();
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
			_level = -1;
        }


        protected override void ResetOverride()
        {
			if(_texture != null)
			{
				_texture.mainTexture = null;
			}

			_texture = null;
            _id = -1;
			_level = -1;
        }
    }
}
