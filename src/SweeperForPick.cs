/*
 * Steers balls inside its trigger toward one of several target points by adding a random
 * acceleration each physics step.
 */
using UnityEngine;

public class SweeperForPick : MonoBehaviour
{
    private const float ADD_POWER_MIN = 3.5f;
    private const float ADD_POWER_MAX = 4.5f;

    public Transform[] tfTargetPoints;

	// Use this for initialization
	void Start ()
    {
	}
	
	// Update is called once per frame
	void Update ()
    {
	}

    void OnTriggerEnter(Collider other)
    {
        if (other.gameObject.layer == LayerMask.NameToLayer("Ball") && !other.isTrigger)
        {
            if (other.gameObject.layer == LayerMask.NameToLayer("Ball"))
            {
                // The integer overload excludes the upper bound, so with 3 targets it picks 0, 1
                // or 2. At least one target must be assigned.
                int iRandom = Random.Range(0, this.tfTargetPoints.Length);
                Vector3 vDirec = this.tfTargetPoints[iRandom].position - other.transform.position;
                vDirec.Normalize();

                BallForPick ball = other.gameObject.GetComponent<BallForPick>();
                // The heading is fixed when the ball enters, so OnTriggerStay keeps pushing it the
                // same way while it stays inside.
                ball.vSweepHeading = vDirec;
            }
        }
    }

    void OnTriggerStay(Collider other)
    {
        if (other.gameObject.layer == LayerMask.NameToLayer("Ball") && !other.isTrigger)
        {
            BallForPick ball = other.gameObject.GetComponent<BallForPick>();

            float fAddPower = Random.Range(ADD_POWER_MIN, ADD_POWER_MAX);
            // Acceleration mode ignores mass, so every ball gains 3.5 to 4.5 units per second
            // squared along its heading.
            other.rigidbody.AddForce(ball.vSweepHeading * fAddPower, ForceMode.Acceleration);
        }
    }
}
