/*
 * Shows the spray particles only while the spray is being dragged.
 */
using UnityEngine;

public class Spray : MonoBehaviour, IWhileDragAndDropEvents
{
	public GameObject Particles;

	public void OnDrag()
	{
		this.Particles.SetActive(true);
	}

	public void OnDrop(bool isCaptured)
	{
		this.Particles.SetActive(false);
	}

	private void Start()
	{
		this.Particles.SetActive(false);
	}
}
