/*
 * On start, varies the first state of the Animation component: it can jump to a random time within
 * the clip and multiply the speed by a random factor between speedModA and speedModB. The defaults
 * of 1 leave the speed unchanged.
 */
using UnityEngine;

public class AnimationModifier : MonoBehaviour 
{
    [SerializeField]
    private bool useSpeedModifier;
    
    [SerializeField]
    private bool startRandomTime;

    [SerializeField]
    private float speedModA = 1f;

    [SerializeField]
    private float speedModB = 1f;

    private void Start()
    {
        Animation anim = GetComponent<Animation>();
        AnimationState state = anim.GetAnimStateByIndex(0);

        if (startRandomTime == true)
        {
            state.time = TNRandom.RandBetweenFloat(0f, state.length);
        }

        if (useSpeedModifier == true)
        {
            state.speed *= TNRandom.RandBetweenFloat(speedModA, speedModB);
        }
    }
}
