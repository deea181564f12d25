/*
 * Manages one room at a given depth. OnChangeDepth animates the facade and the doors, which rotate
 * or slide. OnRoomEntered shows the room, resets facade and doors to closed, fades its audio in
 * and restores its characters. OnRoomExited hides it and fades the audio out. The room also keeps
 * the lists of characters and audio sources that belong to it. Room 3 at depth 0 is special:
 * characters of room 3 at depth 1 count as present there, both for restoring and for membership
 * checks.
 */
using UnityEngine;
using System.Collections.Generic;
using DG.Tweening;

public class RoomController : MonoBehaviour 
{
    [Header("Entrance Animation")]
    [Space(12f)]
    public Transform facadeGroup;
    /// <summary>
    /// The value means degrees when the doors rotate, and a local x target when changeDoorsMovement
    /// slides them. For example, the default 115 slides door 0 to x -115 and door 1 to x 115.
    /// </summary>
    public float doorsRotation = 115f;
    public Transform[] doors;
    public bool changeDoorsRotation;
    public bool changeDoorsMovement;
    public bool closeDoorsAfterEntered;

    [Header("Room Information")]
    [Space(12f)]
    public int RoomNumber;
    public int RoomDepth;

    public ILocationEntrance locationEntrance;
    
    [HideInInspector]
    public List<Character> RoomCharacters = new List<Character>();
    public List<AudioSource> RoomAudioSources =new List<AudioSource>();
    
    /// <summary>
    /// Awake sets this to the child named "Interactables". It is null if there is no such child.
    /// </summary>
    public Transform interactablesGroup
    {
        get;
        private set;
    }

    private Vector3[] doorsOriginalPosition;

    /// <summary>
    /// A depth of 1 opens the entrance; any other depth snaps it open and animates it closed. The
    /// sliding branches index doors[0] and doors[1] without checking the length, so
    /// changeDoorsMovement needs at least two doors.
    /// </summary>
    public void OnChangeDepth(int newDepth)
    {
        if (newDepth == 1)
        {
            if (facadeGroup != null)
            {
                // The facade rises to y 4.7 after a 0.5 s delay, while the doors move with no
                // delay.
                facadeGroup.DOLocalMoveY(4.7f, 0.5f).SetDelay(0.5f).SetEase(Ease.InOutQuad);
            }

            if (changeDoorsMovement)
            {
                doors[0].DOLocalMoveX(-doorsRotation, 0.5f).SetEase(Ease.InOutQuad);
                doors[1].DOLocalMoveX(doorsRotation, 0.5f).SetEase(Ease.InOutQuad);
            }
            else if (doors.Length > 1)
            {
                doors[0].DOLocalRotate(new Vector3(0f, -doorsRotation, 0f), 0.5f).SetEase(Ease.InOutQuad);
                doors[1].DOLocalRotate(new Vector3(0f, doorsRotation, 0f), 0.5f).SetEase(Ease.InOutQuad);

                if (closeDoorsAfterEntered)
                {
                    // Closing starts 1 s in, so the doors stay fully open for 0.5 s and are shut
                    // again at 1.5 s.
                    doors[0].DOLocalRotate(new Vector3(0f, 0f, 0f), 0.5f).SetDelay(1f).SetEase(Ease.InOutQuad);
                    doors[1].DOLocalRotate(new Vector3(0f, 0f, 0f), 0.5f).SetDelay(1f).SetEase(Ease.InOutQuad);
                }
            }
            else
            {
                // A single door only rotates to +doorsRotation. With no doors, nothing moves.
                if (doors.Length == 1)
                    doors[0].DOLocalRotate(new Vector3(0f, doorsRotation, 0f), 0.5f).SetEase(Ease.InOutQuad);
            }
        }
        else
        {
            if (facadeGroup != null)
            {
                // The facade snaps up to y 4.7 and lowers to 0 over 0.5 s. The door tweens below
                // wait 0.5 s, so they close after the facade is down.
                facadeGroup.localPosition = new Vector3(0f, 4.7f, 7.5f);
                facadeGroup.DOLocalMoveY(0f, 0.5f).SetEase(Ease.InOutQuad);
            }

            if (changeDoorsMovement)
            {
                // Slid doors return to fixed x ±1.6, not to the positions cached in Awake.
                doors[0].DOLocalMoveX(-1.6f, 0.5f).SetDelay(0.5f).SetEase(Ease.InOutQuad);
                doors[1].DOLocalMoveX(1.6f, 0.5f).SetDelay(0.5f).SetEase(Ease.InOutQuad);
            }
            else if (doors.Length > 1)
            {
                doors[0].DOLocalRotate(new Vector3(0f, 0f, 0f), 0.5f).SetDelay(0.5f).SetEase(Ease.InOutQuad);
                doors[1].DOLocalRotate(new Vector3(0f, 0f, 0f), 0.5f).SetDelay(0.5f).SetEase(Ease.InOutQuad);
            }
            else
            {
                if (doors.Length == 1)
                {
                    // A single door snaps open and then closes after the facade.
                    doors[0].localRotation = Quaternion.Euler(new Vector3(0f, doorsRotation, 0f));
                    doors[0].DOLocalRotate(new Vector3(0f, 0f, 0f), 0.5f).SetDelay(0.5f).SetEase(Ease.InOutQuad);
                }
            }
        }
    }

