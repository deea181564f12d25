/*
 * Models a refillable drink container that characters sip from while it is dragged over them.
 * Refill shows the content object for the chosen drink, sets drinkAmount to 100 and grows the
 * content group, holding isBusy until the tween ends. Each OnDraggingOverCharacter call from a
 * suitable character runs Drink, which takes one unit and resizes the content. The amount never
 * settles below 10, where the content is hidden.
 */
using DG.Tweening;
using UnityEngine;
using CalviLioKit;

public class InteractableDrinkable : InteractableWithCharacter
{
	public Transform contentGroup;
	public GameObject waterContent;
	public GameObject lemonadeContent;
	public GameObject teaContent;
	public GameObject coffeeContent;
	public GameObject juiceAppleContent;
	public GameObject juicePearContent;
	public GameObject juiceOrangeContent;
	public GameObject juiceStrawberryContent;
	public GameObject juiceBananaContent;

	Interactable interactable;
	Character drinkingCharacter;
	DrinkTypes drinkType;
	bool isBusy;
	bool isDrinking;
	/// <summary>
	/// Starts at the empty level, so a container holds nothing until refilled.
	/// </summary>
	int drinkAmount = 10;

	public override void OnDraggingOverCharacter(Character character)
	{
        // Babies, dogs, sleeping characters and a container mid-refill never drink.
        if (character.CharacterType == CharacterType.Baby || character.CharacterType == CharacterType.Dog || isBusy || character.isSleeping)
			return;

		drinkingCharacter = character;
		Drink();
	}

	public override void OnDraggingExitCharacter(Character character)
	{
		if(character.CharacterType != CharacterType.Baby && !isBusy)
		{
			isBusy = false;

			if(drinkingCharacter != null)
				drinkingCharacter.characterAnimation.SetMouthVisible(false);

			drinkingCharacter = null;
		}
		isDrinking = false;
	}

	public bool Refill(DrinkTypes newDrink)
	{
		if(isBusy)
			return false;

		waterContent.SetActive(newDrink == DrinkTypes.Water);
		lemonadeContent.SetActive(newDrink == DrinkTypes.Lemonade);
		teaContent.SetActive(newDrink == DrinkTypes.Tea);
		coffeeContent.SetActive(newDrink == DrinkTypes.Coffee);
		juiceAppleContent.SetActive(newDrink == DrinkTypes.JuiceApple);
		juicePearContent.SetActive(newDrink == DrinkTypes.JuicePear);
		juiceOrangeContent.SetActive(newDrink == DrinkTypes.JuiceOrange);
		juiceStrawberryContent.SetActive(newDrink == DrinkTypes.JuiceStrawberry);
		juiceBananaContent.SetActive(newDrink == DrinkTypes.JuiceBanana);
		isBusy = true;
		contentGroup.gameObject.SetActive(true);
		drinkType = newDrink;
		contentGroup.DOScale(Vector3.one, 0.5f).OnComplete(()=>{
			isBusy = false;
		});

		drinkAmount = 100;
		GameManager.instance.soundKit.PlayClip(SceneSound.instance.OnLiquidRefill, SoundKitChannel.SFX_CHANNEL);
		return true;
	}

	public bool CanBeRefilled()
	{
		// Refill is offered once the amount is below 60, which is 41 sips after a full refill.
		if(drinkAmount < 60 && !isBusy)
			return true;
		else
			return false;
	}

	void Drink()
	{
		if(interactable.wearable != null && interactable.wearable.IsWeared)
			return;

		// Sips happen only while the container is being dragged.
		if(!interactable.dragAndDrop.IsDragging)
			return;

		drinkAmount--;

		// Reaching 9 resets the amount to 10 and closes the mouth, so 10 acts as the floor.
		if(drinkAmount < 10)
		{
			isDrinking = false;
			drinkingCharacter.characterAnimation.SetMouthVisible(false);
			drinkAmount = 10;
		}
		else
		{
			if(drinkingCharacter != null)
			{
				if(!isDrinking)
				{
					isDrinking = true;
					GameManager.instance.soundKit.PlayClip(SceneSound.instance.CharacterDrinking, SoundKitChannel.SFX_CHANNEL);
				}

				drinkingCharacter.characterAnimation.SetMouthVisible(true);
			}
		}

		UpdateView();
	}

	void UpdateView()
	{
        // Width runs from 0.6 to 1.0 and height from 0 to 1 as the amount goes from 0 to 100; at
        // 50 the scale is (0.8, 0.5, 0.8).
        float newScale = drinkAmount * 0.004f + 0.6f;

        contentGroup.localScale = new Vector3(newScale, drinkAmount * 0.01f, newScale);

        if (drinkAmount <= 10)
            contentGroup.gameObject.SetActive(false);
	}

    void Start()
    {
        interactable = GetComponent<Interactable>();

        // Applies the starting amount of 10, which hides the content.
        UpdateView();
    }
}
