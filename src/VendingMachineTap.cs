/*
 * The body of a vending machine. When no bottle is waiting and the cluster still has members, a
 * tap squashes the machine, marks a bottle as waiting, enables dragging from the cluster and has
 * the receiver drop the bottle. The receiver clears isBottleWaiting when the bottle is taken,
 * which allows buying again.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using DG.Tweening;
using CalviLioKit;

public class VendingMachineTap : MonoBehaviour, IPointerClickHandler {

	public Transform vendingView;
	
	private DragAndDropFromCluster dragAndDropFromCluster;
	private VendingMachineReceiver vendingMachineReceiver;
	private ReceiverCluster cluster;

	[HideInInspector]
	public bool isBottleWaiting;
	
	private bool isBusy;

	void Start()
	{
		dragAndDropFromCluster = GetComponent<DragAndDropFromCluster>();
		vendingMachineReceiver = transform.parent.GetComponentInChildren<VendingMachineReceiver>();
		cluster = transform.parent.GetComponentInChildren<ReceiverCluster>();
		dragAndDropFromCluster.enabled = false;
	}

	public void OnPointerClick(PointerEventData eventData)
	{
		Debug.Log ("TAP ON VENDING");
		if (isBusy)
		{
			return;
		}

		// isBottleWaiting limits the tray to one bottle at a time, while isBusy only covers the
		// 0.7 s squash.
		if (!isBottleWaiting && cluster.ActualClusterMembers > 0)
		{
			isBusy = true;

			EffectsController.instance.ShowTapParticles(eventData.position);

			vendingView.localScale = new Vector3(1.2f, 0.8f, 1.2f);
			vendingView.DOScale(Vector3.one, 0.7f).SetEase(Ease.OutElastic).OnComplete(() =>
			{
				isBusy = false;
			});

			// This must be set before ReleaseWaterBottle, whose slot count adds one while a bottle
			// is waiting.
			isBottleWaiting = true;
			dragAndDropFromCluster.enabled = true;
			vendingMachineReceiver.ReleaseWaterBottle();

			GameManager.instance.soundKit.PlayClip(SceneSound.instance.vendingMachineHit);
		}
	}
}
