/*
 * Drives a character's face and body animation. ShowAnimation records the current pose, sets the
 * Character's sitting flag and restarts a random blink loop on the normal eyes. The thank-you,
 * surprise and wearing actions mark the parent Interactable busy, play an Animator state after
 * half a second, then return to IDLE and clear busy. The three eye objects are swapped so one is
 * shown at a time. OnDisable saves face-part visibility, and OnEnable restores it along with the
 * pose.
 */
using DG.Tweening;
using System;
using UnityEngine;
using UnityEngine.UI;

public class CharacterAnimationsBase : MonoBehaviour
{
    [Header("Should change to new pose?")]
    public bool AllowPoseChange = true;

    [Header("Face Parts")]
    public GameObject Mouth;
    public GameObject EyesNormal;
    public GameObject EyesSurprise;
    public GameObject EyesSmile;

    [Header("Initial Animation")]
    public CharacterAnimation InitialAnimation;

    /// <summary>
    /// Visibility flags captured in OnDisable and reapplied in OnEnable.
    /// </summary>
    protected bool isMouthActive;
    protected bool isEyesNormalActive;
    protected bool isEyesSurpriseActive;
    protected bool isEyesSmileActive;

    //OtherComponents
    protected CharacterAnimation actualAnimation;
    protected Animator animator;
    protected Interactable interactable;
    protected Tweener blinkTweener;
    protected Character character;

    public virtual void ShowAnimation(CharacterAnimation animation)
    {
        // A blink killed halfway would leave the eyes squashed, so the scale is reset before a new
        // loop starts.
        if (blinkTweener != null)
        {
            blinkTweener.Kill();
            EyesNormal.transform.localScale = Vector3.one;
        }


        // Only SIT_DOWN sets the sitting flag, so any other pose clears it.
        if (animation == CharacterAnimation.SIT_DOWN)
        {
            character.isSitting = true;
        }
        else
        {
            character.isSitting = false;
        }
        actualAnimation = animation;
        // The previous loop was killed above, so only one blink chain runs.
        Blink();

    }


    public void ShowThankYou()
    {
        interactable.SetBusy(true);

        // Timeline: busy at once; at 0.5s ThankYou plays with smiling eyes; at 1.76s the character
        // returns to IDLE with normal eyes and is no longer busy.
        Sequence s = DOTween.Sequence();
        s.AppendInterval(0.5f);
        s.AppendCallback(()=> 
        {
            actualAnimation = CharacterAnimation.THANKYOU;
            animator.Play("ThankYou");
            ShowEyesSmile();
        });
        s.AppendInterval(1.26f);
        s.OnComplete(()=> 
        {
            ShowAnimation(CharacterAnimation.IDLE);
            ShowEyesNormal();
            interactable.SetBusy(false);

        });
    }

    public void ShowEating()
    {
        if(Mouth != null)
        {
            ShowEyesSmile();

            // The mouth shows and hides four times, 0.2s per state, and the eyes return to normal
            // at 1.6s. The Interactable is not marked busy here.
            Sequence s = DOTween.Sequence();
            s.AppendCallback(() => Mouth.SetActive(true));
            s.AppendInterval(0.2f);
            s.AppendCallback(() => Mouth.SetActive(false));
            s.AppendInterval(0.2f);
            s.AppendCallback(() => Mouth.SetActive(true));
            s.AppendInterval(0.2f);
            s.AppendCallback(() => Mouth.SetActive(false));
            s.AppendInterval(0.2f);
            s.AppendCallback(() => Mouth.SetActive(true));
            s.AppendInterval(0.2f);
            s.AppendCallback(() => Mouth.SetActive(false));
            s.AppendInterval(0.2f);
            s.AppendCallback(() => Mouth.SetActive(true));
            s.AppendInterval(0.2f);
            s.AppendCallback(() => Mouth.SetActive(false));
            s.AppendInterval(0.2f);
            s.AppendCallback(ShowEyesNormal);

        }
        

    }

