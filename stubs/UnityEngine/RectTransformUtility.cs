namespace UnityEngine {
    public static class RectTransformUtility {
        /// <summary>The inverse of Camera.ScreenPointToRay.</summary>
        public static Vector2 WorldToScreenPoint(Camera cam, Vector3 worldPoint) {
            Vector3 c = cam.transform.position;
            return new Vector2((worldPoint.x - c.x) * Camera.PointsPerUnit, (worldPoint.z - c.z) * Camera.PointsPerUnit);
        }
    }
}
