/*
 * A capsule machine that ejects one hidden ball per tap. The last child of the balls group is
 * moved into the current room, activated and pushed with a jittered force. The matching preview in
 * balls is hidden and the machine squashes. Reparenting shrinks the group, so the next tap takes
 * the next ball, and taps do nothing once the group is empty.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using DG.Tweening;
using CalviLioKit;

public class Gachapon : MonoBehaviour, IPointerClickHandler {

	public Transform gachaponView;
	public Transform gachaponBallsGroup;
	public GameObject[] balls;

	private bool isBusy;
	private Vector3 ballForce = new Vector3(-100, 150, -100);

	public void OnPointerClick(PointerEventData eventData)
	{
		if (isBusy) {
			return;
		}

		if (gachaponBallsGroup.childCount > 0)
		{
			isBusy = true;

			GameManager.instance.soundKit.PlayClip(SceneSound.instance.GenericButton, SoundKitChannel.SFX_CHANNEL);
			EffectsController.instance.ShowTapParticles(eventData.position);

			// balls is indexed by the remaining count, so it needs at least as many entries as the
			// group has children; with 3 children left, balls[2] is hidden.
			balls[gachaponBallsGroup.childCount - 1].SetActive(false);
			gachaponView.localScale = new Vector3(1.2f, 0.8f, 1.2f);
			gachaponView.DOScale(Vector3.one, 0.7f).SetEase(Ease.OutElastic).OnComplete(() =>
			{
				isBusy = false;
			});

			Interactable lastBall = gachaponBallsGroup.GetChild(gachaponBallsGroup.childCount - 1).GetComponent<Interactable>();

			lastBall.transform.SetParent(SceneController.instance.GetActualRoom().interactablesGroup);
			lastBall.transform.localScale = Vector3.one;
			lastBall.rigidbody.velocity = Vector3.zero;
			lastBall.gameObject.SetActive(true);

			// Each axis gets ±10, so the force ranges from (-110, 140, -110) to (-90, 160, -90).
			Vector3 finalForce = ballForce + new Vector3(UnityEngine.Random.Range(-10f, 10f), UnityEngine.Random.Range(-10f, 10f), UnityEngine.Random.Range(-10f, 10f));
			lastBall.rigidbody.AddForce(finalForce);
		}
	}

	void Start()
	{
		for (int i = 0; i < gachaponBallsGroup.childCount; i++)
		{
			gachaponBallsGroup.GetChild(i).gameObject.SetActive(false);
		}
	}
}
