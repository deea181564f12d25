using UnityEngine;

/// <summary>
/// Asks a question for an adult before a purchase: a multiplication whose product is one of the
/// choices shown on the answer buttons. Each answer button calls OnAnswerTap with its index.
/// </summary>
public class ParentalGate : MonoBehaviour
{
    public string title { get; private set; }

    /// <summary>
    /// Written like "6 x 7".
    /// </summary>
    public string question { get; private set; }

    /// <summary>
    /// The numbers on the answer buttons, by button index. Exactly one is the product.
    /// </summary>
    public int[] choices { get; private set; } = new int[3];

    int answer;
    System.Action onPassed;

    /// <summary>
    /// onPassed runs only if the next answer is right.
    /// </summary>
    public void Show(string title, System.Action onPassed)
    {
        this.title = title;
        int a = Random.Range(2, 10);
        int b = Random.Range(2, 10);
        answer = a * b;
        question = a + " x " + b;
        // The wrong choices, a above and b below the product, differ from it and from each other.
        int right = Random.Range(0, 3);
        choices[right] = answer;
        choices[(right + 1) % 3] = answer + a;
        choices[(right + 2) % 3] = answer - b;
        SetShown(true);
        this.onPassed = onPassed;
    }

    /// <summary>
    /// Any answer hides the gate. Only the right one calls back.
    /// </summary>
    public void OnAnswerTap(int choice)
    {
        if (!gameObject.activeSelf)
        {
            return;
        }
        System.Action passed = onPassed;
        SetShown(false);
        if (choices[choice] == answer)
        {
            GameManager.instance.soundKit.PlayClip(SceneSound.instance.ParentalGateSuccess);
            if (passed != null)
            {
                passed();
            }
        }
        else
        {
            GameManager.instance.soundKit.PlayClip(SceneSound.instance.ParentalGateWrongButton);
        }
    }

    void SetShown(bool isShown)
    {
        onPassed = null;
        gameObject.SetActive(isShown);
        if (UIController.instance != null)
        {
            UIController.instance.UpdateCameraBlur();
        }
    }
}
