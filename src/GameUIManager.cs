using UnityEngine;

/// <summary>
/// Shows and hides the HUD pieces and forwards the depth buttons to the SceneController.
/// </summary>
public class GameUIManager : CalviLioKit.Singleton<GameUIManager>
{
    public GameObject introBars;
    public GameObject buyFullVersionButton;
    public GameObject[] titleObjects = new GameObject[0];

    public void ShowGameIntroBars()
    {
        introBars.SetActive(true);
    }

    public void HideGameIntroBars()
    {
        introBars.SetActive(false);
    }

    /// <summary>
    /// Called once the full version is bought.
    /// </summary>
    public void HideBuyFullVersion()
    {
        buyFullVersionButton.SetActive(false);
    }

    public void HideGameTitle()
    {
        foreach (GameObject titleObject in titleObjects)
        {
            titleObject.SetActive(false);
        }
    }

    public void OnTapMoveDepthButton(int depth)
    {
        SceneController.instance.ChangeDepth(depth);
    }
}
