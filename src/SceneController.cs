/*
 * Moves the camera through a row of eight outdoor rooms, each with an indoor room behind it, and
 * keeps only nearby rooms active. ChangeRoom steps sideways and ChangeDepth moves in or out; both
 * pause the game, enter the rooms about to be seen and tween the camera. When a tween completes,
 * HideUnvisibleLocations exits the rest, resumes play and clears isChangingLocation, which blocks
 * further moves until then. The class also fades music by depth, logs the time spent per room and
 * exposes the clothes pools found under it.
 */
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

public class SceneController : CalviLioKit.Singleton<SceneController> {
    /// <summary>
    /// These arrays are indexed by room number. ShowVisibleLocations and HideUnvisibleLocations
    /// hard-code rooms 0 to 7, so both arrays need eight entries.
    /// </summary>
    public RoomController[] outdoorRooms = new RoomController[8];
    public RoomController[] indoorRooms = new RoomController[8];

    public CharacterSelectionDock characterSelectionDock;

    [Header("Starting Location")]
    public int startingRoomNumber;
    public int startingRoomDepth;
    public RoomController[] activeStartingScenes;

    [Header("Starting Camera Position")]
    public Vector3 startingCameraPosition;
    public Vector3 startingCameraRotation;

    /// <summary>
    /// Camera X for room n is n * 14 - 42: room 0 sits at -42, room 3 at 0 and room 7 at 56.
    /// </summary>
    public const float horizontalRoomDistance = 14;
    public const float firstLocationPosition = -42f;

    /// <summary>
    /// Camera Z for depth d is d * depthRoomDistance - 17.2. The usual 7.5 gives -9.7 indoors, and
    /// room 3 uses 8.7, giving -8.5.
    /// </summary>
    public float depthRoomDistance = 7.5f;
    public const float defaultCameraDepth = -17.2f;

    float lastPlayingTimestamp;
    /// <summary>
    /// This is true from the start of a move until HideUnvisibleLocations runs at the end of the
    /// camera tween.
    /// </summary>
    bool isChangingLocation;

    public ClothesPool clothesPool { get; private set; }

    public ClothesPool buttonClothesPool { get; private set; }

    public ButtonHatsPool buttonHatsPool { get; private set; }

    public ClothesStoragePool clothesStoragePool { get; private set; }

    public int actualRoom { get; private set; }

    public int actualDepth { get; private set; }

    public RoomController GetActualRoom() {
        return GetRoom(actualRoom, actualDepth);
    }

    /// <summary>
    /// Depth 0 means outdoor; any other depth reads the indoor array.
    /// </summary>
    public RoomController GetRoom(int roomNumber, int depth) {
        if (depth == 0) {
            return outdoorRooms[roomNumber];
        }

        return indoorRooms[roomNumber];
    }

    public void ChangeRoom(int roomDelta) {
        if (isChangingLocation) {
            return;
        }
        isChangingLocation = true;

        // This runs before the range check, so a rejected move still posts analytics and restarts
        // the timer.
        SavePlayingTimeAnalytics();

        int newRoom;

        newRoom = actualRoom + roomDelta;
        // Only outdoorRooms.Length bounds the move. At an edge the flag is cleared and nothing
        // else changes.
        if (newRoom >= outdoorRooms.Length || newRoom < 0) {
            isChangingLocation = false;
            return;
        }

        actualRoom = newRoom;
        ShowVisibleLocations();

        CalviLioKit.Singleton<GameManager>.instance.SetGameState(GameState.Paused);
        depthRoomDistance = 7.5f;
        if (actualRoom == 3) {
            depthRoomDistance = 8.7f;
        }
        
        // Only the X tween ends the transition. The Z tween also runs for one second so the depth
        // spacing matches the new room.
        Camera.main.transform.DOLocalMoveX((newRoom * horizontalRoomDistance) + firstLocationPosition, 1, false).SetEase(Ease.InOutQuad).OnComplete(() => { HideUnvisibleLocations(); });
        Camera.main.transform.DOLocalMoveZ((actualDepth * depthRoomDistance) + defaultCameraDepth, 1, false).SetEase(Ease.InOutQuad);
        characterSelectionDock.slider.CloseDock(false);
    }

