using System;
using System.Collections.Generic;
using UnityEngine;

namespace Ralmero.Utility
{
    /// <summary>
    /// Spreads queued runs over frames, one a frame, so that many animations requested together
    /// do not all start on the same frame. Created on first use.
    /// </summary>
    public class RalmeroFrameHelper : MonoBehaviour
    {
        private static RalmeroFrameHelper instance;

        private readonly Queue<Action> runQueue = new Queue<Action>();

        public static RalmeroFrameHelper Instance
        {
            get
            {
                if (instance == null)
                {
                    GameObject go = new GameObject("RalmeroFrameHelper");
                    DontDestroyOnLoad(go);
                    instance = go.AddComponent<RalmeroFrameHelper>();
                }
                return instance;
            }
        }

        public void AcceptRun(Action _run)
        {
            this.runQueue.Enqueue(_run);
        }

        private void Update()
        {
            if (this.runQueue.Count > 0)
            {
                this.runQueue.Dequeue()();
            }
        }
    }
}
