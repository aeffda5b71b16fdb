/*
 * Keeps a registry of actions keyed first by callback type and then by integer id, and runs all of
 * them either immediately or after a number of frames. Run does not unregister anything, so each
 * later Run calls the same actions again until Remove is used. DelayRun hosts its coroutine on the
 * StageRoomLoadManager instance.
 */
using System.Collections.Generic;
using System.Collections;
using UnityEngine;

namespace Stage
{
    public class RoomFlashCallbackManager : RoomSingleton<RoomFlashCallbackManager>
    {
        private const int DELAY_RUN_WAIT_TIME_DEFAULT = 5;

        public RoomFlashCallbackManager()
        {
            
        }

        private Dictionary<RoomDefine.eFlashCallbackType, Dictionary<int, System.Action>> _callbackDictionary = new Dictionary<RoomDefine.eFlashCallbackType,Dictionary<int,System.Action>>();

        public void Add(RoomDefine.eFlashCallbackType type, System.Action action, int id = 0)
        {
            Dictionary<int, System.Action> callback = null;

            if (_callbackDictionary.ContainsKey(type))
            {
                callback = _callbackDictionary[type];
            }
            else
            {
                callback = new Dictionary<int, System.Action>();

                _callbackDictionary.Add(type, callback);
            }

            // Dictionary.Add throws if the id is already registered under this type, so Remove
            // must be called before replacing an action.
            callback.Add(id, action);
        }
        public void Remove(RoomDefine.eFlashCallbackType type, int id = 0)
        {
            Dictionary<int, System.Action> callback = null;

            if (_callbackDictionary.ContainsKey(type))
            {
                callback = _callbackDictionary[type];

                callback.Remove(id);

                // An inner dictionary is dropped once its last id is removed.
                if (callback.Count <= 0)
                {
                    _callbackDictionary.Remove(type);
                }
            }
        }

        public void Run()
        {
            // Actions run in dictionary enumeration order, type by type.
            foreach (var callbackDict in _callbackDictionary.Values)
            {
                foreach (var callbackFunc in callbackDict.Values)
                {
                    callbackFunc();
                }
            }
        }

        public void DelayRun(int delayWaitTime = DELAY_RUN_WAIT_TIME_DEFAULT)
        {
            StageRoomLoadManager.GetInstance().StartCoroutine(DelayRunExe(delayWaitTime));
        }

        private IEnumerator DelayRunExe(int delayWaitTime)
        {
            var delayWaitTimeNow = delayWaitTime;
            // Counts frames: the default of 5 yields five times before running. Because
            // StartCoroutine executes up to the first yield right away, a value of 0 or less makes
            // Run happen synchronously inside DelayRun.
            while (delayWaitTimeNow > 0)
            {
                yield return null;
                delayWaitTimeNow--;
            }

            Run();
        }
    }
}
