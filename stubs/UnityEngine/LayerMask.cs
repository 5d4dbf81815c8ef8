namespace UnityEngine {
    public static class LayerMask {
        /// <summary>The layer of that name in Player.layers (project settings), or -1.</summary>
        public static int NameToLayer(string layerName) {
            int layer;
            return Player.layers.TryGetValue(layerName, out layer) ? layer : -1;
        }
    }
}
