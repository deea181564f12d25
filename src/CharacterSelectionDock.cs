/*
 * Runs a horizontally scrolling dock of character buttons. Buttons whose character is not in the
 * current room become active, get consecutive slots, and are laid out around the center of a group
 * that scrolls. Drag callbacks from the buttons scroll the group, with resistance past the scroll
 * bounds, and lift the touched button's view. An upward drag of more than 100 pixels pulls the
 * character into the current room, while a sideways move cancels the pull. Returning characters
 * are reinserted at a slot chosen from their screen position and a direction, and edge checks on
 * the buttons drive the two arrows.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using CalviLioKit;
using DG.Tweening;

public class CharacterSelectionDock : MonoBehaviour
{
	public Transform charactersGroup;
	public CharacterSelectionDockSlider slider;
	public Transform dockButton;
	public Transform bottomRightAnchor;
	public Transform bottomAnchor;

	/// <summary>
	/// Every button the dock owns. activeButtons is the subset currently shown, and each one's
	/// positionInDock is its slot in that subset.
	/// </summary>
	[HideInInspector] public List<CharacterSelectionButton> characterSelectionButtons = new List<CharacterSelectionButton>();
	private List<CharacterSelectionButton> activeButtons = new List<CharacterSelectionButton>();

	/// <summary>
	/// Horizontal limits for charactersGroup, set by CalculateScrollBounds. Both are zero when five
	/// or fewer buttons are active.
	/// </summary>
	private float minScrollDist;
	private float maxScrollDist;

	public static float visibleCharacterMargin = 1.7f;
	/// <summary>
	/// World-unit gap between slots. It is also the step the group snaps to.
	/// </summary>
	public static float spaceBetweenCharacters = 0.7f;

	[Header("Edge Characters Arrows")]
	public GameObject leftCharacterArrow;
    public GameObject rightCharacterArrow;

	/// <summary>
	/// The button being dragged and its character, set when a drag begins on a button.
	/// </summary>
	private CharacterSelectionButton actualButton;
	private Character actualCharacter;

	private Tweener scrollTweener;
	private Tweener pullTweener;

	/// <summary>
	/// World-space touch points: the press point, the change since the previous drag event, and the
	/// previous point.
	/// </summary>
	private Vector3 startingTouchPosition = Vector3.zero;
	private Vector3 deltaTouchPosition = Vector3.zero;
	private Vector3 lastTouchPosition = Vector3.zero;
	private Vector2 screenSize = Vector2.zero;

	private float halfWidth;

	/// <summary>
	/// True from the start of a drag until the character is pulled or the pull is cancelled.
	/// </summary>
	private bool canPullCharacter = false;

	

	/// <summary>
	/// Rebuilds the active set with tweened layout, pops each button, then puts the group's x back
	/// to zero.
	/// </summary>
	public void ShowCharacterSelectionDock()
	{
		
		SetActiveButtons();

		for (int i = 0; i < activeButtons.Count; i++)
		{
			activeButtons[i].Pop();
		}

		Vector3 initPos = charactersGroup.localPosition;
		initPos.x = 0f;
		charactersGroup.localPosition = initPos;


	}

	/// <summary>
	/// Rebuilds the active set with immediate placement, pops the buttons and refreshes the arrows;
	/// the slider calls this when the dock opens.
	/// </summary>
	public void Show()
	{
		
		SetActiveButtons(false);

		for (int i = 0; i < activeButtons.Count; i++)
		{
			activeButtons[i].Pop();
		}

		SetArrows();
	}


	/// <summary>
	/// Sends each active button down; the slider calls this when the dock closes.
	/// </summary>
	public void Hide()
	{
		for (int i = 0; i < activeButtons.Count; i++)
		{
			activeButtons[i].GoDown();
		}
	}

	public void OnDragBeginOnButton(PointerEventData eventData, CharacterSelectionButton button)
	{
		// Bounds are recomputed because the active count may have changed since the last drag, and
		// any running scroll tween is stopped so it does not fight the finger.
		CalculateScrollBounds();

		if (scrollTweener != null)
		{
			scrollTweener.Kill();
		}

		actualCharacter = button.originalCharacter;
		actualButton = button;

		// Uses the button's screen depth as z so that ScreenToWorldPoint lands on the button's
		// plane.
		Vector3 zPosition = Camera.main.WorldToScreenPoint(button.transform.position);
		Vector3 tap = new Vector3(eventData.position.x, eventData.position.y, zPosition.z);

		Vector3 offset = actualButton.view.transform.position - Camera.main.ScreenToWorldPoint(tap);

		// All three points start at the press point, so the first drag event measures its delta
		// from the press.
		startingTouchPosition = Camera.main.ScreenToWorldPoint(tap);
		deltaTouchPosition = startingTouchPosition;
		lastTouchPosition = deltaTouchPosition;

		canPullCharacter = true;

	}

	public void OnDragOnButton(PointerEventData eventData, CharacterSelectionButton button)
	{
		
		Vector3 zPosition = Camera.main.WorldToScreenPoint(button.transform.position);

		Vector3 tap = new Vector3(eventData.position.x, eventData.position.y, zPosition.z);

		Vector3 offset = actualButton.view.transform.position - Camera.main.ScreenToWorldPoint(tap);
		Vector3 mousePos = Camera.main.ScreenToWorldPoint(tap);

		// The delta is per event, not cumulative since the press.
		deltaTouchPosition = mousePos - lastTouchPosition;
		lastTouchPosition = mousePos;

		Vector3 initialPosition = charactersGroup.localPosition;

		// Only more than five buttons scroll. Moving further outward past a bound is damped to 2%:
		// with maxScrollDist 1.4, x at 1.5 and a delta of 0.5, x becomes 1.51.
		if (activeButtons.Count > 5)
		{
			if (initialPosition.x > maxScrollDist && deltaTouchPosition.x > 0f)
			{
				initialPosition.x += deltaTouchPosition.x * 0.02f;
			}
			else if (initialPosition.x < minScrollDist && deltaTouchPosition.x < 0f)
			{
				initialPosition.x += deltaTouchPosition.x * 0.02f;
			}
			else
			{
				initialPosition.x += deltaTouchPosition.x;
			}

			charactersGroup.localPosition = initialPosition;
		}

		// PULL CHARACTER AND VIEW MANAGEMENT
		if (canPullCharacter)
		{
			Vector3 lPos = actualButton.view.transform.localPosition;

			// The view follows the finger vertically. When it is below its rest height posY and
			// still moving down, it moves at only 10%.
			if ( (lPos.y < actualButton.posY && deltaTouchPosition.y < 0f) || (startingTouchPosition.y - deltaTouchPosition.y) < -100f)
			{
				lPos.y += deltaTouchPosition.y * 0.1f;
			}
			else
			{
				lPos.y += deltaTouchPosition.y;
			}

			actualButton.view.transform.localPosition = lPos;
		

			// These are screen pixels: raising the pointer more than 100 pixels above the press
			// pulls the character. Otherwise a horizontal world move of more than 1.1 from the
			// press cancels the pull and springs the view back.
			if( eventData.pressPosition.y - eventData.position.y < -100f)
			{
				PullCharacterFromDock(eventData);
			}
			else if( Mathf.Abs(startingTouchPosition.x - mousePos.x) > 1.1f)
			{
				CancelCharacterPull();
			}
		}

		// Edge states are refreshed on every drag event so the arrows follow the scroll.
		UpdateButtonsInEdge();

	}

	public void OnDragEndOnButton(PointerEventData eventData, CharacterSelectionButton button)
	{
		CancelCharacterPull();

		// A release less than 100 pixels sideways from the press counts as a flick and moves the
		// group one extra slot that way. For example, a press at 500 and a release at 440 gives
		// direction -1, so the group settles one slot left of the nearest snap. Longer drags only
		// snap.
		int direction = 0;

		bool nearTap = Mathf.Abs(eventData.pressPosition.x - eventData.position.x) < 100f;

		if(eventData.pressPosition.x > eventData.position.x && nearTap)
		{
			direction = -1;
		}
		else if(eventData.pressPosition.x < eventData.position.x && nearTap)
		{
			direction = 1;
		}

		SetCharactersGroupInPosition(direction);
	}


	/// <summary>
	/// Re-enables the character's button and inserts it into the active list. lPos is the
	/// character's position in the dock's local space, used to find visible neighbours.
	/// </summary>
	public void AddCharacterToDock(Character character, int direction)
	{
		var lPos = transform.InverseTransformPoint(character.transform.position);

		for (int i = 0; i < characterSelectionButtons.Count; i++)
		{
			if(characterSelectionButtons[i].originalCharacter == character)
			{
				characterSelectionButtons[i].SetButtonEnabled(true);

				characterSelectionButtons[i].AddCharacterToButton();

				// With an empty dock, the button takes slot 0 and no neighbour search is needed.
				if(activeButtons.Count == 0)
				{
					characterSelectionButtons[i].positionInDock = 0;
					activeButtons.Insert( 0, characterSelectionButtons[i] );
					ReorderButtons( 0f, true );
					break;
				}
				
				int newPos = 0;
				
				// For direction -1, the slot is that of the lowest visible button to the
				// character's right, or the end of the list if there is none.
				if(direction == -1)
				{
					newPos = activeButtons.Count;
					
					foreach(var activeB in activeButtons)
					{
						var actLPos = transform.InverseTransformPoint(activeB.transform.position);

						if(activeB.isVisibleOnScreen && actLPos.x > lPos.x && activeB.positionInDock < newPos)
						{
							newPos = activeB.positionInDock;
						}
					}
				}
				else if(direction == 1)
				{
					// For direction 1, the slot is one after the highest visible button to the
					// character's left. For example, visible buttons at slots 2 and 3 to the left
					// give slot 4. If there are none, the result is slot 1.
					newPos = 0;

					foreach(var activeB in activeButtons)
					{

						var actLPos = transform.InverseTransformPoint(activeB.transform.position);

						if(activeB.isVisibleOnScreen && actLPos.x < lPos.x && activeB.positionInDock >= newPos)
						{
							newPos = activeB.positionInDock;
						}
					}

					newPos++;
				}
				

				// Every slot at or after the insertion point moves up by one, so that slots stay
				// consecutive before the insert.
				foreach(var activeB in activeButtons)
				{
					if(activeB.positionInDock >= newPos)
					{
						activeB.positionInDock++;
					}
				}
				
				characterSelectionButtons[i].positionInDock = newPos;
				activeButtons.Insert( newPos, characterSelectionButtons[i] );
				// The group scrolls one slot against the arrival direction.
				ReorderButtons( -direction, true );
				
				break;
			}
		}

		// The room is told the character left even when no button matched it.
		Singleton<SceneController>.instance.GetActualRoom().OnCharacterLeft(character);
	}


	public void HideCharacterSelectionDock()
	{
		for (int i = 0; i < activeButtons.Count; i++)
		{
			activeButtons[i].GoDown();
		}
	}

	/// <summary>
	/// Closes the dock silently, then reapplies which buttons the version allows.
	/// </summary>
	public void OnUserBoughtFullVersion()
	{
		slider.CloseDock(true);
		CreateCharacterButtons();
	}

	public void OnRoomChanged()
	{
	}


	/// <summary>
	/// Snaps the group to the nearest multiple of the spacing, shifted by delta slots. For example,
	/// x 1.0 gives round(1.43) = 1, and with delta 1 the target is 1.4, then clamped to the bounds.
	/// With five or fewer buttons the group is centered instead: 0.35 for an even count and 0 for
	/// an odd one.
	/// </summary>
	public void SetCharactersGroupInPosition(float delta = 0f, bool useTransition = true )
	{
		if(scrollTweener != null) scrollTweener.Kill();

		CalculateScrollBounds();

		
		var position = Mathf.Round(charactersGroup.localPosition.x / spaceBetweenCharacters);

		position += delta;
		position *= spaceBetweenCharacters;

		if(activeButtons.Count > 5)
		{
			position = Mathf.Clamp(position, minScrollDist, maxScrollDist);
		}
		else if(activeButtons.Count%2 == 0)
		{
			position = 0.35f;
		}
		else
		{
			position = 0f;
		}


		if( useTransition )
		{
			// The tween rechecks edges each frame. The immediate path does not.
			scrollTweener = charactersGroup.DOLocalMoveX(position, 0.5f).SetEase(Ease.OutExpo).OnUpdate(UpdateButtonsInEdge);
		}
		else
		{
			charactersGroup.localPosition = new Vector3(position, charactersGroup.localPosition.y, charactersGroup.localPosition.z);
		}
		
	}



	// CHARACTER PULL

	private void CancelCharacterPull()
	{
		// The check makes this run at most once per drag. Any earlier spring tween is killed
		// before the view is tweened back to posY.
		if(canPullCharacter)
		{
			canPullCharacter = false;

			if(pullTweener != null)
			{
				pullTweener.Kill();
				pullTweener = null;
			}

			pullTweener = actualButton.view.transform.DOLocalMoveY(actualButton.posY, 0.3f).SetEase(Ease.OutBack);
		}
	}

	/// <summary>
	/// Asks every active button for its edge state, then lets SetArrows read the resulting edgeSide
	/// values.
	/// </summary>
	private void UpdateButtonsInEdge()
	{
		foreach (CharacterSelectionButton button in activeButtons)
		{
			button.CheckEdgePosition(false);
		}

		SetArrows();
	}

	private void PullCharacterFromDock(PointerEventData eventData)
	{
		// Keeps the pulled character between 5.7 and 11.2 units in front of the camera along z.
		var minZ = Camera.main.transform.position.z + 9.7f - 4f;
		var maxZ = Camera.main.transform.position.z + 9.7f + 1.5f;
		
		actualButton.SetButtonEnabled(false);

		actualCharacter.isCharacterInDock = false;
		actualCharacter.gameObject.SetActive(true);
		actualCharacter.transform.SetParent( Singleton<SceneController>.instance.GetActualRoom().transform );
		actualCharacter.OnCharacterPulledFromDock();
		actualCharacter.SetTouchDetectorsState(true);
		
		// Hands the current touch to the character's touch detector so the same finger keeps
		// dragging the character.
		InteractableDragAndDrop.TransferTouch(eventData, actualCharacter.GetComponent<Interactable>().touchDetector.gameObject);

		actualCharacter.MoveToNewRoom( Singleton<SceneController>.instance.GetActualRoom().RoomNumber, Singleton<SceneController>.instance.GetActualRoom().RoomDepth );

		// Read after MoveToNewRoom. The ray distance is measured to a point 7 units above the
		// character with z clamped, and the character is then placed that far along the touch ray.
		float xpos = actualCharacter.transform.position.x;
		float ypos = actualCharacter.transform.position.y + 7f;
		float zpos = Mathf.Clamp(actualCharacter.transform.position.z, minZ, maxZ);

		var rayDistance = Vector3.Distance(new Vector3(xpos, ypos, zpos), Camera.main.transform.position);

		Ray ray = Camera.main.ScreenPointToRay(eventData.position);
		var pullPosition = ray.GetPoint(rayDistance);

		Singleton<EffectsController>.instance.ShowSmokeParticles(eventData.position);

		pullPosition.z = Mathf.Clamp(pullPosition.z, minZ, maxZ);

		actualCharacter.transform.position = pullPosition;
		actualCharacter.characterAnimation.ShowAnimation(CharacterAnimation.IDLE);
		actualCharacter.characterAnimation.ShowEyesNormal();

		actualCharacter.GetComponent<Interactable>().betweenInteractablesCollider.enabled = false;

		// The button leaves the active list, and every button above its slot (active or not) moves
		// down one before the re-layout.
		activeButtons.Remove( actualButton );

		foreach(var cSB in characterSelectionButtons)
		{
			if(cSB.positionInDock > actualButton.positionInDock)
			{
				cSB.positionInDock--;
			}
		}

		ReorderButtons();
	}

	private void SetActiveButtons(bool useTransition = true)
	{
		UpdateActiveButtons();

		foreach (CharacterSelectionButton button in activeButtons)
		{
			button.SetButtonEnabled(true);
		}

		ReorderButtons(0f, useTransition);
	}

	/// <summary>
	/// A button is active when its character is not in the current room, and slots are numbered in
	/// list order.
	/// </summary>
	private void UpdateActiveButtons()
	{
		activeButtons.Clear();

		foreach (CharacterSelectionButton button in characterSelectionButtons)
		{
			if (!button.CheckIfCharacterIsInActualRoom())
			{
				activeButtons.Add(button);
			}
		}

		for (int i = 0; i < activeButtons.Count; i++)
		{
			activeButtons[i].positionInDock = i;
		}
	}

	/// <summary>
	/// Slot i sits at -floor(n/2) * spacing + i * spacing. For n = 4 that gives -1.4, -0.7, 0 and
	/// 0.7, whose center of -0.35 is offset by the group's 0.35. For n = 5 it gives -1.4 to 1.4,
	/// centered on 0.
	/// </summary>
	private void ReorderButtons( float delta = 0f, bool useTransition = true )
	{
		var scrollingGroupWidth = Mathf.Floor(activeButtons.Count/2f) * -spaceBetweenCharacters;

		// Reordering buttons
		foreach (CharacterSelectionButton button in activeButtons)
		{
			// Buttons still animating, or any button when no transition is wanted, are placed
			// directly instead of tweened.
			if(button.isAnimating || !useTransition)
			{
				button.transform.localPosition = new Vector3(scrollingGroupWidth + button.positionInDock * spaceBetweenCharacters, 0, 0);
			}
			else
			{
				button.transform.DOLocalMoveX( scrollingGroupWidth + button.positionInDock * spaceBetweenCharacters, 0.5f ).SetEase(Ease.OutExpo);
			}
		}

		SetCharactersGroupInPosition( delta, useTransition );
	}
	
	/// <summary>
	/// An arrow shows when any active button reports the edge on that side.
	/// </summary>
	private void SetArrows()
	{
		bool shouldLeftArrowAppears = false;
		bool shouldRightArrowAppears = false;

		foreach (CharacterSelectionButton button in activeButtons)
		{
			if (button.edgeSide == -1)
			{
				shouldLeftArrowAppears = true;
			}
			else if (button.edgeSide == 1)
			{
				shouldRightArrowAppears = true;
			}
		}

		leftCharacterArrow.SetActive(shouldLeftArrowAppears);
		rightCharacterArrow.SetActive(shouldRightArrowAppears);
	}

	private void CalculateScrollBounds()
	{
		// For 8 buttons, (8 - 5) / 2 = 1.5, so the minimum is -0.7 (floor) and the maximum is 1.4
		// (ceil).
		if(activeButtons.Count > 5)
		{
			minScrollDist = Mathf.Floor( (activeButtons.Count-5f)/2f) * -spaceBetweenCharacters;

			maxScrollDist = Mathf.Ceil( (activeButtons.Count-5f)/2f) * spaceBetweenCharacters;
		}
		else
		{
			minScrollDist = 0f;
			maxScrollDist = 0f;
		}
	}

	


	private IEnumerator ShowCharacterIdleAnimation()
	{
		yield return new WaitForSeconds(0.01f);
		actualCharacter.characterAnimation.ShowAnimation(CharacterAnimation.IDLE);
	}

	private IEnumerator EnableTouchDetectors()
	{
		yield return new WaitForSeconds(0.3f);
		foreach (CharacterSelectionButton button in characterSelectionButtons)
		{
			button.enabled = true;
		}
	}

	void CreateCharacterButtons(bool userBoughtFullVersion = false)
	{
		// A button stays active only if it is in the free version or the app is the full version.
		foreach (CharacterSelectionButton selectionButton in characterSelectionButtons)
		{
			selectionButton.gameObject.SetActive( selectionButton.isIncludedInFreeVersion || Singleton<GameManager>.instance.appDefinition.isFullVersion);
		}
	}

	void Start()
	{
		// Version filtering runs before the active set is built.
		CreateCharacterButtons();

		screenSize = new Vector2(Screen.width, Screen.height);

		SetActiveButtons();

		// Places the anchor at the camera's bottom-right corner, 5.5 units deep. Its local x is
		// then half the visible width, and the dock button sits 0.5 units in from that edge.
		bottomRightAnchor.position = Camera.main.ViewportToWorldPoint(new Vector3(1, 0, 5.5f));
		halfWidth = bottomRightAnchor.localPosition.x;

		bottomAnchor.localPosition = new Vector3(0, bottomRightAnchor.localPosition.y, 5.5f);



		dockButton.localPosition = new Vector3(halfWidth - 0.5f, -0.07f, 0);

	}
}
