/*
 * Runs queued Action and IEnumerator jobs on coroutines of a given MonoBehaviour, with a cancel
 * mode that drains the queue. Add appends to a shared first-in-first-out list. Start launches num
 * looping coroutines that take jobs from the front of that list. Cancel switches them to running
 * only cancel callbacks until a terminator job it enqueues is reached.
 */
using System.Collections;
using System.Collections.Generic;
using System;
using UnityEngine;
namespace Cute {
    public class AsyncJob {
        List<Unit> jobList = new List<Unit>();
        public AsyncJob(MonoBehaviour mono, int num) {
            this.mono = mono;
            this.num = num;
        }
        public void Add(IEnumerator enumerator) {
            jobList.Add(new Unit(enumerator, null));
        }
        public void Add(IEnumerator enumerator, Action calcelAction) {
            jobList.Add(new Unit(enumerator, calcelAction));
        }
        public void Add(Action action) {
            jobList.Add(new Unit(action, null));
        }
        public void Add(Action action, Action calcelAction) {
            jobList.Add(new Unit(action, calcelAction));
        }
        public void Cancel() {
            isCancel = true;
            // The flag is raised before the terminator is queued behind every waiting job. The
            // terminator's cancel callback clears the flag when it is dequeued, so jobs added
            // after Cancel run normally.
            Add(CancelTerminator, CancelTerminator);
        }
        public void CancelTerminator() {
            isCancel = false;
        }
        public void Start() {
            for (int i = 0; i < num; ++i) {
                mono.StartCoroutine(MicroThread());
            }
        }
        /// <summary>
        /// Keeps dequeuing without yielding while jobs remain, so a full queue is handled within
        /// one frame. An IEnumerator job is only started as its own coroutine and is not waited on.
        /// The loop yields only when the queue is empty.
        /// </summary>
        private IEnumerator MicroThread() {
            while (true) {
                if (0 < jobList.Count ) {
                    Unit command = jobList[0];
                    jobList.RemoveAt(0);
                    if (isCancel) {
                        if (command.cancelAction != null) {
                            command.cancelAction();
                        }
                    } else {
                        if (command.action is IEnumerator) {
                            mono.StartCoroutine((IEnumerator)command.action);
                        } else if (command.action is Action) {
                            ((Action)command.action)();
                        }
                    }
				} else {
                    yield return null;
                }
            }
        }
        private int num;
        private MonoBehaviour mono;
        private bool isCancel;
        private class Unit {
            public Unit(object action, Action cancelAction) {
                this.action = action;
                this.cancelAction = cancelAction;
            }
            public object action;
            public Action cancelAction;
        }
    }
}
