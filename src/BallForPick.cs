/*
 * Carries settings the generator's type picker reads, and plays a sound when a ball not tagged
 * readyball collides fast.
 */
using UnityEngine;
public class BallForPick : MonoBehaviour {
    public int typeNumber;
    public int bp;
    public int minAppearRareLv;
    public int thisRareValue;
    public Vector3 vSweepHeading;
    int countSE;
    void Start () {
	}
	void Update () {
	}
    void OnCollisionEnter(Collision collisionInfo)
    {
        if (tag != "readyball")
        {
            // Sound needs a body speed above 2.0 and an existing SoundManager instance.
            if (2.0f < GetComponent<Rigidbody>().velocity.magnitude){
                if (SoundManager.Instance != null){
                    SoundManager.Instance.PlaySE((int)SEKind.BallKialinHikariName);
                    countSE++;
                }
            }
        }
    }
}