    public void ShowSurprise(string AnimationName)
    {
        interactable.SetBusy(true);

        Sequence s = DOTween.Sequence();
        s.AppendInterval(0.5f);
        s.AppendCallback(() =>
        {
            animator.Play(AnimationName);
            ShowEyesSurprise();
            // Update applies the Play at once, so the length read is the named state's.
            animator.Update(0f);
            // This nested sequence waits out the clip, so busy lasts 0.5s plus the state's length.
            // actualAnimation is left unchanged.
            DOTween.Sequence().AppendInterval(animator.GetCurrentAnimatorStateInfo(0).length).OnComplete(() =>
            {
                ShowAnimation(CharacterAnimation.IDLE);
                ShowEyesNormal();
                interactable.SetBusy(false);

            });
        });

    }

    public void ShowWearing(string AnimationName)
    {
        interactable.SetBusy(true);

        Sequence s = DOTween.Sequence();
        s.AppendInterval(0.5f);
        s.AppendCallback(() =>
        {
            actualAnimation = CharacterAnimation.DRESS;
            animator.Play(AnimationName);
            // Update applies the Play at once, so the wait is the named state's length, plus 0.3s.
            animator.Update(0f);
            // For a 2s clip, IDLE returns at 0.5 + 2 + 0.3 = 2.8s. The eyes are not reset here.
            DOTween.Sequence().AppendInterval(animator.GetCurrentAnimatorStateInfo(0).length + 0.3f).OnComplete(() =>
            {
                ShowAnimation(CharacterAnimation.IDLE);
                interactable.SetBusy(false);

            });
        });

    }

    public void SetMouthVisible(bool isMouthVisible)
    {
        if (Mouth != null)
        {
            Mouth.SetActive(isMouthVisible);
            isMouthActive = isMouthVisible;
        }

    }


    public void ShowEyesSmile()
    {
        EyesNormal.SetActive(false);
        EyesSurprise.SetActive(false);
        EyesSmile.SetActive(true);

    }
    public void ShowEyesSurprise()
    {
        EyesNormal.SetActive(false);
        EyesSmile.SetActive(false);
        EyesSurprise.SetActive(true);
    }

    public void ShowEyesNormal()
    {
        EyesNormal.SetActive(true);
        EyesSmile.SetActive(false);
        EyesSurprise.SetActive(false);

    }

    private void Blink()
    {
        float delay = UnityEngine.Random.Range(2f, 4f);

        // Squashes the eyes to 0.05 Y scale over 0.05s and back (two Yoyo loops), after a 2–4s
        // delay. OnComplete calls Blink again, so it repeats until killed.
        blinkTweener = EyesNormal.transform.DOScaleY(0.05f, 0.05f).SetLoops(2, LoopType.Yoyo).SetDelay(delay).OnComplete(Blink);
    }

    private void OnEnable()
    {
        if (animator == null)
        {
            // Returns early when Awake found no Animator on the Interactable's view.
            return;
        }
        EyesNormal.SetActive(isEyesNormalActive);
        EyesSmile.SetActive(isEyesSmileActive);
        EyesSurprise.SetActive(isEyesSurpriseActive);
        if (Mouth != null)
        {
            Mouth.SetActive(isMouthActive);
        }
        // Replays the stored pose, which also sets the sitting flag and restarts blinking.
        ShowAnimation(actualAnimation);

    }


    private void OnDisable()
    {
        if(Mouth != null)
        {
            // Saved before deactivation so that OnEnable can put the face back as it was.
            isMouthActive = Mouth.activeSelf;
        }
        isEyesNormalActive = EyesNormal.activeSelf;
        isEyesSurpriseActive = EyesSurprise.activeSelf;
        isEyesSmileActive = EyesSmile.activeSelf;

    }

    private void Awake()
    {
        interactable = GetComponentInParent<Interactable>();
        character = GetComponent<Character>();
        // The Animator lives on the Interactable's view, not on this object. Awake fails if no
        // Interactable is found in a parent.
        animator = interactable.view.GetComponent<Animator>();
        actualAnimation = InitialAnimation;
    }
    private void Start()
    {
        // Sets the starting face: normal eyes and a hidden mouth, recording that state in
        // isMouthActive.
        animator.Play("Idle", 0);
        ShowEyesNormal();       
        SetMouthVisible(false);

    }
}
