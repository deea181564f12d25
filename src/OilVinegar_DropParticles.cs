/*
 * Tilts the vessel 45 degrees on z and shows the particles while it is dragged, then on drop turns
 * it to the DropRotataion yaw and hides them. Start hides the particles first.
 */
using UnityEngine;
using DG.Tweening;
using CalviLioKit;

public class OilVinegar_DropParticles : MonoBehaviour, IWhileDragAndDropEvents
{
    public GameObject Particles;
    public Transform VesselView;
    public float DropRotataion;

    public void OnDrag()
    {
        // DOKill stops any running scale tween before the scale is reset to one, so the reset is
        // not overwritten.
        VesselView.DOKill();
        VesselView.localScale = Vector3.one;
        VesselView.DOLocalRotate(new Vector3(0, 0, 45), 0.2f);
        Particles.SetActive(true);
    }

    public void OnDrop(bool isCaptured)
    {
        VesselView.DOKill();
        VesselView.DOLocalRotate(new Vector3(0, DropRotataion, 0), 0.2f);
        Particles.SetActive(false);
    }

    private void Start()
    {
        Particles.SetActive(false);
    }
}
