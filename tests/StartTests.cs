/*
 * Follows the game from the title into play, and the first drop of a disposable item into a bin.
 * The first test records the state on each gameStateChanged event, so the order of states can be
 * compared as a list. The second test compares the item's position with where it started, both
 * after it respawns and after it falls.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

/// <summary>
/// The start from the title to play, and the first drag and drop: an item into a bin.
/// </summary>
public class StartTests
{
    static void AssertNear(Vector3 expected, Vector3 actual, float tolerance = 0.01f)
    {
        // Passes only when the distance is strictly under the tolerance; the message shows both
        // vectors.
        Assert.True(Vector3.Distance(expected, actual) < tolerance, "expected " + expected + " but was " + actual);
    }

    [Fact]
    public void StartGoesFromTheTitleThroughTheIntroToPlaying()
    {
        // Built with the default argument rather than false, and never Played, so the title stays
        // up; one Step runs the first frame.
        SceneBuilder scene = SceneBuilder.BuildStart();
        List<GameState> states = new List<GameState>();
        scene.gameManager.gameStateChanged += () => states.Add(scene.gameManager.gameState);
        Host.Step();

        Assert.Equal(GameState.GameTitle, scene.gameManager.gameState);
        Assert.True(scene.title.gameObject.activeSelf);
        Assert.False(scene.touchRaycaster.enabled);
        // Before Playing a tap on a touch detector or a street arrow reaches nothing.
        Assert.False(Host.Tap(SceneBuilder.Find("Enter3")) || Host.Tap(SceneBuilder.Find("StreetRight")));
        Assert.True(scene.sceneController.actualDepth == 0 && scene.sceneController.actualRoom == 3);

        Assert.True(Host.Tap(SceneBuilder.Find("Play")));
        // One tap on Play raises both Starting and Intro before it returns.
        Assert.Equal(new[] { GameState.Starting, GameState.Intro }, states);
        Assert.False(scene.title.gameObject.activeSelf);
        Assert.True(scene.gameUI.introBars.activeSelf);

        // The intro is over within 6.2 s: Playing is recorded, and touches reach the scene again.
        Host.Wait(6.2f);
        Assert.Equal(new[] { GameState.Starting, GameState.Intro, GameState.Playing }, states);
        Assert.True(scene.touchRaycaster.enabled);
        Assert.False(scene.gameUI.introBars.activeSelf);
        // Only the start room's outdoor depth button shows its arrow and is free.
        Assert.True(SceneBuilder.Find("Enter3Arrow").activeSelf);
        Host.Tap(SceneBuilder.Find("Exit3"));
        Assert.Equal(GameState.Playing, scene.gameManager.gameState);
        // After the Exit3 tap the camera is at (0, 5, -17), pitched 22 degrees about x.
        AssertNear(new Vector3(0f, 5f, -17f), scene.mainCamera.transform.position);
        AssertNear(new Vector3(22f, 0f, 0f), scene.mainCamera.transform.eulerAngles);

        // One parent and one kid sit on the receivers that Introduction gave them.
        Assert.True(scene.bench.isSomeoneCaptured);
        Assert.True(scene.kidBench.isSomeoneCaptured);
        Assert.True(scene.father.GetCaptor() == scene.bench || scene.mother.GetCaptor() == scene.bench);
        Assert.True(scene.son.GetCaptor() == scene.kidBench || scene.daughter.GetCaptor() == scene.kidBench);
    }

    [Fact]
    public void DraggedItemIsTakenByTheBinAndRespawnsOrFallsToTheFloor()
    {
        SceneBuilder scene = SceneBuilder.BuildStart(false);
        Transform room = scene.outdoorRooms[3].transform;
        Interactable can = scene.MakeInteractable("Can", room, new Vector3(3f, 0f, 2f), new Vector3(0.3f, 0.4f, 0.3f));
        // The disposable keeps its default respawn setting, which is why the can comes back after
        // the bin.
        can.gameObject.AddComponent<InteractableDisposable>();
        Trash trash = scene.MakeBin("Bin", room, new Vector3(1.5f, 0f, 3f), false);
        scene.Play();
        Vector3 start = can.transform.position;

        Host.Drag(SceneBuilder.TouchTarget(can.gameObject), trash.gameObject);
        Host.Step();
        // The bin takes the can on the step after the drop, marking it busy, and hides its view by
        // 0.25 s.
        Assert.True(can.GetBusy());
        Host.Wait(0.25f);
        Assert.False(can.view.activeSelf);

        Host.Wait(1.2f);
        Assert.True(can.view.activeSelf);
        Assert.False(can.GetBusy());
        // About 1.45 s after the drop the can is shown at its start position, at full scale, and
        // is free.
        AssertNear(start, can.transform.position);
        AssertNear(Vector3.one, can.view.transform.localScale);

        // Screen point (200, 500) is not over the bin, so the can stays in the air (above y 0.5)
        // and then falls, resting at y 0 within 3 s.
        Host.Drag(SceneBuilder.TouchTarget(can.gameObject), new Vector2(200f, 500f));
        Assert.True(can.transform.position.y > 0.5f);
        Host.Wait(3f);
        Assert.True(Mathf.Abs(can.transform.position.y) < 0.01f, "rests on the floor at " + can.transform.position);
        Assert.True(can.rigidbody.velocity.magnitude < 0.01f);
        Assert.True(can.gameObject.activeSelf);
    }
}
