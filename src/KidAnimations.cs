/*
 * Runs the base handling, then maps each character animation to a kid animator state on layer 0.
 * Eating and dressing go through base helpers instead of a direct Play call.
 */
using UnityEngine;

public class KidAnimations : CharacterAnimationsBase
{
    
    public override void ShowAnimation (CharacterAnimation animation)
    {
        base.ShowAnimation (animation);

        switch (animation)
        {
            case CharacterAnimation.IDLE:
                animator.Play ("Idle", 0);
                break;
            case CharacterAnimation.WALK:
                animator.Play ("Walking", 0);
                break;
            case CharacterAnimation.EATING:
                ShowEating();
                break;
            case CharacterAnimation.SIT_DOWN:
                animator.Play ("SitDown", 0);
                break;
            case CharacterAnimation.ROCKER:
                animator.Play ("Rocker", 0);
                break;
            case CharacterAnimation.THANKYOU:
                animator.Play("ThankYou", 0);
                break;
            case CharacterAnimation.DRESS:
                // Passes the state name Dress to the base wearing helper.
                ShowWearing ("Dress");
                break;
            // Any other animation gets only the base handling.
            default:
                break;
        }
    }
}
