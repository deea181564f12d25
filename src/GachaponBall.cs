/*
 * An opened capsule. Tapping it releases the item it holds into the current room with an upward
 * push, smoke particles and a sound, then hides the capsule itself.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using CalviLioKit;

public class GachaponBall : MonoBehaviour, IPointerClickHandler {

	public Interactable interactableInsideBall;
  
	private Interactable interactable;

	public void OnPointerClick(PointerEventData eventData)
	{
		//show object inside
		if (interactableInsideBall != null)
		{
			interactableInsideBall.gameObject.SetActive(true);
			interactableInsideBall.transform.SetParent(SceneController.instance.GetActualRoom().interactablesGroup);
			interactableInsideBall.transform.localRotation = Quaternion.identity;
			// Random.Range with int arguments excludes the upper bound, so X and Z are whole
			// numbers from -50 to 49, while Y is always 100.
			interactableInsideBall.rigidbody.AddForce(new Vector3(UnityEngine.Random.Range(-50, 50), 100f, UnityEngine.Random.Range(-50, 50)));

			EffectsController.instance.ShowSmokeParticles(eventData.position);
			GameManager.instance.soundKit.PlayClip(SceneSound.instance.OnSmoke);
		}

		//hide capsule itself
		gameObject.SetActive(false);

	}

	void Awake () {
        interactable = GetComponent<Interactable>();
	}

	void Start()
	{
		// The item stays hidden until the capsule is tapped; a capsule with no item just
		// disappears when tapped.
		if (interactableInsideBall != null)
			interactableInsideBall.gameObject.SetActive(false);
	}
}
