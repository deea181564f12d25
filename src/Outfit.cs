/*
 * Describes one outfit variant: its type, its body part, and transforms for sleeves, head, upper
 * body, pelvis and leg segments, all assigned in the editor.
 */
using UnityEngine;

public class Outfit : MonoBehaviour
{
    public OutfitType outfitType;
    public CharacterBodyPart bodyPart;
    public Transform sleeveLeft;
    public Transform sleeveRight;
    public Transform head;
    public Transform bodyUp;
    public Transform pelvis;
    public Transform legUpLeft;
    public Transform legUpRight;
    public Transform legDownLeft;
    public Transform legDownRight;
}
