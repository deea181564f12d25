/*
 * Implements a tappable button that asks GameUIManager to move to its depth, with a bobbing arrow.
 * A tap is ignored while the button is busy. It becomes busy on a tap or when a location change
 * starts, and is freed only when a transition finishes in the room that owns it. In the intro,
 * paused and title states the arrow is hidden, and its previous visibility is restored on Playing.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using CalviLioKit;

public class DepthButton : MonoBehaviour, IPointerClickHandler {

	public int depth;
	public float AmplitudeZ;
	public Transform Arrow;
	/// <summary>
	/// The arrow's resting z, around which Update bobs it.
	/// </summary>
	private float m_initPosZ;
	private RoomController roomController;
	private bool previousState;
	private bool isBusy = false;
	
	void IPointerClickHandler.OnPointerClick(PointerEventData eventData)
	{
		if(!isBusy)
		{
			isBusy = true;
			Singleton<GameUIManager>.instance.OnTapMoveDepthButton(depth);
		}
		
	}

	void OnGameStateChanged()
	{
		switch (Singleton<GameManager>.instance.gameState)
		{
			case GameState.Intro:
				// Each non-playing state saves the arrow's visibility before hiding it, for
				// Playing to restore.
				previousState = Arrow.gameObject.activeSelf;
				Arrow.gameObject.SetActive(false);
				break;
			case GameState.Paused:
				previousState = Arrow.gameObject.activeSelf;
				Arrow.gameObject.SetActive(false);
				break;
			case GameState.GameTitle:
				previousState = Arrow.gameObject.activeSelf;
				Arrow.gameObject.SetActive(false);
				break;
			case GameState.Playing:
				Arrow.gameObject.SetActive(previousState);
				break;
			default:
				break;
		}
	}
	
	void OnLocationChanging()
    {
        Arrow.gameObject.SetActive(false);
		isBusy = true;
    }

	/// <summary>
	/// Only the owning room's button is re-armed. Buttons in other rooms keep their arrow hidden
	/// and stay busy.
	/// </summary>
	void OnFinishedTransition(){
		if(Singleton<SceneController>.instance.GetActualRoom() == roomController){
			Arrow.gameObject.SetActive(true);
			isBusy = false;
		}
		else{
			Arrow.gameObject.SetActive(false);
		}
	}

	private void Start()
	{
		m_initPosZ = Arrow.localPosition.z;
		roomController = GetComponentInParent<RoomController>();

		Singleton<GameManager>.instance.gameStateChanged += OnGameStateChanged;
		// Applied once immediately so the arrow matches the state that exists at start.
		OnGameStateChanged();
		MessageKit.AddObserver(GameDelegate.kMessageLocationChanged, OnLocationChanging);
		MessageKit.AddObserver(GameDelegate.kMessageLocationFinishedTransition, OnFinishedTransition);
	}

	private void OnDestroy()
	{
		Singleton<GameManager>.instance.gameStateChanged -= OnGameStateChanged;
		MessageKit.RemoveObserver(GameDelegate.kMessageLocationChanged, OnLocationChanging);
		MessageKit.RemoveObserver(GameDelegate.kMessageLocationFinishedTransition, OnFinishedTransition);
	}

	private void Update()
	{
		// Bobs the arrow by AmplitudeZ around its resting z and fixes x and y at 0 and 0.05.
		float posZ = m_initPosZ + AmplitudeZ * Mathf.Sin(6f * Time.time);
		Arrow.localPosition = new Vector3(0, 0.05f, posZ);
	}
}