    public void ChangeDepth(int newDepth) {
        if (isChangingLocation) {
            return;
        }
        isChangingLocation = true;

        int oldDepth = actualDepth;
        // The old depth is kept so the music fade runs only on a real change.
        actualDepth = newDepth;

        depthRoomDistance = 7.5f;
        // When entering, room 3 plays a wooden door sound and other rooms play a store sound. When
        // leaving, the door-close sound plays in every room except room 3.
        if (newDepth == 1) {
            if (actualRoom == 3) {
                depthRoomDistance = 8.7f;
                CalviLioKit.Singleton<GameManager>.instance.soundKit.PlayClip(CalviLioKit.Singleton<SceneSound>.instance.openWoodenDoor);
            }
            else {
                CalviLioKit.Singleton<GameManager>.instance.soundKit.PlayClip(CalviLioKit.Singleton<SceneSound>.instance.enterStore);
            }

            if (outdoorRooms[actualRoom].locationEntrance != null) {
                outdoorRooms[actualRoom].locationEntrance.OpenDoor();
            }
        }
        else {
            if (actualRoom == 3) {
                depthRoomDistance = 8.7f;
            }
            else {
                CalviLioKit.Singleton<GameManager>.instance.soundKit.PlayClip(CalviLioKit.Singleton<SceneSound>.instance.closeStoreDoor);
            }

            if (outdoorRooms[actualRoom].locationEntrance != null) {
                outdoorRooms[actualRoom].locationEntrance.CloseDoor();
            }
        }
        ShowVisibleLocations();

        CalviLioKit.Singleton<GameManager>.instance.SetGameState(GameState.Paused);
        // The depth change is reported to the outdoor room with this number, whatever the new
        // depth is.
        GetRoom(actualRoom, 0).OnChangeDepth(newDepth);
        // This tween starts after a 0.33 s delay, and HideUnvisibleLocations and the end of the
        // transition wait for it.
        Camera.main.transform.DOLocalMoveZ((newDepth * depthRoomDistance) + defaultCameraDepth, 1, false).SetEase(Ease.InOutQuad).OnComplete(() => { HideUnvisibleLocations(); }).SetDelay(0.33f);
        characterSelectionDock.slider.CloseDock(false);

        SetBackgroundMusicVolume(oldDepth, newDepth);
    }

    public void StartCountingTime() {
        lastPlayingTimestamp = Time.time;
    }

    void SetBackgroundMusicVolume(int oldDepth, int newDepth) {
        // Room 3 keeps its volumes. Outdoors, music fades to 0.5 and ambiance to 0.3; indoors,
        // music fades to 1 and ambiance to 0, each over 2 s.
        if (oldDepth != newDepth && actualRoom != 3) {
            if (newDepth == 0) {
                CalviLioKit.Singleton<SceneSound>.instance.musicSource.DOFade(0.5f, 2);
                CalviLioKit.Singleton<SceneSound>.instance.ambianceSource.DOFade(0.3f, 2);

            }
            else if (newDepth == 1) {
                CalviLioKit.Singleton<SceneSound>.instance.musicSource.DOFade(1.0f, 2);
                CalviLioKit.Singleton<SceneSound>.instance.ambianceSource.DOFade(0f, 2);
            }
        }
    }
    
    void SavePlayingTimeAnalytics() {
        // This measures the time since the last StartCountingTime or room change. The place is
        // labeled like 2-Outdoor or 5-Indoor.
        float playTime = Time.time - lastPlayingTimestamp;
        lastPlayingTimestamp = Time.time;

        string place = actualRoom.ToString() + "-Indoor";
        if (actualDepth == 0) {
            place = actualRoom.ToString() + "-Outdoor";
        }

		CalviLioKit.Singleton<GameManager>.instance.analyticsKit.Post("TimeSpentInRoom", new Dictionary<string, object>() {
            { "Location", place },
            { "TimeSpent", playTime }
        });
    }

    void ShowVisibleLocations() {
        // Outdoors, the current room is entered fully and its neighbors are entered with false;
        // rooms 0 and 7 have only one neighbor. From rooms 2 to 4, indoor room 3 is also entered
        // with false.
        if (actualDepth == 0) {
            if (actualRoom >= 2 && actualRoom <= 4) {
                indoorRooms[3].OnRoomEntered(false);
            }

            if (actualRoom == 0) {
                outdoorRooms[actualRoom].OnRoomEntered();
                outdoorRooms[actualRoom + 1].OnRoomEntered(false);
            }
            else if (actualRoom == 7) {
                outdoorRooms[actualRoom - 1].OnRoomEntered(false);
                outdoorRooms[actualRoom].OnRoomEntered();
            }
            else {
                outdoorRooms[actualRoom - 1].OnRoomEntered(false);
                outdoorRooms[actualRoom].OnRoomEntered();
                outdoorRooms[actualRoom + 1].OnRoomEntered(false);
            }
        }
        else {
            // Indoors, only the matching indoor room is entered.
            indoorRooms[actualRoom].OnRoomEntered();
        }

        // Signals a location change; LocationGarbageDispatcher rolls for litter on it.
        CalviLioKit.MessageKit.Post(GameDelegate.kMessageLocationChanged);
    }

