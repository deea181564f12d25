/*
 * Cooks dishes for plates sent to a kitchen with two cooking places. Plates wait in an eight-entry
 * array. Each time a plate is added or a place is freed, the first waiting entry is moved to a
 * free place. After one second the plate respawns there with smoke and a sound, and the queue is
 * checked again. PlatesShowcasePlate reports freed places through OnPlateReleased.
 */
using UnityEngine;
using CalviLioKit;
using DG.Tweening;

public class PlatesShowcaseKitchen : MonoBehaviour
{
    private int cookingDish;
    private bool isCooking;

    private PlatesShowcasePlate[] platesQueue = new PlatesShowcasePlate[8];
    private bool firstPlaceEmpty = true;
    private bool secondPlaceEmpty = true;

    /// <summary>
    /// A plate goes into the lowest empty index. When all eight entries are taken, the plate is not
    /// queued at all.
    /// </summary>
    public void AddPlateToQueue(PlatesShowcasePlate newPlate)
    {
        for (int i = 0; i < platesQueue.Length; i++)
        {
            if (platesQueue[i] == null)
            {
                platesQueue[i] = newPlate;
                CheckKitchenQueue();
                break;
            }
        }
    }

    /// <summary>
    /// Any value other than 1 frees the second place.
    /// </summary>
    public void OnPlateReleased(int platePosition)
    {
        if (platePosition == 1)
        {
            firstPlaceEmpty = true;
        }
        else
        {
            secondPlaceEmpty = true;
        }

        CheckKitchenQueue();
    }

    /// <summary>
    /// Only the lowest occupied entry is looked at. If both places are busy, it stays queued until
    /// OnPlateReleased runs again. Because the scan starts at index 0, a plate added later into a
    /// freed low index goes before older ones.
    /// </summary>
    private void CheckKitchenQueue()
    {
        for (int i = 0; i < platesQueue.Length; i++)
        {
            if (platesQueue[i] != null)
            {
                if (firstPlaceEmpty)
                {
                    CookDish(platesQueue[i], 1);
                    platesQueue[i] = null;
                }
                else
                if (secondPlaceEmpty)
                {
                    CookDish(platesQueue[i], 2);
                    platesQueue[i] = null;
                }

                break;
            }
        }
    }

    /// <summary>
    /// Place 1 is 0.5 to the right of the kitchen and place 2 is 0.5 to the left. The place is
    /// marked busy at once, but positionInKitchen is only set when the one-second delay ends.
    /// </summary>
    private void CookDish(PlatesShowcasePlate plate, int position)
    {
        if (position == 1)
        {
            firstPlaceEmpty = false;
            plate.transform.position = transform.position + new Vector3(0.5f, 0, 0);
        }
        else
        if (position == 2)
        {
            secondPlaceEmpty = false;
            plate.transform.position = transform.position - new Vector3(0.5f, 0, 0); ;
        }

        DOTween.Sequence()
            .AppendInterval(1)
            .AppendCallback(() => {
                plate.positionInKitchen = position;
                plate.RespawnInKitchen();
                CheckKitchenQueue();

                EffectsController.instance.ShowSmokeParticles(Camera.main.WorldToScreenPoint(plate.transform.position));
                GameManager.instance.soundKit.PlayClip(SceneSound.instance.finishedCooking);
            });

        GameManager.instance.soundKit.PlayClip(SceneSound.instance.cooking);
    }
}
