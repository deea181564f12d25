/*
 * Acts as the scene-level hub for game flow. PlayGame steps the state to Starting and then Intro.
 * The state handler turns touch raycasting on only for Playing and shows the title or starts the
 * introduction as each state needs. A store purchase-success event hides the buy prompt and
 * unlocks the character dock. Start registers both handlers, caches the Introduction on the same
 * GameObject, and calls the state handler once to apply the current state.
 */
using UnityEngine;
using CalviLioKit;
using UnityEngine.EventSystems;
using UnityStandardAssets.ImageEffects;

public class GameDelegate : Singleton<GameDelegate>
{

    /// <summary>
    /// These are message ids used with MessageKit. kMessageLocationChanged is the one
    /// DeactivateCollidersOnLocationChange observes.
    /// </summary>
    public const int kMessageLocationChanged = 50001;
    public const int kMessageLocationFinishedTransition = 50002;
    
	public GameTitleController GameTitle;
    public Physics2DRaycaster touchRaycaster;
    public BlurOptimized mainCamera;
    public CharacterSelectionDock characterSelectionDock;

    public void PlayGame()
    {
		GameManager.instance.soundKit.PlayClip(SceneSound.instance.GenericButton, SoundKitChannel.SFX_CHANNEL);
		// Two successive state changes happen here. Intro is the one this class acts on, by hiding
		// the title and starting the introduction.
		GameManager.instance.SetGameState(GameState.Starting);
		GameManager.instance.SetGameState(GameState.Intro);
    }

    public void OnGameStartedAfterIntroduction()
    {
        SceneController.instance.StartCountingTime();
    }

    public void OnBuyFullVersionButtonTap()
    {
        GameManager.instance.storeKit.AskToBuy();
    }

    void OnUserBoughtFullVersion()
    {
        GameUIManager.instance.HideBuyFullVersion();
        characterSelectionDock.OnUserBoughtFullVersion();
    }

    void OnGameStateChanged()
    {
        // Intro, GameTitle and Paused all switch touch input off, and only Playing switches it on.
        // Any state without a case leaves the raycaster and title as they were.
        switch (GameManager.instance.gameState)
        {
			case GameState.Intro:
				touchRaycaster.enabled = false;

				GameTitle.gameObject.SetActive(false);
				// This relies on introduction having been assigned in Start.
				introduction.ShowIntroduction();
                break;
            case GameState.GameTitle:
                touchRaycaster.enabled = false;
                GameTitle.Show();
                break;
            case GameState.Playing:
                GameTitle.gameObject.SetActive(false);
                touchRaycaster.enabled = true;
                GameUIManager.instance.HideGameTitle();
                break;
            case GameState.Paused:
                touchRaycaster.enabled = false;
                break;
        }
    }

    /// <summary>
    /// This is assigned in Start, just before the first OnGameStateChanged call.
    /// </summary>
    private Introduction introduction;

    void Start()
    {
        UIController.instance.AddCameraBlur(mainCamera);

        GameManager.instance.gameStateChanged += OnGameStateChanged;
        GameManager.instance.storeKit.onStorePurchaseSuccess += OnUserBoughtFullVersion;

		GameTitle.gameObject.SetActive(false);

		// The component must be cached before the immediate handler call below, because the
		// current state may already be Intro.
		introduction = GetComponent<Introduction>();
        
		OnGameStateChanged();
	}
}
