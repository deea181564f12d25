using UnityEngine;
using UnityEngine.EventSystems;
using DG.Tweening;

/// <summary>
/// On drag start, takes the worn item off the chosen body part and hands the pointer to that item's
/// touch detector.
/// </summary>
public class ReleaseWearable : MonoBehaviour, IBeginDragHandler, IDragHandler
{
	public Character Character;
	public CharacterBodyPart BodyPart;

	private Interactable interactable;

	void IBeginDragHandler.OnBeginDrag(PointerEventData eventData)
	{
		Interactable receiverInteractable = null;

		switch (BodyPart)
		{
			case CharacterBodyPart.Head:
				if (Character.HeadInteractable != null)
				{
					receiverInteractable = Character.HeadInteractable.GetComponent<Interactable>();
				}
				break;
			case CharacterBodyPart.LeftArm:
				if (Character.LeftHandInteractable != null)
				{
					receiverInteractable = Character.LeftHandInteractable.GetComponent<Interactable>();
				}
				break;
			case CharacterBodyPart.RightArm:
				if (Character.RightHandInteractable!= null)
				{
					receiverInteractable = Character.RightHandInteractable.GetComponent<Interactable>();
				}
				break;
			case CharacterBodyPart.WholeBody:
				if (Character.BodyInteractable != null)
				{
					receiverInteractable = Character.BodyInteractable.GetComponent<Interactable>();
				}
				break;
		}

		// Does nothing if the body part has no interactable or nothing is worn there.
		if (receiverInteractable != null && receiverInteractable.wearable != null)
		{
			// The character's own detector stays off for 0.5 s while the drag moves to the item,
			// then comes back on.
			interactable.touchDetector.enabled = false;
			Sequence seq = DOTween.Sequence();
			seq.AppendInterval(0.5f);
			seq.AppendCallback(() =>
			{
				interactable.touchDetector.enabled = true;
			});

			receiverInteractable.wearable.ReleaseFromWearing(false);
			InteractableDragAndDrop.TransferTouch(eventData, receiverInteractable.touchDetector.gameObject);


		}
	}

	void IDragHandler.OnDrag(PointerEventData eventData)
	{

	}

	void Start()
	{
		interactable = Character.GetComponent<Interactable>();
	}
}
