/*
 * A fitting room whose curtain toggles on each tap. The tap flips isCurtainOpen, scales the
 * curtain between narrow (open) and full width (closed), and moves the tap area to match. The
 * capture callbacks only track which character is inside. After a toggle, the character detector
 * is enabled only while the curtain is open, and the touch detector only while it is open with a
 * character inside. While the curtain is closed, neither collider is enabled.
 */
using UnityEngine;
using DG.Tweening;

public class FittingRoom : MonoBehaviour, ICaptureCharacterEvents {


	public Transform curtain;

	private bool isCurtainOpen;
	private bool isCharacterInside;

	private Tweener curtainTweener;
	private Character characterInFittingRoom;

	private BoxCollider characterDetector;
	private BoxCollider2D touchDetector;
	private BoxCollider2D tapDetector;

	void Awake()
	{
		characterDetector = GetComponent<BoxCollider> ();
		// Child objects named TouchDetector and TapDetector must exist; otherwise Find returns
		// null and the GetComponent call throws.
		touchDetector = transform.Find ("TouchDetector").GetComponent<BoxCollider2D> ();
		tapDetector = transform.Find ("TapDetector").GetComponent<BoxCollider2D> ();
	}

	void Start()
	{
		// The detectors are not set here, so they keep their scene state until the first tap.
		isCurtainOpen = true;
	}

    #region ICaptureCharacterEvents implementation
	public bool OnOtherInteractableCaptured (Interactable interactable)
	{
		return false;
	}

	public void OnDragWithoutCapturedCharacter (Interactable interactable)
	{

	}

	public void OnTouchDetectorTap(Interactable interactable)
	{
	}

	public void OnDragCharacterExit (Interactable interactable)
	{

	}

	public void OnDragCharacterOver(Interactable interactable)
	{
		
	}

	public void OnCharacterCaptured(Interactable interactable)
	{
		characterInFittingRoom = interactable.character;
		isCharacterInside = true;
	}

	public void OnCharacterReleased(Interactable interactable)
	{
		isCharacterInside = false;
		characterInFittingRoom = null;
	}
    #endregion

	#region Curtains

	public void OnCurtainTap()
	{
		if (!isCurtainOpen)
		{
			OpenCurtains();
		}
		else
		{
			CloseCurtains();
		}

		// This runs after the toggle, so it reads the new curtain state.
		characterDetector.enabled = isCurtainOpen;
		touchDetector.enabled = isCurtainOpen && isCharacterInside;
	}

	private void CloseCurtains()
	{
		// Killing the running tween first stops two tweens from fighting over the curtain scale on
		// quick repeated taps.
		if (curtainTweener != null)
		{
			curtainTweener.Kill();
		}
		isCurtainOpen = false;
		curtainTweener =  curtain.DOScaleX(1f, 0.4f).SetEase(Ease.OutBack);

		// When the curtain closes, the tap area is stretched to four times its X scale at x =
		// -0.39; opening moves it to x = 0.39 at normal scale.
		tapDetector.gameObject.transform.localPosition = new Vector3(-0.39f, 0.88f, -0.15f);
		tapDetector.gameObject.transform.localScale = new Vector3(4, 1, 1);
		GameManager.instance.soundKit.PlayClip(SceneSound.instance.openCloseCurtain);
	}

	private void OpenCurtains()
	{
		if (curtainTweener != null)
		{
			curtainTweener.Kill();
		}
		isCurtainOpen = true;
		curtainTweener =  curtain.DOScaleX(0.2f, 0.4f).SetEase(Ease.OutBack);
		
		tapDetector.gameObject.transform.localPosition = new Vector3(0.39f, 0.88f, -0.15f);
		tapDetector.gameObject.transform.localScale = Vector3.one;
		GameManager.instance.soundKit.PlayClip(SceneSound.instance.openCloseCurtain);
	}
	#endregion
}
