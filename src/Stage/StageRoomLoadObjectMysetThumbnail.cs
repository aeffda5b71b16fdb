/*
 * Runs one capture, save, load or delete of a myset thumbnail through the room's myset thumbnail
 * manager and returns the texture and error code to a callback. SetData chooses the operation by
 * eType. Run waits for that loader to go idle, registers with
 * StageRoomLoadObjectMysetThumbnailManager, starts the matching operation and waits for its
 * callback, storing the result in fields. The end hook passes those results to the action and
 * clears them. When the key is a UITexture, its image is cleared on SetData, Stop and Reset.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;


namespace Stage
{
    public sealed class StageRoomLoadObjectMysetThumbnail : StageRoomLoadObjectBase
	{
		public enum eType
		{
			None,
			CaptureCreate,
			CaptureSet,
			Save,
			Load,
			Delete
		}


        private eType _type = eType.None;
        private object _key = null;
		private int _id = -1;
        private long _saveTime = 0;
		/// <summary>
		/// Receives the result texture, which is null for Save and Delete, and the error code.
		/// </summary>
		private System.Action<Texture2D, RoomTextureIO.eErrorType> _action = null;

        /// <summary>
        /// Holds Run's result until the end hook hands it to _action.
        /// </summary>
        private Texture2D _resultLoadTexture = null;
        private RoomTextureIO.eErrorType _resultLoadError = RoomTextureIO.eErrorType.NONE;

        
		public StageRoomLoadObjectMysetThumbnail()
		{
		}


        public bool IsSameObject(eType type, object key, int id, long saveTime, System.Action<Texture2D, RoomTextureIO.eErrorType> action)
        {
            if (_type != type) return false;
			if (_key != key) return false;
			if (_id != id) return false;
            if (_saveTime != saveTime) return false;
            if (_action != action) return false;

			// A UITexture key whose image has been cleared is never treated as the same, so its
			// thumbnail is requested again.
			if(_key != null && _key is UITexture)
			{
				UITexture tex = _key as UITexture;
				if(tex.mainTexture == null) return false;
			}

			// By this point key equals _key, so this repeats the check above on the same object.
			if(key != null && key is UITexture)
			{
				UITexture tex = key as UITexture;
				if(tex.mainTexture == null) return false;
			}


			return true;
        }


		public void SetData(eType type, object key, int id, long saveTime, System.Action<Texture2D, RoomTextureIO.eErrorType> action)
		{
            if (IsBitFlg(eBit.Use)) return;
			if (!IsBitFlg(eBit.Init)) return;

            _type = type;
			_key = key;
			_id = id;
            _saveTime = saveTime;
			_action = action;

            // Discards results from an earlier run.
            _resultLoadTexture = null;
            _resultLoadError = RoomTextureIO.eErrorType.NONE;

            if (_key != null && _key is UITexture)
            {
                UITexture tex = _key as UITexture;
                tex.mainTexture = null;
            }
		}


		public override IEnumerator Run()
		{
            //----------------------------------------
            // 停止中は処理しない
            if (IsBitFlg(eBit.Stop)) yield break;
            //----------------------------------------

			RoomMysetThumbnailManager loader = SingletonMonoBehaviour<RoomResourceManager>.instance.mysetThumbnailManager;

			while (loader.isRunning)
			{
				// Stop or Reset nulls _key during the wait, which ends the coroutine early.
				if (_key == null) yield break;

				yield return null;
			}

			bool loadEnd = false;
            Texture2D loadTexture = null;
            RoomTextureIO.eErrorType loadError = RoomTextureIO.eErrorType.NONE;
            
			// Registered before the operation starts, so the manager can later remove this type
			// and id.
			RoomSingleton<StageRoomLoadObjectMysetThumbnailManager>.instance.AddLoadListCount(this, _type, _id);

			switch (_type)
			{
                case eType.CaptureCreate:
                    {
						loader.StartCaptureCreate(_id, delegate(Texture2D texture, RoomTextureIO.eErrorType error){ loadTexture=texture; loadError=error; loadEnd=true; });
                        break;
                    }


                case eType.CaptureSet:
                    {
						loader.StartCaptureSet(_id, delegate(Texture2D texture, RoomTextureIO.eErrorType error){ loadTexture=texture; loadError=error; loadEnd=true; });
                        break;
                    }


				case eType.Save:
                    {
						// Save produces no texture, so loadTexture stays null.
						loader.StartSave(_id, _saveTime, delegate(RoomTextureIO.eErrorType error){ loadError=error; loadEnd=true; });
                        break;
                    }


				case eType.Load:
                    {
						loader.LoadStart(_id, _saveTime, delegate(Texture2D texture, RoomTextureIO.eErrorType error){ loadTexture=texture; loadError=error; loadEnd=true; });
                        break;
                    }


                case eType.Delete:
                    {
						loader.StartDelete(_id, delegate(RoomTextureIO.eErrorType error){ loadTexture=null; loadError=error; loadEnd=true; });
                        break;
                    }
			}

			while (!loadEnd) yield return null;

            // Copied into fields so RunEndCallbackOverride, which runs outside this coroutine, can
            // read them.
            _resultLoadTexture = loadTexture;
            _resultLoadError = loadError;
		}


		protected override void RunEndCallbackOverride()
		{
			if (_key == null) return;

			// Invoked even when the error is not NONE, so the callback must check the error
			// itself.
			_action.Invoke(_resultLoadTexture, _resultLoadError);

            _resultLoadTexture = null;
            _resultLoadError = RoomTextureIO.eErrorType.NONE;
		}


		protected override void StopOverride()
		{
			// Stopping clears exactly the same state as a reset.
			ResetOverride();
		}


		protected override void ResetOverride()
		{
			if(_key != null && _key is UITexture)
			{
				UITexture tex = _key as UITexture;
				tex.mainTexture = null;
			}

            _type = eType.None;
            _key = null;
			_id = -1;
            _saveTime = 0;
			_action = null;
            
            _resultLoadTexture = null;
            _resultLoadError = RoomTextureIO.eErrorType.NONE;
		}
	}
}
