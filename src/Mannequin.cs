/*
 * Dresses a mannequin at start. One outfit index and one item index are drawn at random, and only
 * that outfit's mannequin group is shown. In that outfit, the child at the item index is activated
 * in the top, bottom and sleeve groups, and in the leg groups if they are set.
 */
using UnityEngine;

[System.Serializable]
public class MannequinOutfit{
	public Transform mannequinGroup;
	public Transform topGroup;
	public Transform bottomGroup;
	public Transform sleeveLGroup;
	public Transform sleeveRGroup;
	public Transform legUpLGroup;
	public Transform legUpRGroup;
	public Transform legDwLGroup;
	public Transform legDwRGroup;
}

public class Mannequin : MonoBehaviour {
	public MannequinOutfit[] outfits; 
	
	public void Start () {
		// Range(0, 2) gives 0 or 1 and Range(0, 5) gives 0 to 4. Only the first two outfits can be
		// chosen, and each part group used needs at least five children.
		int outfitRandom = UnityEngine.Random.Range(0,2);
		
		int itemRandom = UnityEngine.Random.Range(0,5);
		
		for (int i = 0; i < outfits.Length; i++)
		{
			outfits[i].mannequinGroup.gameObject.SetActive(i == outfitRandom);

			outfits[outfitRandom].topGroup.GetChild(itemRandom).gameObject.SetActive(true);
			outfits[outfitRandom].bottomGroup.GetChild(itemRandom).gameObject.SetActive(true);
			outfits[outfitRandom].sleeveLGroup.GetChild(itemRandom).gameObject.SetActive(true); 
			outfits[outfitRandom].sleeveRGroup.GetChild(itemRandom).gameObject.SetActive(true);
			
			// Only legUpLGroup is checked; when it is set, the other three leg groups are used as
			// well.
			if (outfits[outfitRandom].legUpLGroup != null){
				outfits[outfitRandom].legUpLGroup.GetChild(itemRandom).gameObject.SetActive(true);
				outfits[outfitRandom].legUpRGroup.GetChild(itemRandom).gameObject.SetActive(true);
				outfits[outfitRandom].legDwLGroup.GetChild(itemRandom).gameObject.SetActive(true);
				outfits[outfitRandom].legDwRGroup.GetChild(itemRandom).gameObject.SetActive(true);
			}
		}
	}
}
