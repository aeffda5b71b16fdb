/*
 * Loads a flash prefab, instantiates it under a parent and drives it through a MelvefenPlayer.
 * Integer indices are mapped to motion names so callers can play motions by number. Init must run
 * first, because every member except IsActive dereferences the player. Playing a motion activates
 * the object and Stop deactivates it. The text element is looked up by path once and then cached.
 */
using UnityEngine;

namespace Stage
{
	public class RoomFlashAnimation
	{
        /// <summary>
        /// Wraps a MelvefenPlayer whose animations are picked by an integer index registered through
        /// SetAnimeName.
        /// </summary>
        private MelvefenPlayer _animation;
        private MELVEFEN.Main.FlText _animeText;

        private System.Collections.Generic.Dictionary<int,string> _animeName = new System.Collections.Generic.Dictionary<int, string>();


        public GameObject gameObject { get { return _animation.gameObject; } }

        public void Init(string animeFilePath, GameObject parentObj, int sortOrder, float posX = 0, float posY = 0)
        {
            // The prefab must have a MelvefenPlayer or accept one being added; the new player is
            // not one-shot, and pending flash callbacks run once it exists.
            var uiPrefab = SingletonMonoBehaviour<ResourcesManager>.instance.LoadObject(animeFilePath, true, false);
            // The loaded asset must be a GameObject prefab, because the "as" cast yields null for
            // anything else.
            var animation_GO = UnityEngine.Object.Instantiate(uiPrefab) as GameObject;

            _animation = animation_GO.GetComponent<MelvefenPlayer>();
            if (_animation == null)
            {
                _animation = animation_GO.AddComponent<MelvefenPlayer>();
                _animation.isOneShot = false;

                if (RoomSingleton<RoomFlashCallbackManager>.instance != null)
                {
                    RoomSingleton<RoomFlashCallbackManager>.instance.Run();
                }
            }

            // The player starts on MOT_root, takes sortOrder as its sort offset, and stays hidden
            // until Play is called.
            _animation.Init("MOT_root");
            _animation.sortOffset = sortOrder;
            _animation.gameObject.SetActive(false);

            GameObjectUtility.SetTransformParent(_animation.gameObject, parentObj.transform);

            // Only x and y are overwritten, so z keeps whatever value it has after reparenting,
            // and the scale is reset to one.
            var pos = _animation.gameObject.transform.localPosition;
            pos.x = posX;
            pos.y = posY;
            _animation.gameObject.transform.localPosition = pos;
            _animation.gameObject.transform.localScale = Vector3.one;
        }

        /// <summary>
        /// Registering an index again replaces its name, where a plain Add would throw.
        /// </summary>
        public void SetAnimeName(int index, string animeName)
        {
            if (_animeName.ContainsKey(index))
            {
                _animeName.Remove(index);
            }

            _animeName.Add(index, animeName);
        }

        public void Play(int index, System.Action callbackFunc = null)
        {
            // An unregistered index is ignored. The object keeps its current active state and the
            // callback is never invoked.
            if (!_animeName.ContainsKey(index))
            {
                return;
            }

            _animation.gameObject.SetActive(true);
            _animation.Play(_animeName[index], callbackFunc);
        }

        public void Play(int index, Vector2 pos, System.Action callbackFunc = null)
        {
            // Converting the Vector2 to a position sets z to 0. The position is applied even when
            // the index is unregistered and nothing plays.
            _animation.gameObject.transform.localPosition = pos;
            Play(index, callbackFunc);
        }

        public void Play()
        {
            _animation.gameObject.SetActive(true);
        }
        public void Stop()
        {
            _animation.Stop();
            _animation.gameObject.SetActive(false);
        }

        public void SetText(string text,string textPath = "")
        {
            // The text is looked up only on the first call that supplies a non-empty path. Later
            // calls reuse the cached FlText and ignore textPath. Until a lookup has happened, a
            // call with an empty path does nothing.
            if (_animeText == null)
            {
                if (textPath == string.Empty)
                {
                    return;
                }

                _animeText = MELVEFEN.Main.Utility.FlUtility.FindUI<MELVEFEN.Main.FlText>(_animation.root, _animation.root.gameObject, textPath, false);
            }

            _animeText.SetText(text);
        }

        public bool IsActive()
        {
            // Returns false before Init has created the player. Otherwise it reports the object's
            // own active flag.
            if (_animation == null)
            {
                return false;
            }

            return _animation.gameObject.activeSelf;
        }
        public MELVEFEN.Main.FlRoot GetRoot()
        {
            return _animation.root;
        }
    }
}
