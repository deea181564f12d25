/*
 * Lets a dragged food item be eaten by a character. While it is dragged over a kid or adult
 * character, that character's mouth opens and a matching voice clip plays once; leaving closes the
 * mouth and stops the clip. Releasing on such a character runs EatEdible, which freezes the item,
 * flies its view to the mouth while shrinking it to zero, and plays the eating animation and
 * sound. When the shrink ends, DisposeEdible hands the item to its disposable component. isBusy
 * blocks a second eat while the tween runs, and EatEdible uses the eatingCharacter that the
 * drag-over step stored.
 */
using DG.Tweening;
using CalviLioKit;
using UnityEngine;

public class InteractableEdible : InteractableWithCharacter
{
    Interactable interactable;
    Character eatingCharacter;
    bool isBusy;
    AudioSource openMouthSource;

    public bool allowToEat = true;

    public override bool OnReleasedOnCharacter(Character character)
    {
        CharacterType characterType = character.CharacterType;
        // CharacterType is tested as bit flags, so any of the four kid or adult bits accepts the
        // release, provided allowToEat is true.
        if (((characterType & CharacterType.Kid_Female) > 0|| (characterType & CharacterType.Kid_Male) > 0
            || (characterType & CharacterType.Adult_Female) > 0 || (characterType & CharacterType.Adult_Male) > 0) && allowToEat)
        {
            EatEdible();
            return true;
        }

        return false;
    }

    public override void OnDraggingOverCharacter(Character character)
    {
        CharacterType characterType = character.CharacterType;
        // Babies and toddlers never open their mouth, and no one does while allowToEat is false.
        if (((characterType & CharacterType.Baby) > 0 || (characterType & CharacterType.Toddler) > 0)
            || !allowToEat)

        {
            return;
        }
        eatingCharacter = character;
        eatingCharacter.characterAnimation.SetMouthVisible(true);
        // A held source means the clip has already started, so repeated drag-over calls play the
        // voice only once; it is cleared on exit.
        if (openMouthSource == null)
        {
            // The cases match exact values, so a combined flag value opens the mouth but plays no
            // voice clip.
            switch (eatingCharacter.CharacterType)
            {
                case CharacterType.Adult_Male:
                    openMouthSource = GameManager.instance.soundKit.PlayClip(SceneSound.instance.FatherOpenMouth, SoundKitChannel.VOICE_CHANNEL);
                    break;
                case CharacterType.Adult_Female:
                    openMouthSource = GameManager.instance.soundKit.PlayClip(SceneSound.instance.MotherOpenMouth, SoundKitChannel.VOICE_CHANNEL);
                    break;
                case CharacterType.Kid_Male:
                    openMouthSource = GameManager.instance.soundKit.PlayClip(SceneSound.instance.SonOpenMouth, SoundKitChannel.VOICE_CHANNEL);
                    break;
                case CharacterType.Kid_Female:
                    openMouthSource = GameManager.instance.soundKit.PlayClip(SceneSound.instance.DaughterOpenMouth, SoundKitChannel.VOICE_CHANNEL);
                    break;            
                default:
                    break;
            }
        }

    }

    public override void OnDraggingExitCharacter(Character character)
    {
        if (character == null)
        {
            return;
        }
        if (character.CharacterType != CharacterType.Baby && !isBusy && allowToEat)
        {
            isBusy = false;

            if (eatingCharacter != null)
            {
                eatingCharacter.characterAnimation.SetMouthVisible(false);
            }
            if (openMouthSource != null)
            {
                openMouthSource.Stop();
            }
        }
        // Cleared even when the branch above is skipped, so the next drag-over can play the clip
        // again.
        openMouthSource = null;
    }

    void EatEdible()
    {
        if (isBusy)
        {
            return;
        }
        // An item is not eaten while it is worn, and it is eaten only while it is being dragged.
        if (interactable.wearable != null && interactable.wearable.IsWeared)
        {
            return;
        }

        if (!interactable.dragAndDrop.IsDragging)
        {
            return;
        }
        isBusy = true;
        interactable.SetBusy(true);
        interactable.rigidbody.useGravity = false;
        interactable.rigidbody.velocity = Vector3.zero;
        interactable.rigidbody.isKinematic = true;
        interactable.surfaceCollider.enabled = false;
        interactable.betweenInteractablesTrigger.enabled = false;
        interactable.betweenInteractablesCollider.enabled = false;
        interactable.touchDetector.enabled = false;

        interactable.SetViewLayerOnTop(interactable.view);
        // The target is a fixed world offset from the mouth pivot: 0.2 up and 0.35 toward negative
        // z.
        Vector3 endPosition = eatingCharacter.mouthPivot.transform.position + new Vector3(0, 0.2f, -0.35f);
        interactable.view.transform.DOMove(endPosition, 0.5f);
        // The move and the shrink both last 0.5 s; the end of the scale tween calls DisposeEdible.
        interactable.view.transform.DOScale(Vector3.zero, 0.5f).OnComplete(DisposeEdible);
        if (eatingCharacter != null)
        {
            eatingCharacter.characterAnimation.ShowAnimation(CharacterAnimation.EATING);
            
        }
        GameManager.instance.soundKit.PlayClip(SceneSound.instance.CharacterEating, SoundKitChannel.VOICE_CHANNEL);

    }

    void DisposeEdible()
    {
        isBusy = false;
        interactable.SetViewLayerOriginal(interactable.view);
        // Only with a disposable component is the view reset and physics turned back on before
        // Dispose; otherwise the item stays shrunk and frozen.
        if (interactable.disposable != null)
        {
            interactable.view.transform.localPosition = Vector3.zero;
            interactable.view.transform.localScale = Vector3.one;
            interactable.touchDetector.enabled = true;
            interactable.rigidbody.useGravity = true;
            interactable.rigidbody.velocity = Vector3.zero;
            interactable.rigidbody.isKinematic = false;
            interactable.surfaceCollider.enabled = true;
            interactable.betweenInteractablesTrigger.enabled = true;
            interactable.betweenInteractablesCollider.enabled = true;
            interactable.disposable.Dispose();
        }

        

    }


    /// <summary>
    /// interactable is fetched here, so EatEdible and DisposeEdible depend on Start having run.
    /// </summary>
    void Start () 
	{
        interactable = GetComponent<Interactable>();	
	}
	
	
}
