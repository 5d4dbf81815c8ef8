namespace UnityEngine {
    /// <summary>
    /// Only Acceleration; Unity also has Force, Impulse and VelocityChange.
    /// </summary>
    public enum ForceMode {
        Acceleration
    }
}
