/*
 * Eases the interactable's view child to a start-drag pose when dragging begins, and to an
 * end-drag pose on a drop that is not captured. Each pose is a local position, an Euler rotation
 * and a scale, and each is tweened over 0.2 seconds with OutQuad easing. The three tweens are
 * stored so every new call can kill the running ones first. Start must have run, because it caches
 * the view transform.
 */
using DG.Tweening;
using UnityEngine;

public class ChangeTransformOnDrag : MonoBehaviour, IWhileDragAndDropEvents
{
    [Header ("On Start Drag")]
    [Space (12)]
	public Vector3 PositionOnStartDrag = Vector3.zero;
	public Vector3 RotationOnStartDrag = Vector3.zero;
    public Vector3 ScaleOnStartDrag = Vector3.one;
    [Space (12)]
    [Header ("On End Drag")]
    [Space (12)]
	public Vector3 PositionOnEndDrag = Vector3.zero;
	public Vector3 RotationOnEndDrag = Vector3.zero;
	public Vector3 ScaleOnEndDrag = Vector3.one;
    
    private Interactable interactable;
    private Transform InteractableViewTransform;
    private Tween scaleTween;
    private Tween rotateTween;
    private Tween moveTween;

    /// <summary>
    /// Stops all three pose tweens so a new pose never competes with an older one.
    /// </summary>
    public void RemoveTweeners()
    {
        if (scaleTween != null)
            scaleTween.Kill ();
        if (rotateTween != null)
            rotateTween.Kill ();
        if (moveTween != null)
            moveTween.Kill ();
    }

    public void OnDrag ()
    {
        RemoveTweeners ();

        moveTween = InteractableViewTransform.DOLocalMove (PositionOnStartDrag, .2f).SetEase (Ease.OutQuad);
        rotateTween = InteractableViewTransform.DOLocalRotate (RotationOnStartDrag, .2f).SetEase (Ease.OutQuad);
        scaleTween = InteractableViewTransform.DOScale (ScaleOnStartDrag, .2f).SetEase (Ease.OutQuad);
    }

    public void OnDrop (bool isCaptured)
    {
        RemoveTweeners ();

        // A captured drop gets no end pose; because its tweens were just killed, the view stays
        // wherever the drag tweens had left it.
        if (isCaptured)
            return;

        moveTween = InteractableViewTransform.DOLocalMove (PositionOnEndDrag, .2f).SetEase (Ease.OutQuad);
        rotateTween = InteractableViewTransform.DOLocalRotate (RotationOnEndDrag, .2f).SetEase (Ease.OutQuad);
        scaleTween = InteractableViewTransform.DOScale (ScaleOnEndDrag, .2f).SetEase (Ease.OutQuad);
    }

    private void Start ()
    {
        // The view transform is cached only together with the interactable lookup.
        if (interactable == null)
        {
            interactable = GetComponent<Interactable> ();
            InteractableViewTransform = interactable.view.transform;
        }
    }
}
