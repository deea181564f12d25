using UnityEngine;

/// <summary>
/// The title screen. GameDelegate hides its object directly and shows it through Show.
/// </summary>
public class GameTitleController : MonoBehaviour
{
    public void Show()
    {
        gameObject.SetActive(true);
    }
}
