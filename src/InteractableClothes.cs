/*
 * A clothing item that dresses a character when dropped on one whose type flags overlap its own. A
 * successful drop marks the item worn, passes it to the character's look, and shows success
 * particles with a sound. Unless a captor blocks animation changes, the dress animation plays and
 * a voice clip chosen by character type follows half a second later. ReleaseFromRack turns a
 * stored item back into a free physics object in the current room and passes the current pointer
 * event to its touch detector.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.EventSystems;
using CalviLioKit;

public class InteractableClothes : InteractableWithCharacter
{
    public Interactable interactable { get; private set; }
    
    public OutfitType outfitType;
    public CharacterType characterType;
    public CharacterBodyPart bodyPart;
    [Header ("Should be stored on Kids Store?")]
    public bool storeOnKids = false;

    [HideInInspector] public bool isStored = false;
    [HideInInspector] public bool isWeared = false;
    
    [HideInInspector] public Tweener positionTweener;
    [HideInInspector] public Tweener scaleTweener;

    /// <summary>
    /// Hovering over or off a character has no effect for clothes.
    /// </summary>
    public override void OnDraggingOverCharacter (Character character)
    {
        
    }

    public override void OnDraggingExitCharacter (Character character)
    {
        
    }

    public override bool OnReleasedOnCharacter (Character character)
    {
        // Bitwise test: any shared flag is enough, so when characterType combines several types, a
        // character of any one of them matches.
        if ((character.CharacterType & characterType) > 0)
        {
            isWeared = true;
            character.characterLook.ChangeOutfit (this);
            ShowParticles (character.transform.position);
            ShowCharacterFeedback(character);
            return true;
        }
        // No state changes when the types share no flag.
        return false;
    }

    public void ReleaseFromRack (PointerEventData eventData)
    {
        isStored = false;
        // Physics is switched back on with gravity off, and velocity is cleared after the item is
        // re-parented.
        interactable.rigidbody.useGravity = false;
        interactable.rigidbody.isKinematic = false;
        interactable.surfaceCollider.enabled = true;
        interactable.betweenInteractablesTrigger.enabled = true;
        interactable.betweenInteractablesCollider.enabled = true;
        interactable.touchDetector.enabled = true;
        // Leaves the rack hierarchy for the room that SceneController reports as current.
        interactable.transform.SetParent (SceneController.instance.GetActualRoom().transform);
        interactable.rigidbody.velocity = Vector3.zero;
        // Passes the current pointer event to the touch detector object.
        InteractableDragAndDrop.TransferTouch (eventData, interactable.touchDetector.gameObject);
    }

    private void PlayCharacterVoice (Character character)
    {
        // Matches exact values, so any type value other than the five listed plays no voice.
        switch (character.CharacterType)
        {
            case CharacterType.Adult_Male:
                GameManager.instance.soundKit.PlayClip (SceneSound.instance.FatherChangeClothes, CalviLioKit.SoundKitChannel.VOICE_CHANNEL);
                break;
            case CharacterType.Adult_Female:
                GameManager.instance.soundKit.PlayClip (SceneSound.instance.MotherChangeClothes, CalviLioKit.SoundKitChannel.VOICE_CHANNEL);
                break;
            case CharacterType.Kid_Male:
                GameManager.instance.soundKit.PlayClip (SceneSound.instance.SonChangeClothes, CalviLioKit.SoundKitChannel.VOICE_CHANNEL);
                break;
            case CharacterType.Kid_Female:
                GameManager.instance.soundKit.PlayClip (SceneSound.instance.DaughterChangeClothes, CalviLioKit.SoundKitChannel.VOICE_CHANNEL);
                break;
            case CharacterType.Baby:
                GameManager.instance.soundKit.PlayClip (SceneSound.instance.BabyChangeClothes, CalviLioKit.SoundKitChannel.VOICE_CHANNEL);
                break;
            default:
                break;
        }
    }

    private void ShowParticles (Vector3 position)
    {
        var screenPos = Camera.main.WorldToScreenPoint (position);
        // Screen-space offset from the character's position: 50 pixels up when characterType is
        // exactly Any_Adult, otherwise 10.
        if (characterType == CharacterType.Any_Adult)
        {
            screenPos.y += 50;
        }
        else
        {
            screenPos.y += 10;
        }
        EffectsController.instance.ShowSuccessParticles (screenPos);
        GameManager.instance.soundKit.PlayClip (SceneSound.instance.OnSuccess, CalviLioKit.SoundKitChannel.SFX_CHANNEL);
    }

    private void ShowCharacterFeedback (Character character)
    {
        if (character.GetCaptor() == null || (character.GetCaptor() != null && character.GetCaptor().allowAnimationChanges))
        {
            character.characterAnimation.ShowAnimation (CharacterAnimation.DRESS);

            // The voice starts 0.5 seconds after the dress animation; the callback uses the
            // character captured in the closure.
            Sequence wearClothesSeq = DOTween.Sequence();
            wearClothesSeq.AppendInterval (0.5f);
            wearClothesSeq.AppendCallback (() =>
            {
                PlayCharacterVoice (character);
            });
        }
    }

    private void Awake()
    {
        interactable = GetComponent<Interactable>();
    }
}
