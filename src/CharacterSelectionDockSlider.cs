/*
 * Drives the dock's pull tab. A vertical drag moves dockTransform between collapsedPosition and
 * expandedPosition, a tap toggles the dock, and a release opens it if the drag ended above where
 * it started, otherwise closes it. Opening and closing call the dock's Show and Hide. Dragging
 * past either limit squashes the dragger, and past a threshold the drag is ended early. While no
 * drag or settle is in progress, Update wobbles the dragger.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using DG.Tweening;
using CalviLioKit;

public class CharacterSelectionDockSlider : MonoBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler, IPointerClickHandler
{
	public CharacterSelectionDock selectionDock;
	public Transform dockTransform;
	public Transform dragger;

	public bool dockOpened;

	private float deltaTouchPosition;
	private float lastTouchPosition;

	private float collapsedPosition;
	private float expandedPosition = 0.83f;
	/// <summary>
	/// Unclamped dock height following the finger. touchStart keeps its value from the start of the
	/// drag.
	/// </summary>
	private float deltaY;
	private float touchStart;

	private bool isDragging;


	void IBeginDragHandler.OnBeginDrag(PointerEventData eventData)
	{
		isDragging = true;

		// The press hit's depth from the camera is used as the distance for ScreenToWorldPoint.
		Vector3 zPosition = eventData.pointerPressRaycast.worldPosition;
		float zDistance = zPosition.z - Camera.main.transform.position.z;
		Vector3 tap = new Vector3(eventData.position.x, eventData.position.y, zDistance);
		Vector3 mouse = Camera.main.ScreenToWorldPoint(tap);

		deltaY = dockTransform.localPosition.y;
		touchStart = deltaY;

		deltaTouchPosition = mouse.y;
		lastTouchPosition = mouse.y;
	}

	void IDragHandler.OnDrag(PointerEventData eventData)
	{
		isDragging = true;

		Vector3 zPosition = eventData.pointerPressRaycast.worldPosition;
		float zDistance = zPosition.z - Camera.main.transform.position.z;
		Vector3 tap = new Vector3(eventData.position.x, eventData.position.y, zDistance);
		Vector3 mouse = Camera.main.ScreenToWorldPoint(tap);

		deltaTouchPosition = mouse.y - lastTouchPosition;
		lastTouchPosition = mouse.y;

		deltaY += deltaTouchPosition;

		float finalDeltaY = deltaY;
		float draggerScaleFactor = 0f;

		// Below zero, the squash is half the overshoot. At an overshoot beyond 2 units it exceeds
		// 1, an end-drag event is sent, and pointerDrag is cleared so no further drag events
		// arrive.
		if (finalDeltaY < 0)
		{
			finalDeltaY = 0;
			draggerScaleFactor = Mathf.Abs(deltaY * 0.5f);

			if (draggerScaleFactor > 1f)
			{
				ExecuteEvents.Execute(eventData.pointerPress, eventData, ExecuteEvents.endDragHandler);
				eventData.pointerDrag = null;
			}
		}
		else if (finalDeltaY > (expandedPosition))
		{
			finalDeltaY = expandedPosition;
			draggerScaleFactor = expandedPosition - Mathf.Abs(deltaY);

			if (draggerScaleFactor < -0.35f)
			{
				ExecuteEvents.Execute(eventData.pointerPress, eventData, ExecuteEvents.endDragHandler);
				eventData.pointerDrag = null;
			}
		}

		dockTransform.localPosition = new Vector3(0, finalDeltaY, 0);
		// With a factor of 0.4 the dragger scales to (1.4, 0.8). A negative factor narrows it and
		// stretches it instead.
		dragger.localScale = new Vector3(1f + draggerScaleFactor, 1f - (draggerScaleFactor * 0.5f), 1);
	}

	void IEndDragHandler.OnEndDrag(PointerEventData eventData)
	{
		// A drag that did not rise, including one that did not move, closes the dock.
		if (touchStart < deltaY)
		{
			OpenDock();
		}
		else
		{
			CloseDock();
		}

		// isDragging is cleared only when the scale settles, so Update's wobble does not overwrite
		// the tween.
		dragger.DOScale(Vector3.one, 0.5f).SetEase(Ease.OutElastic).OnComplete(delegate()
		{
			isDragging = false;

		});
	}

	/// <summary>
	/// Taps that are part of a drag are ignored. Otherwise the dock toggles, the dragger gets a
	/// quick squash, and after 0.15 s it springs back to full scale.
	/// </summary>
	void IPointerClickHandler.OnPointerClick(PointerEventData eventData)
	{
		if (!eventData.dragging)
		{
			// Like a drag's end, this keeps the idle wobble in Update off until the scale settles.
			isDragging = true;

			if (dockOpened)
			{
				CloseDock();

				dragger.DOScale(new Vector3(0.8f, 1.2f, 1), 0.1f);
			}
			else
			{
				OpenDock();

				dragger.DOScale(new Vector3(1.2f, 0.8f, 1), 0.1f);
			}

			dragger.DOScale(Vector3.one, 0.5f ).SetDelay(0.15f).SetEase(Ease.OutElastic).OnComplete(delegate()
			{
				isDragging = false;
			});
		}
	}

	/// <summary>
	/// Has no effect when the dock is already open.
	/// </summary>
	void OpenDock()
	{
        if (!dockOpened)
        {
            selectionDock.Show();
            dockOpened = true;
            dockTransform.DOLocalMoveY(expandedPosition, 0.5f).SetEase(Ease.OutExpo);

            Singleton<GameManager>.instance.soundKit.PlayClip(Singleton<SceneSound>.instance.OpenWindow, SoundKitChannel.SFX_CHANNEL);
        }
	}

	/// <summary>
	/// Has no effect when the dock is closed. Passing false skips the sound.
	/// </summary>
	public void CloseDock(bool shouldPlaySound = true)
	{
        if (dockOpened)
        {
            selectionDock.Hide();
            dockOpened = false;
            dockTransform.DOLocalMoveY(collapsedPosition, 0.5f).SetEase(Ease.OutExpo);

            if (shouldPlaySound)
            {
                Singleton<GameManager>.instance.soundKit.PlayClip(Singleton<SceneSound>.instance.ParentalGateWrongButton, SoundKitChannel.SFX_CHANNEL);
            }
        }

	}

	/// <summary>
	/// Parks the dock below view immediately, without a tween.
	/// </summary>
	public void HideDockForIntroduction()
	{
		dockTransform.localPosition = new Vector3(dockTransform.localPosition.x, -0.5f, dockTransform.localPosition.z);
	}

	/// <summary>
	/// Marks the dock closed without calling Hide and slides it back after 0.5 s.
	/// </summary>
	public void ShowDockAfterIntroduction()
	{
		dockOpened = false;
		dockTransform.DOLocalMoveY(collapsedPosition, 0.5f).SetEase(Ease.OutExpo).SetDelay(0.5f);
	}


	void Update()
	{
		if(!isDragging)
		{
			// Adds a ±2% wobble on each axis, a quarter cycle apart, repeating about every 1.05 s.
			var scaleFactorX = 1f + 0.02f * Mathf.Cos(6f * Time.time);
			var scaleFactorY = 1f + 0.02f * Mathf.Sin(6f * Time.time);
			
			dragger.transform.localScale = new Vector3(scaleFactorX, scaleFactorY, 1);
		}
	}


}