    void HideUnvisibleLocations() {
        if (actualDepth == 0) {
            // This mirrors ShowVisibleLocations: at room 0, outdoor rooms 2 to 7 and every indoor
            // room exit.
            if (actualRoom == 0) {
                for (int i = 2; i < outdoorRooms.Length; i++) {
                    outdoorRooms[i].OnRoomExited();
                }


                for (int i = 0; i < indoorRooms.Length; i++) {
                    indoorRooms[i].OnRoomExited();
                }
            }
            else if ((actualRoom >= 2 && actualRoom <= 4)) {
                for (int i = 0; i < outdoorRooms.Length; i++) {
                    if (i != actualRoom && i != actualRoom - 1 && i != actualRoom + 1) {
                        outdoorRooms[i].OnRoomExited();
                    }
                }

                for (int i = 0; i < indoorRooms.Length; i++) {
                    if (i != 3) {
                        indoorRooms[i].OnRoomExited();
                    }
                }
            }
            else if (actualRoom == 7) {
                // At room 7, outdoor rooms 0 to 5 exit.
                for (int i = 0; i < outdoorRooms.Length - 2; i++) {
                    outdoorRooms[i].OnRoomExited();
                }


                for (int i = 0; i < indoorRooms.Length; i++) {
                    indoorRooms[i].OnRoomExited();
                }
            }
            else {
                for (int i = 0; i < outdoorRooms.Length; i++) {
                    if (i != actualRoom && i != actualRoom - 1 && i != actualRoom + 1) {
                        outdoorRooms[i].OnRoomExited();
                    }
                }

                for (int i = 0; i < indoorRooms.Length; i++) {
                    indoorRooms[i].OnRoomExited();
                }
            }
        }
        else {
            // Indoors, both branches keep only the current indoor room and exit every outdoor
            // room.
            if (actualRoom == 3) {
                for (int i = 0; i < indoorRooms.Length; i++) {
                    if (i != actualRoom) {
                        indoorRooms[i].OnRoomExited();
                    }
                }

                for (int i = 0; i < outdoorRooms.Length; i++) {
                    outdoorRooms[i].OnRoomExited();
                }
            }
            else {
                for (int i = 0; i < indoorRooms.Length; i++) {
                    if (i != actualRoom) {
                        indoorRooms[i].OnRoomExited();
                    }
                }

                for (int i = 0; i < outdoorRooms.Length; i++) {
                    outdoorRooms[i].OnRoomExited();
                }
            }
        }

        // Play resumes only from Paused; any other state is left as it is.
        if (CalviLioKit.Singleton<GameManager>.instance.gameState == GameState.Paused) {
            CalviLioKit.Singleton<GameManager>.instance.SetGameState(GameState.Playing);
        }

        CalviLioKit.MessageKit.Post(GameDelegate.kMessageLocationFinishedTransition);
        isChangingLocation = false;
    }

    /// <summary>
    /// The two ClothesPool children are found by name because they share a type.
    /// </summary>
    void Awake() {
        clothesPool = transform.Find("ClothesPool").GetComponent<ClothesPool>();
        buttonClothesPool = transform.Find("ButtonClothesPool").GetComponent<ClothesPool>();
		buttonHatsPool = GetComponentInChildren<ButtonHatsPool>();
		clothesStoragePool = GetComponentInChildren<ClothesStoragePool>();

    }

    void Start() {
        actualRoom = startingRoomNumber;
        actualDepth = startingRoomDepth;

        // These are called directly so the start room is set without a camera tween. This also
        // resumes play if paused, posts the transition-finished message and clears the flag.
        ShowVisibleLocations();
        HideUnvisibleLocations();

        // The scenes listed here are entered in full on top of the usual visible set.
        for (int i = 0; i < activeStartingScenes.Length; i++) {
            activeStartingScenes[i].OnRoomEntered();
        }
    }
}
