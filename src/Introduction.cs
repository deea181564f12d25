/*
 * Plays the opening scene. Awake randomly decides which adult starts in which room and which one
 * walks in through the door, and places one kid. Start sets the camera to the scene's starting
 * pose, starts one street pedestrian, freezes the walking adult's physics, hides the dock and
 * starts the music. ShowIntroduction, called when GameDelegate sees the Intro state, runs a 6 s
 * camera move alongside the door, walk and ambiance tweens. When the camera tween completes,
 * EndIntroduction brings back the dock and sets the game state to Playing.
 */
using UnityEngine;
using CalviLioKit;
using DG.Tweening;

public class Introduction : MonoBehaviour {
    public Transform charactersGroup;
    public Transform cameraTransform;
    public Transform doorLeft;
    public Transform doorRight;

    public PedestrianIntro malePedestrian;
    public PedestrianIntro femalePedestrian;

    [Header("Dock")]
    public CharacterSelectionDockSlider dockSlider;

    [Header("Adult Character Starting Conditions")]
    public Character maleAdult;
    public Character femaleAdult;
    /// <summary>
    /// Awake reads indexes 0 and 1 of both arrays, so each needs at least two entries. Entry i of
    /// the positions pairs with entry i of the rooms.
    /// </summary>
    public Vector3[] characterStartingPosition;
    public RoomController[] characterStartingRoom;
    public CaptureCharacter adultReceiver;

    [Header("Kids Characters Starting Conditions")]
    public Character maleKid;
    public Character femaleKid;
    public Vector3 kidStartingPosition;
    public CaptureCharacter kidReceiver;

    /// <summary>
    /// This is the adult who walks in during the intro, chosen in Awake. The other adult receives
    /// adultReceiver as its starting captor.
    /// </summary>
    private Character randomCharacter;

	public void ShowIntroduction()
	{
		GameUIManager.instance.ShowGameIntroBars();
        // Only this tween ends the introduction. The rotation below uses the same 6 s and ease, so
        // both finish together.
        cameraTransform.DOMove(new Vector3(0f, 5f, -17f), 6f).SetEase(Ease.InOutQuad).OnComplete(EndIntroduction);
        cameraTransform.DORotate(new Vector3(22f, 0f, 0f), 6f).SetEase(Ease.InOutQuad);

        // The doors swing open to ±120° in 1 s. After a 1 s delay the tweens below close them over
        // 2 s, so they are shut again at 3 s.
        doorLeft.DORotate(new Vector3(0f, -120f, 0f), 1f).SetEase(Ease.InOutQuad);
        doorRight.DORotate(new Vector3(0f, 120f, 0f), 1f).SetEase(Ease.InOutQuad);
		GameManager.instance.soundKit.PlayClip(SceneSound.instance.enterStore);

        doorLeft.DORotate(new Vector3(0f, 0f, 0f), 2f).SetEase(Ease.InOutQuad).SetDelay(1f);
        doorRight.DORotate(new Vector3(0f, 0f, 0f), 2f).SetEase(Ease.InOutQuad).SetDelay(1f);

        randomCharacter.characterAnimation.ShowAnimation(CharacterAnimation.WALK);
		// SetRelative turns -4.5 into an offset, so the walker moves 4.5 units toward -z in 3 s,
		// finishing as the doors close.
		randomCharacter.transform.DOLocalMoveZ(-4.5f, 3f).SetEase(Ease.Linear).SetRelative().OnComplete(()=>
		{
            RandomCharacterEnd();
		});

		// The ambiance loops on the music channel, starts silent and fades up to 0.3 over 2 s. The
		// source is stored on SceneSound.
		SceneSound.instance.ambianceSource = GameManager.instance.soundKit.PlayClip(SceneSound.instance.backgroundAmbiance, SoundKitChannel.MUSIC_CHANNEL);
		SceneSound.instance.ambianceSource.loop = true;
		SceneSound.instance.ambianceSource.volume = 0f;
		SceneSound.instance.ambianceSource.DOFade(0.3f, 2f);
	}

