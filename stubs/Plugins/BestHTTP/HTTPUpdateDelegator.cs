// Stand-in for BestHTTP's HTTPUpdateDelegator: the hidden object whose Update hands the plug-in's network events to the game on the main thread.
using System.Collections.Generic;
using UnityEngine;

namespace BestHTTP
{
    public sealed class HTTPUpdateDelegator : MonoBehaviour
    {
        private static HTTPUpdateDelegator instance;
        private static readonly List<SocketIO.SocketManager> managers = new List<SocketIO.SocketManager>();

        /// <summary>Makes the object once (again after it was destroyed) and has it run the manager every frame.</summary>
        internal static void Subscribe(SocketIO.SocketManager manager)
        {
            if (instance == null)
            {
                GameObject go = new GameObject("HTTP Update Delegator");
                DontDestroyOnLoad(go);
                instance = go.AddComponent<HTTPUpdateDelegator>();
            }
            if (!managers.Contains(manager))
            {
                managers.Add(manager);
            }
        }

        private void Update()
        {
            foreach (SocketIO.SocketManager manager in managers.ToArray())
            {
                if (!manager.Update())
                {
                    managers.Remove(manager);
                }
            }
        }
    }
}
