/*
 * Builds the start scene with SceneBuilder, then drives it only through Host touches, frame steps
 * and waits, and checks the character dock and the full-version purchase through the resulting
 * scene state. Play must run first in each test because it sets the field b, which every helper
 * reads. TapAndWait asserts that a click was delivered, so a tap that reaches no click handler
 * fails the test. Swipe leaves the finger down, so its callers finish with more moves and Release.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using UnityStandardAssets.ImageEffects;
using Xunit;

/// <summary>
/// The character dock and buying the full version, driven through touches, frames
/// and the scene's buttons.
/// </summary>
public class DockAndPurchaseTests
{
    /// <summary>
    /// Set by Play; null until then, so the helpers fail if Play has not run.
    /// </summary>
    SceneBuilder b;

    /// <summary>
    /// Builds the start scene with what add puts in it, loads it, taps Play and waits for Playing.
    /// </summary>
    void Play(Action<SceneBuilder> add = null)
    {
        b = SceneBuilder.BuildStart(false);
        // Runs before Play, so whatever it adds is already in the scene when it loads.
        add?.Invoke(b);
        b.Play();
        // Precondition for every test: each assertion that follows assumes the game is already in
        // the Playing state.
        Assert.Equal(GameState.Playing, b.gameManager.gameState);
    }

    /// <summary>
    /// A character starting in outdoor room 2, with its dock button.
    /// </summary>
    static void Extra(SceneBuilder s, string name, bool free = true)
    {
        // Placed under the father's parent at the origin; the starting room set next is what
        // decides where it ends up, and the first dock test checks that a locked one stays
        // parented to outdoor room 2.
        Character c = s.MakeCharacter(name, CharacterType.Adult_Male, s.father.transform.parent, Vector3.zero);
        c.GetComponent<CharacterStartingConditions>().startingRoom = s.outdoorRooms[2];
        // With free false the character is locked: it gets no dock button until the full version
        // is bought, which the purchase tests rely on.
        s.MakeDockButton(c, free);
    }

    static void Extras(SceneBuilder s)
    {
        for (int i = 0; i < 3; i++)
        {
            Extra(s, "Extra" + i);
        }
    }

    static Character CharacterNamed(string name) => SceneBuilder.Find(name).GetComponent<Character>();

    /// <summary>
    /// A character is touched through its selection button's touch detector, not through its own
    /// object.
    /// </summary>
    static GameObject Touch(Character c) => c.selectionButton.touchDetector.gameObject;

    /// <summary>
    /// Treats a child named after the clip under the game manager as proof that the clip was
    /// played.
    /// </summary>
    bool Played(string clip) => b.gameManager.transform.Find(clip) != null;

    float Slide => b.dockSlider.dockTransform.localPosition.y;

    float Group => b.dock.charactersGroup.localPosition.x;

    void TapAndWait(GameObject target, float seconds = 1f)
    {
        // Host.Tap returns true only when a pointer-click handler received the click, so this also
        // checks that the target was hittable.
        Assert.True(Host.Tap(target));
        Host.Wait(seconds);
    }

    void WalkRight()
    {
        TapAndWait(SceneBuilder.Find("StreetRight"), 1.5f);
    }

    /// <summary>
    /// Presses on the object and moves the finger by the offset in steps, a frame after each.
    /// </summary>
    static Vector2 Swipe(GameObject from, Vector2 by, int steps = 10)
    {
        Vector2 start = Host.ScreenPoint(from);
        Host.Press(from);
        for (int i = 1; i <= steps; i++)
        {
            // Offset grows linearly: with by (-300, 0) and 10 steps the finger moves 30 px per
            // step. The first move is at least 10 px from the press, so the drag begins on step
            // one.
            Host.MoveTo(start + by * i / steps);
            Host.Step();
        }
        return start + by;
    }

    void AssertRaised(Character c)
    {
        Assert.True(c.selectionButton.gameObject.activeSelf);
        // A raised dock character is parented under its button's view.
        Assert.Same(c.selectionButton.view, c.transform.parent);
        // 0.2 is the raised height; a closed dock leaves the view at -1.3, as the first test
        // checks.
        Assert.Equal(0.2f, c.selectionButton.view.localPosition.y, 3);
    }

    [Fact]
    public void Dock_TapOpensWithTheAbsentCharactersAndTapCloses()
    {
        Play(s => { Extra(s, "Grandpa"); Extra(s, "Locked", false); });
        Character grandpa = CharacterNamed("Grandpa"), locked = CharacterNamed("Locked");

        Assert.True(Host.Tap(b.dockSlider.gameObject));
        Assert.True(Played("OpenWindow"));
        Host.Wait(1f);
        Assert.True(b.dockSlider.dockOpened);
        // 0.83 is the dock's open local height, and 0 is its closed height.
        Assert.Equal(0.83f, Slide, 3);
        AssertRaised(grandpa);
        foreach (Character here in new[] { b.father, b.mother, b.son, b.daughter, locked })
        {
            Assert.False(here.selectionButton.gameObject.activeSelf);
        }
        // A locked character gets no button, so it stays in its starting room.
        Assert.Same(b.outdoorRooms[2].transform, locked.transform.parent);

        TapAndWait(b.dockSlider.gameObject);
        Assert.False(b.dockSlider.dockOpened);
        Assert.Equal(0f, Slide, 3);
        Assert.Equal(-1.3f, grandpa.selectionButton.view.localPosition.y, 3);
    }

    [Fact]
    public void Dock_SliderDraggedUpOpensAndDownCloses()
    {
        Play();
        GameObject handle = b.dockSlider.gameObject;
        // Starts closed, so dragging down leaves the dock closed, dragging up opens it and
        // dragging down again closes it.
        foreach ((float dy, bool open) in new[] { (-60f, false), (60f, true), (-60f, false) })
        {
            // Six steps over 60 px give 10 px moves; 10² = 100 reaches the 100 threshold in
            // Host.MoveTo, so the drag begins on the first move.
            Host.Drag(handle, Host.ScreenPoint(handle) + new Vector2(0f, dy), 6);
            Host.Wait(1f);
            Assert.Equal(open, b.dockSlider.dockOpened);
            Assert.Equal(open ? 0.83f : 0f, Slide, 3);
        }

        // Pulled up past its limit the drag ends and opens the dock: coming back down changes nothing.
        Host.Wait(1f);
        Vector2 top = Swipe(handle, new Vector2(0f, 400f));
        Assert.True(b.dockSlider.dockOpened);
        Host.MoveTo(top - new Vector2(0f, 600f));
        Host.Step();
        Host.Release();
        Host.Wait(1f);
        Assert.True(b.dockSlider.dockOpened);
        Assert.Equal(0.83f, Slide, 3);
    }

    [Fact]
    public void Dock_ScrollsPastFiveButtonsSnapsToSlotsAndArrowsScroll()
    {
        Play(Extras);
        Character extra = CharacterNamed("Extra2");
        GameObject left = b.dock.leftCharacterArrow, right = b.dock.rightCharacterArrow;

        // Three buttons do not scroll.
        TapAndWait(b.dockSlider.gameObject);
        Swipe(Touch(extra), new Vector2(-300f, 0f));
        Host.Release();
        Host.Wait(1f);
        // With only three buttons the group stays at 0 even after a 300 px swipe.
        Assert.Equal(0f, Group, 3);
        Assert.False(left.activeSelf || right.activeSelf);

        // Seven buttons: slots -2.1 to 2.1, the outer ones past the edges.
        WalkRight();
        TapAndWait(b.dockSlider.gameObject);
        Assert.True(left.activeSelf && right.activeSelf);
        Assert.Equal(3f, extra.selectionButton.view.localPosition.x, 3);

        // One slot is 0.7: the right arrow shifts the group from 0 to -0.7, which is its lower
        // bound, so the right arrow hides.
        TapAndWait(right);
        Assert.Equal(-0.7f, Group, 3);
        Assert.True(left.activeSelf);
        Assert.False(right.activeSelf);
        Assert.Equal(0f, extra.selectionButton.view.localPosition.x, 3);

        TapAndWait(left);
        // Two left taps go from -0.7 to 0.7, the upper bound, where the left arrow hides.
        TapAndWait(left);
        Assert.Equal(0.7f, Group, 3);
        Assert.False(left.activeSelf);
        Assert.True(right.activeSelf);

        // A short swipe snaps one slot further; a long one to the nearest slot within the bounds.
        Swipe(Touch(b.son), new Vector2(-30f, 0f), 3);
        Host.Release();
        Host.Wait(1f);
        Assert.Equal(0f, Group, 3);

        // Going sideways first disarms the pull, so rising afterwards keeps the character docked.
        Vector2 at = Swipe(Touch(b.son), new Vector2(-300f, 0f));
        Host.MoveTo(at + new Vector2(0f, 150f));
        Host.Step();
        Host.Release();
        Host.Wait(1f);
        // A 300 px swipe from 0 would pass the lower bound, so the group stops at -0.7.
        Assert.Equal(-0.7f, Group, 3);
        Assert.True(b.son.isCharacterInDock);
        AssertRaised(b.son);
    }

    [Fact]
    public void Dock_PullsACharacterIntoTheRoomAndParksItBack()
    {
        Play();
        RoomController room = b.outdoorRooms[4];
        CharacterSelectionButton button = b.mother.selectionButton;
        WalkRight();
        TapAndWait(b.dockSlider.gameObject);
        AssertRaised(b.mother);
        Assert.False(b.effects.smokeParticles.isPlaying);

        // Six 20 px steps upward. After this the character counts as pulled out of the dock and
        // into the current room.
        Vector2 finger = Swipe(Touch(b.mother), new Vector2(0f, 120f), 6);
        Assert.True(b.effects.smokeParticles.isPlaying);
        Assert.Same(room.transform, b.mother.transform.parent);
        Assert.Contains(b.mother, room.RoomCharacters);
        Assert.DoesNotContain(b.mother, b.outdoorRooms[3].RoomCharacters);
        Assert.False(button.gameObject.activeSelf);
        Assert.False(b.mother.isCharacterInDock);
        Vector3 pulled = b.mother.transform.position;
        // The pulled character follows the finger: its screen position must be within 1 px of
        // where the finger is.
        Assert.True(Vector2.Distance(finger, b.mainCamera.WorldToScreenPoint(pulled)) < 1f);
        for (int i = 1; i <= 10; i++)
        {
            // Ten steps of (30, 20) px, 300 px right in all. After release the character must have
            // moved more than one world unit to the right.
            Host.MoveTo(finger + new Vector2(30f * i, 20f * i));
            Host.Step();
        }
        Host.Release();
        Assert.True(b.mother.transform.position.x > pulled.x + 1f);
        Host.Wait(1f);

        // Fifteen-step drag; the last position comes from MoveTo over the dock detector, so the
        // release counts as over it.
        Host.Drag(SceneBuilder.TouchTarget(b.mother.gameObject), SceneBuilder.Find("DockDetector"), 15);
        Assert.True(Played("CloseWindow"));
        Assert.DoesNotContain(b.mother, room.RoomCharacters);
        Assert.True(b.mother.isCharacterInDock);
        Host.Wait(1f);
        AssertRaised(b.mother);
    }

    [Fact]
    public void Purchase_GateAndStoreAnswerUnpaid()
    {
        Button delegateBuy = null;
        Play(s =>
        {
            Extra(s, "Locked", false);
            // Calls the game delegate's buy method directly, without going through the gate; the
            // second store request at the end comes from this button.
            delegateBuy = s.MakeButton("DelegateBuy", s.gameUI.transform, () => s.gameDelegate.OnBuyFullVersionButtonTap());
        });
        BlurOptimized blur = b.mainCamera.GetComponent<BlurOptimized>();
        GameObject buy = SceneBuilder.Find("Buy");
        ParentalGate gate = b.parentalGate;

        foreach (bool right in new[] { false, true })
        {
            Assert.True(Host.Tap(buy));
            Assert.True(gate.gameObject.activeSelf);
            Assert.True(blur.enabled);
            // Multiplies the numbers in the question; for example "3 x 4" gives 12.
            int product = gate.question.Split(" x ").Select(int.Parse).Aggregate((x, y) => x * y);
            // Picks the first choice equal to the product for the right answer, and the first one
            // that differs for the wrong answer. The index names the answer button.
            int answer = Array.FindIndex(gate.choices, c => (c == product) == right);
            Assert.True(Host.Tap(SceneBuilder.Find("GateAnswer" + answer)));
            Assert.False(gate.gameObject.activeSelf);
            Assert.False(blur.enabled);
            // Only the right answer sends a request to the store, so the list is empty after the
            // wrong one.
            Assert.Equal(right ? new[] { "full_version" } : new string[0], b.gameManager.storeKit.requests);
        }
        Assert.True(Host.Tap(delegateBuy.gameObject));
        Assert.Equal(new[] { "full_version", "full_version" }, b.gameManager.storeKit.requests);

        Host.Wait(1f);
        // No success was reported, so a request on its own unlocks nothing and the Buy button
        // stays.
        Assert.False(b.gameManager.appDefinition.isFullVersion);
        Assert.True(buy.activeSelf);
        TapAndWait(b.dockSlider.gameObject);
        Assert.False(CharacterNamed("Locked").selectionButton.gameObject.activeSelf);
    }

    [Fact]
    public void Purchase_ReportedByTheStoreUnlocksTheLockedCharacters()
    {
        Play(s => Extra(s, "Locked", false));
        TapAndWait(b.dockSlider.gameObject);

        // Simulates the store's success callback. Its effects show at once: the full version is
        // set, Buy is hidden and the dock is closed.
        b.gameManager.storeKit.ReportPurchaseSuccess();
        Assert.True(b.gameManager.appDefinition.isFullVersion);
        Assert.False(SceneBuilder.Find("Buy").activeSelf);
        Assert.False(b.dockSlider.dockOpened);
        Host.Wait(1f);

        TapAndWait(b.dockSlider.gameObject);
        AssertRaised(CharacterNamed("Locked"));
    }

    [Fact]
    public void Purchase_BackgroundPausesAndResumes()
    {
        Play();
        GameObject show = SceneBuilder.Find("ShowBuyBackground"), hide = SceneBuilder.Find("HideBuyBackground");
        Image background = b.buyFullVersion.Background;

        TapAndWait(show, 1.4f);
        Assert.Equal(GameState.Paused, b.gameManager.gameState);
        Assert.False(b.touchRaycaster.enabled);
        Assert.True(background.gameObject.activeSelf);
        // After 1.4 s the shown background has faded in to half alpha.
        Assert.Equal(0.5f, background.color.a, 3);

        TapAndWait(hide, 0.1f);
        Assert.Equal(GameState.Playing, b.gameManager.gameState);
        Assert.True(b.touchRaycaster.enabled);
        // Play resumes at once on hide, but the background fades out and stays active for another
        // 0.2 s.
        Assert.True(background.gameObject.activeSelf);
        Host.Wait(0.2f);
        Assert.False(background.gameObject.activeSelf);

        // Shown again during the hiding fade, it stays.
        Host.Tap(show);
        TapAndWait(hide, 0.1f);
        TapAndWait(show, 0.5f);
        // Shown during the hiding fade, it stays active and the game pauses again.
        Assert.True(background.gameObject.activeSelf);
        Assert.Equal(GameState.Paused, b.gameManager.gameState);
    }
}