	public void AnimPedestrian()
	{
		// Random.Range(0, 2) returns 0 or 1, so each pedestrian is chosen half the time.
		if (Random.Range(0, 2) == 1)
		{
			femalePedestrian.StartAnimation();
		}
		else
			malePedestrian.StartAnimation();
	}

    void RandomCharacterEnd()
    {
		// A zero-duration tween that moves local x to 1.4.
		randomCharacter.transform.DOLocalMoveX(1.4f, 0f);
        randomCharacter.characterAnimation.ShowAnimation(CharacterAnimation.IDLE);
		// This undoes the kinematic freeze applied in Start, so after the scripted walk the
		// character is driven by physics again.
		randomCharacter.GetComponent<Rigidbody>().useGravity = true;
		randomCharacter.GetComponent<Rigidbody>().isKinematic = false;
    }

	void EndIntroduction()
	{
		// The steps run in order: hide the bars, show the dock, fade the music to 0.5, set
		// Playing, and only then start the timer through GameDelegate.
		GameUIManager.instance.HideGameIntroBars();
		
		dockSlider.ShowDockAfterIntroduction();
		SceneSound.instance.musicSource.DOFade(0.5f, 0.5f);
		GameManager.instance.SetGameState(GameState.Playing);
		GameDelegate.instance.OnGameStartedAfterIntroduction();
	}

    void Awake()
    {
        // Random.Range(1, 3) returns 1 or 2, an even split. On 1 the male takes room and position
        // 0 plus the adult receiver, while the female takes index 1 and becomes the walker. On 2
        // the roles are mirrored.
        if (Random.Range(1, 3) == 1)
        {
            maleAdult.GetComponent<CharacterStartingConditions>().startingRoom = characterStartingRoom[0];
            maleAdult.transform.position = characterStartingPosition[0];
            femaleAdult.GetComponent<CharacterStartingConditions>().startingRoom = characterStartingRoom[1];
            femaleAdult.transform.position = characterStartingPosition[1];

            maleAdult.GetComponent<CharacterStartingConditions>().startingCaptor = adultReceiver;
            randomCharacter = femaleAdult;
        }
        else
        {
            maleAdult.GetComponent<CharacterStartingConditions>().startingRoom = characterStartingRoom[1];
            maleAdult.transform.position = characterStartingPosition[1];
            femaleAdult.GetComponent<CharacterStartingConditions>().startingRoom = characterStartingRoom[0];
            femaleAdult.transform.position = characterStartingPosition[0];

            femaleAdult.GetComponent<CharacterStartingConditions>().startingCaptor = adultReceiver;
            randomCharacter = maleAdult;
        }

        // The kid moved to kidStartingPosition is always the one that does not get kidReceiver as
        // its captor.
        if (Random.Range(1, 3) == 1)
        {
            maleKid.transform.position = kidStartingPosition;
            femaleKid.GetComponent<CharacterStartingConditions>().startingCaptor = kidReceiver;
        }
        else
        {
            femaleKid.transform.position = kidStartingPosition;
            maleKid.GetComponent<CharacterStartingConditions>().startingCaptor = kidReceiver;
        }
    }

    void Start()
    {
        // Awake has already picked randomCharacter, which Start freezes below.
        cameraTransform.position = SceneController.instance.startingCameraPosition;
        cameraTransform.rotation = Quaternion.Euler(SceneController.instance.startingCameraRotation);

		malePedestrian.gameObject.SetActive(false);
		femalePedestrian.gameObject.SetActive(false);

		AnimPedestrian();

		// Kinematic without gravity lets the scripted tween move the walker until
		// RandomCharacterEnd restores physics.
		randomCharacter.GetComponent<Rigidbody>().useGravity = false;
		randomCharacter.GetComponent<Rigidbody>().isKinematic = true;

		dockSlider.HideDockForIntroduction();
		// Music starts at full volume here, and EndIntroduction later fades it to 0.5.
		SceneSound.instance.musicSource = GameManager.instance.soundKit.PlayClip(SceneSound.instance.backgroundMusic, SoundKitChannel.MUSIC_CHANNEL);
		SceneSound.instance.musicSource.loop = true;
		SceneSound.instance.musicSource.volume = 1f;
    }
}
