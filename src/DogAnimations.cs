/*
 * Runs the base handling, then plays the dog's Idle or SitDown state on layer 0, showing the
 * tongue only while idle; any other animation gets only the base handling.
 */
using UnityEngine;

public class DogAnimations : CharacterAnimationsBase
{
    public GameObject Tonge;
    public override void ShowAnimation (CharacterAnimation animation)
    {
        base.ShowAnimation (animation);

        switch (animation)
        {
            case CharacterAnimation.IDLE:
                animator.Play("Idle", 0);
                Tonge.SetActive (true);
                break;
            case CharacterAnimation.SIT_DOWN:
                animator.Play ("SitDown", 0);
                Tonge.SetActive (false);
                break;
            default:
                break;
        }
    }
}
