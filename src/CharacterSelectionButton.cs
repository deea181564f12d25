/*
 * Drives one character's button in the selection dock: Awake links it to its character, adds it to
 * the dock's list and parks its view below the visible area. popTweener moves the view vertically,
 * for the drop in AddCharacterToButton, the rise in Pop and the fall in GoDown, and each new move
 * kills the previous one; edgeTweener moves it sideways. CheckEdgePosition compares the button's
 * position with the dock margin and slides the view off to one side or back to the centre,
 * tracking the result in isVisibleOnScreen and edgeSide.
 */
using UnityEngine;
using DG.Tweening;

public class CharacterSelectionButton : MonoBehaviour {
    public bool isAnimating { get; private set; }
    private const float hiddenVerticalPosition = -1.3f;

	public Character originalCharacter;
	public bool isIncludedInFreeVersion;

    [Space(12)]
    [Header("Character position in dock")]
    public float posY;

	[HideInInspector]
	public BoxCollider2D touchDetector;
	public int positionInDock;

	[HideInInspector]
	public Transform view;

	DG.Tweening.Tweener popTweener;
	DG.Tweening.Tweener edgeTweener;

    void Awake()
    {
        // Both children must exist under these names, and TouchDetector must carry a
        // BoxCollider2D, or Awake throws.
        view = transform.Find("View");
        touchDetector = transform.Find("TouchDetector").GetComponent<BoxCollider2D>();

        originalCharacter.selectionButton = this;
        SceneController.instance.characterSelectionDock.characterSelectionButtons.Add(this);

        view.transform.localPosition = new Vector3(view.transform.localPosition.x, hiddenVerticalPosition, view.transform.localPosition.z);
    }

	/// <summary>
	/// Returns true whenever it disables the button, that is when the character is locked outside
	/// the full version or already in the current room; otherwise it enables the button and returns
	/// false.
	/// </summary>
	public bool CheckIfCharacterIsInActualRoom(){
		if (!isIncludedInFreeVersion && !GameManager.instance.appDefinition.isFullVersion) {
			SetButtonEnabled(false);
			return true;
		}
		if (SceneController.instance.GetActualRoom ().CheckIfCharacterIsInRoom (originalCharacter)) {
			SetButtonEnabled(false);
			return true;
		}
		SetButtonEnabled (true);
		return false;
	}

	public void SetButtonEnabled(bool isEnabled){
        view.gameObject.SetActive(isEnabled);

        if (touchDetector != null)
        {
            touchDetector.enabled = isEnabled;
        }

        gameObject.SetActive(isEnabled);
	}

    public void SetCharacterInDock()
    {
        originalCharacter.SetCharacterInSelectionBar();
    }

    public void AddCharacterToButton()
    {
        SetCharacterInDock();
        // This flag is cleared by the drop's completion callback, or by Pop or GoDown killing the drop.
        isAnimating = true;

        // Drops from local y 1 and overshoots slightly into posY with OutBack.
        view.transform.localPosition = new Vector3(0f, 1f, -0.4f);

        if (popTweener != null)
            popTweener.Kill ();
        popTweener = view.transform.DOLocalMoveY(posY, 0.4f).SetEase(Ease.OutBack).OnComplete(() =>
        {
            isAnimating = false;
        });
    }

    public int edgeSide
    {
        get;
        private set;
    }

    public bool isVisibleOnScreen
    {
        get;
        private set;
    }

	public void Pop(float delay = 0f){
		if (popTweener != null)
			popTweener.Kill ();
		// Killing the drop skips its completion callback, so the flag is cleared here by hand.
		isAnimating = false;

        if (originalCharacter != null)
        {
            SetCharacterInDock();
        }
        else
        {
            Debug.LogWarning("Character Button doesn't have a Character reference");
        }

		view.transform.localPosition = new Vector3(0f, hiddenVerticalPosition, -.4f);
		popTweener = view.transform.DOLocalMoveY(posY, 0.5f).SetEase(Ease.OutQuint).SetDelay(delay);

		// set the button in a position, relative to the visible area of the dock,
		// since it has translation already applied.
		CheckEdgePosition (true);
	}

	public void GoDown(){
		if (popTweener != null)
			popTweener.Kill ();
		isAnimating = false;

        popTweener = view.transform.DOLocalMoveY(hiddenVerticalPosition, 0.5f).SetEase(Ease.OutExpo);
	}


	// set a Boolean isVisibleOnScreen, based on edge detection
	public void CheckEdgePosition(bool isStart = false){
		// Measured in the grandparent's space, x beyond +margin sends the view to the right edge,
		// x below -margin to the left, and x inside to the centre. Outside a start call it moves
		// only when its visibility changes, and x exactly at plus or minus margin matches no
		// branch.
		float buttonLocalPosX = transform.parent.parent.InverseTransformPoint (transform.position).x;
		
		if (buttonLocalPosX > CharacterSelectionDock.visibleCharacterMargin) {
			if(isVisibleOnScreen || isStart)
				GoToEdge(1, !isStart);
		}else if (buttonLocalPosX < -CharacterSelectionDock.visibleCharacterMargin) {
			if(isVisibleOnScreen || isStart)
				GoToEdge(-1, !isStart);
		}else if (Mathf.Abs(buttonLocalPosX) < CharacterSelectionDock.visibleCharacterMargin) {
			if(!isVisibleOnScreen || isStart)
				GoToCenter(!isStart);
		}
	}


	// the button is positioned outside the view edge
	void GoToEdge(int direction, bool useTransition = false){
		if (edgeTweener != null)
			edgeTweener.Kill ();
		
		isVisibleOnScreen = false;
		edgeSide = direction;
		
		// The view sits 3 local units out, so direction 1 gives x = 3 and -1 gives x = -3; it
		// snaps there instantly when no transition is wanted.
		if (useTransition) {
			edgeTweener = view.transform.DOLocalMoveX (3f * direction, 0.5f).SetEase (Ease.OutExpo);
		} else {
			view.transform.localPosition = new Vector3(3f * direction, view.transform.localPosition.y, view.transform.localPosition.z);
		}
	}


	// the button is in the center of the view
	void GoToCenter(bool useTransition = false){
		if (edgeTweener != null)
			edgeTweener.Kill ();
		
		isVisibleOnScreen = true;
		edgeSide = 0;
		
		if (useTransition) {
			edgeTweener = view.transform.DOLocalMoveX (0f, 0.5f).SetEase (Ease.OutExpo);
		} else {
			view.transform.localPosition = new Vector3(0f, view.transform.localPosition.y, view.transform.localPosition.z);
		}
	}
}
