using System;
using System.Collections;

namespace UnityEngine {
    /// <summary>
    /// A running IEnumerator: null and WaitForEndOfFrame wait a frame, WaitForSeconds waits game
    /// time, a yielded Coroutine waits until it ends. It stops with its script's object.
    /// </summary>
    public sealed class Coroutine {
        readonly MonoBehaviour owner;
        readonly IEnumerator routine;
        internal bool done;
        float resumeAt;
        Coroutine waitFor;
        int steppedFrame = -1;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine) {
            this.owner = owner;
            this.routine = routine;
        }

        internal void Step() {
            if (done) { return; }
            if (owner.destroyed || !owner.gameObject.activeInHierarchy) { done = true; return; }
            if (steppedFrame == Player.frame || Time.time < resumeAt) { return; }
            if (waitFor != null && !waitFor.done) { return; }
            steppedFrame = Player.frame;
            waitFor = null;
            try {
                if (!routine.MoveNext()) { done = true; return; }
            } catch (Exception e) {
                done = true;
                Debug.LogError(e);
                return;
            }
            if (routine.Current is WaitForSeconds wait) {
                resumeAt = Time.time + wait.seconds;
            } else if (routine.Current is Coroutine other) {
                waitFor = other;
            }
        }
    }
}
