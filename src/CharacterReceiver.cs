/*
 * Acts as a drop target on one region of a character: drag events over the head go to items that
 * interact with characters, and a dropped item is accepted only when it fits the region and the
 * character type.
 */
using DG.Tweening;
using UnityEngine;

public class CharacterReceiver : MonoBehaviour, IDragAndDropEvents {

    public Character ReceiverCharacter;

    /// <summary>
    /// Only Head forwards hover events, and a dog accepts drops only on Head.
    /// </summary>
    public CharacterBodyPart ReceiverBodyPart;

    public void OnDraggingOver(Interactable interactable) {
        if(ReceiverBodyPart == CharacterBodyPart.Head && interactable.interactableWithCharacter != null) {
            interactable.interactableWithCharacter.OnDraggingOverCharacter(ReceiverCharacter);
        }
    }

    public void OnDragExit(Interactable interactable) {
        if(ReceiverBodyPart == CharacterBodyPart.Head && interactable.interactableWithCharacter != null) {
            interactable.interactableWithCharacter.OnDraggingExitCharacter(ReceiverCharacter);
        }
    }

    /// <summary>
    /// Returns true only when the item was handed to the character. Rejections come first:
    /// characters that cannot catch still accept head wearables, and busy items or items whose view
    /// is mid-tween are refused.
    /// </summary>
    public bool OnDragEndedOverThis(Interactable interactable) {
        if(!ReceiverCharacter.CanCatchInteractables && interactable.wearable != null && !interactable.wearable.IsWearableOnHead) {
            return false;
        }
        if(interactable.GetBusy()) {
            return false;
        }
        if(DOTween.IsTweening(interactable.view.transform)) {
            return false;
        }
        if(ReceiverCharacter.CharacterType == CharacterType.Dog && ReceiverBodyPart != CharacterBodyPart.Head) {
            return false;
        }

        // Items that interact with characters decide for themselves on the head, and their answer
        // is returned unchanged, before any wearable rule.
        if(interactable.interactableWithCharacter != null && ReceiverBodyPart == CharacterBodyPart.Head) {
            return interactable.interactableWithCharacter.OnReleasedOnCharacter(ReceiverCharacter);
        }

        if(interactable.wearable != null) {
            if(ReceiverBodyPart == CharacterBodyPart.Head && interactable.wearable.IsWearableOnHead) {
                ReceiverCharacter.OnDragInteractable(interactable, ReceiverBodyPart);
                return true;
            } else if((ReceiverBodyPart == CharacterBodyPart.LeftArm || ReceiverBodyPart == CharacterBodyPart.RightArm)) {
                if(interactable.wearable.IsWearableOnHand) {
                    if(ReceiverCharacter.CharacterType == CharacterType.Baby && !interactable.wearable.babyCanCatchIt) {
                        return false;
                    }
                    ReceiverCharacter.OnDragInteractable(interactable, ReceiverBodyPart);
                    return true;
                }
            } else if(ReceiverBodyPart == CharacterBodyPart.WholeBody && interactable.wearable.IsWearableOnBody) {
                if(ReceiverCharacter.CharacterType == CharacterType.Baby && !interactable.wearable.babyCanCatchIt) {
                    return false;
                }
                if(interactable.wearable.babyCanCatchIt && ReceiverCharacter.CharacterType != CharacterType.Baby) {
                    return false;
                }
                ReceiverCharacter.OnDragInteractable(interactable, ReceiverBodyPart);
                return true;
            }
            return false;
        }
        return false;
    }
}
