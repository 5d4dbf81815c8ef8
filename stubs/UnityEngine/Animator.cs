using System.Collections.Generic;

namespace UnityEngine {
    /// <summary>Records the state, the last trigger and the integers for the host to show; no clips.</summary>
    public class Animator : Component {
        public string state { get; private set; }
        public string lastTrigger { get; private set; }
        public readonly Dictionary<string, int> integers = new Dictionary<string, int>();

        public void Play(string stateName) { state = stateName; }
        public void Play(string stateName, int layer, float normalizedTime) { state = stateName; }
        public void SetTrigger(string name) { lastTrigger = name; }
        public void SetInteger(string name, int value) { integers[name] = value; }
    }
}
