/*
 * Starting a drag on a character's body-part zone removes the item worn on that part. The pointer
 * is then handed to that item's touch detector so the same drag carries on with the item. While
 * this happens, the character's own touch detector is off for 0.5 s.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using DG.Tweening;

public class ReleaseWearable : MonoBehaviour, IBeginDragHandler, IDragHandler
{
	public Character Character;
	public CharacterBodyPart BodyPart;

	private Interactable interactable;

	void IBeginDragHandler.OnBeginDrag(PointerEventData eventData)
	{
		Interactable wornInteractable = null;

		// This finds the object worn on the configured part. An empty slot, or a part with no
		// case, leaves wornInteractable null, and then the drag does nothing.
		switch (BodyPart)
		{
			case CharacterBodyPart.Head:
				if (Character.HeadInteractable != null)
				{
					wornInteractable = Character.HeadInteractable.GetComponent<Interactable>();
				}
				break;
			case CharacterBodyPart.LeftArm:
				if (Character.LeftHandInteractable != null)
				{
					wornInteractable = Character.LeftHandInteractable.GetComponent<Interactable>();
				}
				break;
			case CharacterBodyPart.RightArm:
				if (Character.RightHandInteractable!= null)
				{
					wornInteractable = Character.RightHandInteractable.GetComponent<Interactable>();
				}
				break;
			case CharacterBodyPart.WholeBody:
				if (Character.BodyInteractable != null)
				{
					wornInteractable = Character.BodyInteractable.GetComponent<Interactable>();
				}
				break;
		}

		if (wornInteractable != null && wornInteractable.wearable != null)
		{
			// The character's touch detector goes off now and comes back through a sequence 0.5 s
			// later. For that half second the character itself takes no touches.
			interactable.touchDetector.enabled = false;
			Sequence seq = DOTween.Sequence();
			seq.AppendInterval(0.5f);
			seq.AppendCallback(() =>
			{
				interactable.touchDetector.enabled = true;
			});

			// The item is released first, and then the pointer event is moved onto the item's
			// touch detector object.
			wornInteractable.wearable.ReleaseFromWearing(false);
			InteractableDragAndDrop.TransferTouch(eventData, wornInteractable.touchDetector.gameObject);


		}
	}

	/// <summary>
	/// Unity's event system delivers OnBeginDrag only to objects that also implement IDragHandler,
	/// so this empty handler is still needed.
	/// </summary>
	void IDragHandler.OnDrag(PointerEventData eventData)
	{

	}

	void Start()
	{
		// The character's Interactable is cached here, and OnBeginDrag uses it to toggle the
		// character's touch detector.
		interactable = Character.GetComponent<Interactable>();
	}
}
