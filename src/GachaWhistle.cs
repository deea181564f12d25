/*
 * A whistle item that plays its sound when dragged onto a character that is not a dog and is
 * neither lying nor sleeping. OnReleasedOnCharacter always returns false.
 */
using UnityEngine;

public class GachaWhistle : InteractableWithCharacter {

  	private bool isOnCharacter;

	public override bool OnReleasedOnCharacter (Character character)
	{
		return false;
	}

	public override void OnDraggingOverCharacter (Character character)
	{
		if (character.CharacterType != CharacterType.Dog && !character.isLying && !character.isSleeping && !isOnCharacter){
			// isOnCharacter stops the clip from repeating on each drag-over call until the whistle
			// exits a non-dog character.
			isOnCharacter = true;
			GameManager.instance.soundKit.PlayClip(SceneSound.instance.gachaWhistle);
		}
	}

	public override void OnDraggingExitCharacter (Character character)
	{
		if (character.CharacterType != CharacterType.Dog){
			isOnCharacter = false;
		}
	}
}
