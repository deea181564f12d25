/*
 * Dresses a kids' mannequin in one random outfit at start.
 */
using System;
using UnityEngine;

public class MannequinKids : MonoBehaviour
{
	public Transform hatGroup;

	public Transform topGroup;

	public Transform sleeveLGroup;

	public Transform sleeveRGroup;

	public Transform bottomGroup;

	public void Start()
	{
		// Integer Range excludes the maximum, so index is 0 to 4 and each group needs at least
		// five children; one shared index keeps hat, top, sleeves and bottom matching.
		int index = UnityEngine.Random.Range(0, 5);
		this.hatGroup.GetChild(index).gameObject.SetActive(true);
		this.topGroup.GetChild(index).gameObject.SetActive(true);
		this.sleeveLGroup.GetChild(index).gameObject.SetActive(true);
		this.sleeveRGroup.GetChild(index).gameObject.SetActive(true);
		if (this.bottomGroup != null)
		{
			this.bottomGroup.GetChild(index).gameObject.SetActive(true);
		}
	}
}
