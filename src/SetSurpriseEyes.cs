/*
 * Shows surprised eyes on a character while this object is dragged over it, and normal eyes when
 * it leaves. Dogs, lying characters and sleeping characters are left alone. Releasing this object
 * on a character is never handled, so the method returns false.
 */
using UnityEngine;
using CalviLioKit;

public class SetSurpriseEyes : InteractableWithCharacter
{
    public override bool OnReleasedOnCharacter(Character character)
    {
        return false;
    }

    public override void OnDraggingOverCharacter(Character character)
    {
        if (character.CharacterType != CharacterType.Dog && !character.isLying && !character.isSleeping)
        {
            character.characterAnimation.ShowEyesSurprise();
        }
    }

    public override void OnDraggingExitCharacter(Character character)
    {
        if (character.CharacterType != CharacterType.Dog && !character.isLying && !character.isSleeping)
        {
            character.characterAnimation.ShowEyesNormal();
        }
    }
}
