/*
 * Drives the Animator's left-hand IK and look-at target on each IK pass. While shooting, the hand
 * is posed ahead of the body; otherwise it follows targ.
 */
using UnityEngine;

public class IK_hand : MonoBehaviour
{
    /// <summary>
    /// The weight is static, so one value drives every IK_hand instance.
    /// </summary>
    public static float WeightIK = 0;
    Animator mySelf;
    public Transform targ;

    void Start()
    {
        mySelf = GetComponent<Animator>();
    }

    void Update()
    {
    }


    private void OnAnimatorIK()
    {
        if (!H_Core.Pause)
        {
            // The hand is placed 0.476 times a forward vector shifted 0.15 to the right. It drops
            // by 0.035 for each unit RotCZ rises above 5.
            if ((Explore.MinShootTimer != 0f) || (Explore.Singletone.UIBTN_SignalShoot))
            {
                mySelf.SetIKPosition(AvatarIKGoal.LeftHand, transform.position +
                    new Vector3(transform.forward.x + transform.right.x * 0.15f, transform.forward.y - (Explore.RotCZ - 5) * 0.035f, transform.forward.z + transform.right.z * 0.15f) * 2 * 0.238f);
            }
            else mySelf.SetIKPosition(AvatarIKGoal.LeftHand, targ.position);

            mySelf.SetIKPositionWeight(AvatarIKGoal.LeftHand, WeightIK);
            mySelf.SetLookAtPosition(targ.position + transform.right * 0.02f);
            mySelf.SetLookAtWeight(WeightIK * 0.55f);
        }
    }
}