    /// <summary>
    /// The reset values match the closed state that OnChangeDepth animates toward.
    /// </summary>
    public void OnRoomEntered(bool shouldShowCharacters = true)
    {
        gameObject.SetActive(true);

        if (facadeGroup != null)
        {
            facadeGroup.localPosition = new Vector3(0f, 0f, 7.5f);
        }

        if (doors.Length > 1)
        {
            doors[0].localRotation = Quaternion.identity;
            doors[1].localRotation = Quaternion.identity;
        }
        else if (doors.Length == 1)
        {
            doors[0].localRotation = Quaternion.identity;
        }

        // Awake caches positions only for one or two doors. This reset reads indexes 0 and 1, so
        // it needs two.
        if (changeDoorsMovement && doorsOriginalPosition != null)
        {
            doors[0].localPosition = doorsOriginalPosition[0];
            doors[1].localPosition = doorsOriginalPosition[1];
        }

        foreach (AudioSource source in RoomAudioSources)
        {
            source.DOFade(1f, 0.5f);
        }

        if (shouldShowCharacters)
        {
            // In room 3 at depth 0, this room's characters and those of room 3 at depth 1 are
            // restored, whichever room this is. Otherwise a room that is not the current one
            // returns here, after its doors and audio were already reset.
            if (SceneController.instance.actualDepth == 0 && SceneController.instance.actualRoom == 3)
            {
                foreach (Character character in RoomCharacters)
                {
                    character.RestoreCharacterFromDock();
                }

                foreach (Character character in SceneController.instance.GetRoom(3, 1).RoomCharacters)
                {
                    character.RestoreCharacterFromDock();
                }
            }
            else
            {
                if (SceneController.instance.GetActualRoom() != this)
                    return;
                
                foreach (Character character in RoomCharacters)
                {
                    character.RestoreCharacterFromDock();
                }
            }
        }
    }

    public bool CheckIfCharacterIsInRoom(Character character)
    {
        // The same room-3 rule applies here. For example, at depth 0 room 3, a character listed in
        // room (3, 1) counts as present.
        if (SceneController.instance.actualDepth == 0 && SceneController.instance.actualRoom == 3)
        {
            return RoomCharacters.Contains(character) || SceneController.instance.GetRoom(3, 1).RoomCharacters.Contains(character);
        }
        else
        {
            return RoomCharacters.Contains(character);
        }
    }

    public void OnRoomExited()
    {
        gameObject.SetActive(false);

		foreach (AudioSource source in RoomAudioSources)
		{
			// Each source fades to 0 over 0.5 s, matching the fade-in length in OnRoomEntered.
			source.DOFade(0f, 0.5f);
		}
    }

	public void AddAudioSource(AudioSource source)
	{
		// Duplicates are allowed. RemoveAudioSource removes only the first matching entry.
		RoomAudioSources.Add(source);
	}

	public void RemoveAudioSource(AudioSource source)
	{
		RoomAudioSources.Remove(source);
	}

    /// <summary>
    /// The character is reparented under this room and tagged with the room's number and depth.
    /// Joining twice adds a duplicate entry, and each OnCharacterLeft call removes one entry.
    /// </summary>
    public void OnCharacterJoined(Character character)
    {
        character.transform.SetParent(transform);
        character.ActualRoomNumber = RoomNumber;
        character.ActualDepthNumber = RoomDepth;
        RoomCharacters.Add(character);
    }

    public void OnCharacterLeft(Character character)
    {
        RoomCharacters.Remove(character);
    }

    void Awake()
    {
        // OnRoomEntered later reads the cached door positions for two-door rooms that slide.
        interactablesGroup = transform.Find("Interactables");

        if (doors.Length == 2)
        {
            doorsOriginalPosition = new Vector3[2];
            doorsOriginalPosition[0] = doors[0].localPosition;
            doorsOriginalPosition[1] = doors[1].localPosition;
        }
        else if (doors.Length == 1)
        {
            doorsOriginalPosition = new Vector3[1];
            doorsOriginalPosition[0] = doors[0].localPosition;
        }
    }
}
