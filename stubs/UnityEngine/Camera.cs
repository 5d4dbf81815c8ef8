namespace UnityEngine {
    /// <summary>
    /// A plain top-down projection: the camera looks straight down, screen point (0, 0) lies under
    /// its position and one world unit spans 100 screen points along x and z.
    /// </summary>
    public class Camera : Component {
        internal const float PointsPerUnit = 100f;

        public Ray ScreenPointToRay(Vector3 screenPoint) {
            Vector3 c = transform.position;
            return new Ray(new Vector3(c.x + screenPoint.x / PointsPerUnit, c.y, c.z + screenPoint.y / PointsPerUnit), new Vector3(0f, -1f, 0f));
        }
    }
}
