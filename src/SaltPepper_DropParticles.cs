/*
 * While dragged, the vessel turns upside down in 0.2 seconds and then repeats an 0.8-second shake
 * loop. Two of the loop's steps end in a particle burst. On drop, every tween is killed, and the
 * vessel returns to zero rotation and position with the particles hidden.
 */
using UnityEngine;
using DG.Tweening;
using CalviLioKit;

public class SaltPepper_DropParticles : MonoBehaviour, IWhileDragAndDropEvents
{
    public GameObject Particles;
    public Transform VesselView;

    public void OnDrag()
    {
        VesselView.DOKill();

        VesselView.DOLocalRotate(new Vector3(0, 0, 180), 0.2f).OnComplete(StartJump);

        Particles.SetActive(true);
    }

    public void OnDrop(bool isCaptured)
    {
        // DOKill also removes delayed tweens that are still pending, which is what breaks the
        // StartJump loop.
        VesselView.DOKill();

        VesselView.DOLocalRotate(Vector3.zero, 0.2f);
        VesselView.DOLocalMove(Vector3.zero, 0.2f);

        Particles.SetActive(false);
    }

    private void PlayParticles()
    {
        Particles.GetComponent<ParticleSystem>().Play();
    }

    /// <summary>
    /// Four 0.2-second steps at delays 0, 0.2, 0.4 and 0.6 move the vessel between y 0.65 and 0.5.
    /// Each drop to 0.5 plays the particles, and the last rotation tween calls StartJump again.
    /// </summary>
    private void StartJump()
    {
        VesselView.DOLocalMoveY(0.65f, 0.2f).SetEase(Ease.OutExpo);
        VesselView.DOLocalRotate(new Vector3(0, 0, 180), 0.2f);

        VesselView.DOLocalMoveY(0.5f, 0.2f).SetDelay(0.2f).SetEase(Ease.InExpo).OnComplete(PlayParticles);
        VesselView.DOLocalRotate(new Vector3(0, -20, 170), 0.2f).SetDelay(0.2f);

        VesselView.DOLocalMoveY(0.65f, 0.2f).SetDelay(0.4f).SetEase(Ease.OutExpo);
        VesselView.DOLocalRotate(new Vector3(0, 0, 180), 0.2f).SetDelay(0.4f);

        VesselView.DOLocalMoveY(0.5f, 0.2f).SetDelay(0.6f).SetEase(Ease.InExpo).OnComplete(PlayParticles);
        VesselView.DOLocalRotate(new Vector3(0, 20, 190), 0.2f).SetDelay(0.6f).OnComplete(StartJump);
    }

    private void Start()
    {
        Particles.SetActive(false);
    }
}
