using System;
using System.Collections;

namespace UnityEngine {
    /// <summary>
    /// A script: the player calls Awake, Start, Update and the physics messages by name.
    /// </summary>
    public class MonoBehaviour : Component {
        [NonSerialized] internal bool awoken;
        [NonSerialized] internal bool started;

        public Coroutine StartCoroutine(IEnumerator routine) {
            Coroutine c = new Coroutine(this, routine);
            Player.coroutines.Add(c);
            c.Step();
            return c;
        }
    }
}
