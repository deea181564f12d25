using UnityEngine;
using CalviLioKit;

/// <summary>
/// Holds the game state and the kit services, which sit as components on the same object.
/// </summary>
public class GameManager : Singleton<GameManager>
{
    public SoundKit soundKit { get; private set; }
    public StoreKit storeKit { get; private set; }
    public AnalyticsKit analyticsKit { get; private set; }
    public AppDefinition appDefinition { get; private set; }

    /// <summary>
    /// Starts at GameTitle and changes only through SetGameState.
    /// </summary>
    public GameState gameState { get; private set; } = GameState.GameTitle;

    /// <summary>
    /// Raised after each change of gameState. Handlers read the new value from gameState.
    /// </summary>
    public event System.Action gameStateChanged;

    /// <summary>
    /// Setting the current state again changes nothing and raises nothing.
    /// </summary>
    public void SetGameState(GameState newState)
    {
        if (newState == gameState)
        {
            return;
        }
        gameState = newState;
        if (gameStateChanged != null)
        {
            gameStateChanged();
        }
    }

    void OnStorePurchaseSuccess()
    {
        appDefinition.isFullVersion = true;
    }

    /// <summary>
    /// Subscribes to the store here, so the full version is set before the handlers that the game
    /// adds in Start run.
    /// </summary>
    void Awake()
    {
        soundKit = GetComponent<SoundKit>();
        storeKit = GetComponent<StoreKit>();
        analyticsKit = GetComponent<AnalyticsKit>();
        appDefinition = GetComponent<AppDefinition>();
        storeKit.onStorePurchaseSuccess += OnStorePurchaseSuccess;
    }
}
