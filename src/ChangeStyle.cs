/*
 * Applies a style change to a character the tool is dragged over or dropped on: a haircut, hair
 * color, beard or skin color, chosen by styleType. Hovering starts a sequence that repeats every
 * second, calling ApplyStyleChange on the remembered character, and leaving the character kills
 * it. Releasing kills the sequence. It applies the change at once only when no hover target is
 * held and no change has been applied yet, then ends the drag and returns the tool.
 */
using DG.Tweening;
using CalviLioKit;
using UnityEngine;

public class ChangeStyle : InteractableWithCharacter
{
	public StyleType styleType;

	private HairDryer hairDryer;

	private Shaver shaver;

	private Interactable interactable;

	private Tween changeStyleTween;

	/// <summary>
	/// This is the character being targeted; ApplyStyleChange reads it, so it must be set before
	/// that method runs.
	/// </summary>
	private Character characterToChangeStyle;

	private bool hasAlreadyChangedStyle;

	public override void OnDraggingOverCharacter(Character character)
	{
		// Only the first hover entry starts the sequence; further hover calls while a target is
		// held do nothing.
		if (this.characterToChangeStyle == null)
		{
			this.hasAlreadyChangedStyle = false;
			this.characterToChangeStyle = character;
			// With SetLoops(-1), the change is reapplied every second for as long as the tool
			// stays over the character.
			this.changeStyleTween = DOTween.Sequence().AppendInterval(1f).AppendCallback(this.ApplyStyleChange).SetLoops(-1);
		}
	}

	public override void OnDraggingExitCharacter(Character character)
	{
		this.characterToChangeStyle = null;
		if (this.changeStyleTween != null)
		{
			this.changeStyleTween.Kill(false);
		}
	}

	public override bool OnReleasedOnCharacter(Character character)
	{
		bool styleChanged = false;
		if (this.changeStyleTween != null)
		{
			this.changeStyleTween.Kill(false);
		}
		// After a hover, characterToChangeStyle is still set on release, so this branch is skipped
		// and the method returns false.
		if (!this.hasAlreadyChangedStyle && this.characterToChangeStyle == null)
		{
			this.hasAlreadyChangedStyle = false;
			this.characterToChangeStyle = character;
			ApplyStyleChange();
			this.characterToChangeStyle = null;
			styleChanged = true;
			// Ends the drag on the shared drag-and-drop component before the tool is sent back to
			// its start.
			this.interactable.dragAndDrop.IsDragging = false;
			this.interactable.dragAndDrop.ReturnToStartingPosition();
		}
		else
		{
			this.characterToChangeStyle = null;
		}
		return styleChanged;
	}

	private void ApplyStyleChange()
	{
		// Dogs get no style change, no particles and no sound.
		if (this.characterToChangeStyle.CharacterType == CharacterType.Dog)
		{
			return;
		}
		Vector3 particlesPosition = Camera.main.WorldToScreenPoint(this.characterToChangeStyle.transform.position);
		// The kid types are tested as bit flags, so a character with either kid bit gets particles
		// 200 screen pixels above its position instead of 100.
		if ((this.characterToChangeStyle.CharacterType & (CharacterType.Kid_Female | CharacterType.Kid_Male)) > 0)
		{
			particlesPosition.y += 200f;
		}
		else
		{
			particlesPosition.y += 100f;
		}
		this.hasAlreadyChangedStyle = true;
		switch (this.styleType)
		{
		case StyleType.Haircut:
			this.characterToChangeStyle.characterLook.ToggleHairCut(false);
			Singleton<EffectsController>.instance.ShowSuccessParticles(particlesPosition);
			Singleton<GameManager>.instance.soundKit.PlayClip(Singleton<SceneSound>.instance.OnSuccess, SoundKitChannel.SFX_CHANNEL);
			break;
		case StyleType.HairColor:
			this.characterToChangeStyle.characterLook.ToggleHairColor(false);
			Singleton<EffectsController>.instance.ShowSuccessParticles(particlesPosition);
			Singleton<GameManager>.instance.soundKit.PlayClip(Singleton<SceneSound>.instance.OnSuccess, SoundKitChannel.SFX_CHANNEL);
			break;
		case StyleType.Beard:
			// Beards apply only to adult males, and their particles sit 50 pixels lower.
			if (this.characterToChangeStyle.CharacterType == CharacterType.Adult_Male)
			{
				this.characterToChangeStyle.characterLook.ToggleBeard(false);
				particlesPosition.y -= 50f;
				Singleton<EffectsController>.instance.ShowSuccessParticles(particlesPosition);
				Singleton<GameManager>.instance.soundKit.PlayClip(Singleton<SceneSound>.instance.OnSuccess, SoundKitChannel.SFX_CHANNEL);
			}
			break;
		case StyleType.SkinColor:
			if (this.characterToChangeStyle.CharacterType != CharacterType.Dog)
			{
				this.characterToChangeStyle.characterLook.ToggleSkinColor();
				Singleton<EffectsController>.instance.ShowSuccessParticles(particlesPosition);
				Singleton<GameManager>.instance.soundKit.PlayClip(Singleton<SceneSound>.instance.OnSuccess, SoundKitChannel.SFX_CHANNEL);
			}
			break;
		}
	}

	private void Start()
	{
		this.interactable = base.GetComponent<Interactable>();
		this.hairDryer = base.GetComponent<HairDryer>();
		this.shaver = base.GetComponent<Shaver>();
	}
}
