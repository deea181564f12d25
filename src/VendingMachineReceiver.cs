/*
 * The drop tray of a vending machine, working with VendingMachineTap under the same parent. A tap
 * calls ReleaseWaterBottle, which drops a bottle into the tray, enables dragging it out and
 * refreshes the bottles shown inside. When the cluster reports the bottle released, the tap's
 * waiting flag is cleared so another bottle can be bought.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using DG.Tweening;

public class VendingMachineReceiver : MonoBehaviour, IClusterEvents {

	public Transform[] clusterMembers;
	public Transform rotatedWaterBottle;
	public DragAndDropFromCluster dragAndDropTouchDetector;

	private VendingMachineTap vendingMachineTap;
	private ReceiverCluster cluster;

	void Awake()
	{
		cluster = GetComponent<ReceiverCluster>();
		vendingMachineTap = transform.parent.GetComponentInChildren<VendingMachineTap>();
		// Dragging from the tray stays off until a bottle has been dropped.
		dragAndDropTouchDetector.enabled = false;
		rotatedWaterBottle.gameObject.SetActive (false);
	}

	public void ReleaseWaterBottle()
	{
		SetViewMembers();

		rotatedWaterBottle.localPosition = new Vector3(0.293f, 1, -0.861f);
		rotatedWaterBottle.gameObject.SetActive (true);

		rotatedWaterBottle.DOLocalMoveY(0.436f, 0.6f).SetEase(Ease.OutBounce).SetDelay(0.4f);
		// The sound fires at 0.55 s, during the bottle's fall, which starts after the 0.4 s delay
		// and lasts 0.6 s.
		DOTween.Sequence ().AppendInterval (0.55f).AppendCallback (() => {
			GameManager.instance.soundKit.PlayClip(SceneSound.instance.vendingMachineDrop);
		});
		dragAndDropTouchDetector.enabled = true;
	}

	#region IClusterEvents implementation
	public void OnInteractableCollected (Interactable interactable)
	{
		SetViewMembers();
	}

	public void OnInteractableReleased (Interactable interactable)
	{
		vendingMachineTap.isBottleWaiting = false;
		rotatedWaterBottle.gameObject.SetActive (false);
		dragAndDropTouchDetector.enabled = false;
	}
    #endregion

	void SetViewMembers(int clusterMemberDelta = 0)
	{
		// Empty slots are the cluster's free capacity, plus one while a bottle waits in the tray.
		int totalEmptyMembers = cluster.MaxClusterMembers - cluster.ActualClusterMembers + clusterMemberDelta;

		if (vendingMachineTap.isBottleWaiting)
		{
			totalEmptyMembers ++;
		}

		for (int i = 0; i < clusterMembers.Length; i++)
		{
			// Members up to and including the first empty index get a squash bounce, and members
			// from that index on stay visible. For example, with max 5, actual 3 and a bottle
			// waiting, there are 3 empty slots: members 0-2 are hidden, members 3 onward are
			// shown, and members 0-3 bounce.
			if (i <= totalEmptyMembers)
			{
				clusterMembers[i].gameObject.transform.localScale = new Vector3(1.2f, 0.6f, 1.2f);
				clusterMembers[i].gameObject.transform.DOScale(Vector3.one, 0.3f).SetEase(Ease.OutBack);
			}

			clusterMembers[i].gameObject.SetActive(i >= totalEmptyMembers);
		}
	}

}
