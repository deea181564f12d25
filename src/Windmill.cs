/*
 * Sways the object around Z by up to 10 degrees, one full cycle every 2π seconds.
 */
using UnityEngine;

public class Windmill : MonoBehaviour
{
	private float Timing;

	private void Update()
	{
		this.Timing += Time.deltaTime;
		base.transform.localRotation = Quaternion.Euler(new Vector3(0f, 0f, Mathf.Sin(this.Timing) * 10f));
	}
}
