/*
 * Tests dragging, wearing, drinking, refilling and eating by driving a simulated finger over a
 * built scene. A static scene and the last finger position are shared by the helpers: each test
 * rebuilds the scene, and Hold and Slide update the finger so later moves start from it. Slide
 * moves in two steps, waits 10 frames and then nudges by one pixel, since the tests find receivers
 * at the nudge. Probe receivers record exits and drop offers, and sounds are counted as playing
 * AudioSources under the game manager.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static Xunit.Assert;

/// <summary>
/// Drag and drop beyond the first test, hold and wear, feed, drink and refill.
/// </summary>
public class HoldFeedDrinkTests
{
    /// <summary>A layer-13 receiver: counts exits and offers, takes the drop when accept.</summary>
    class Probe : MonoBehaviour, IDragAndDropEvents
    {
        /// <summary>
        /// When true, the probe takes a drop that is offered to it.
        /// </summary>
        public bool accept;
        /// <summary>
        /// Counts of drag exits and of drop offers received.
        /// </summary>
        public int exits, asked;
        public void OnDraggingOver(Interactable item) { }
        public void OnDragExit(Interactable item) { exits++; }
        public bool OnDragEndedOverThis(Interactable item) { asked++; return accept; }
    }

    /// <summary>
    /// Reassigned by each test and used by every helper.
    /// </summary>
    static SceneBuilder scene;
    /// <summary>
    /// The last screen point the finger was moved to.
    /// </summary>
    static Vector2 finger;

    static Interactable Item(string name, float x, float z = -11f)
    {
        // The default z of -11 gives a local z of 1 under the Interactables group.
        return scene.MakeInteractable(name, scene.outdoorRooms[3].transform.Find("Interactables"), new Vector3(x, 0f, z + 12f), Vector3.one * 0.3f);
    }

    /// <summary>A wearable for the hand (1), head (2), body (4), that babies can catch (8).</summary>
    static InteractableWearable Wear(string name, float x, int on)
    {
        InteractableWearable w = Item(name, x).gameObject.AddComponent<InteractableWearable>();
        w.IsWearableOnHand = (on & 1) > 0;
        w.IsWearableOnHead = (on & 2) > 0;
        w.IsWearableOnBody = (on & 4) > 0;
        // Only values above 8 set catching, such as 12 for a body item that babies catch.
        w.babyCanCatchIt = on > 8;
        return w;
    }

    /// <summary>
    /// New characters are placed beside the father, under his parent.
    /// </summary>
    static Character Add(string name, CharacterType type, float x, float z) { return scene.MakeCharacter(name, type, scene.father.transform.parent, new Vector3(x, 0f, z)); }

    /// <summary>
    /// Returns the mother whenever the father is captured, without checking her.
    /// </summary>
    static Character Standing() { return scene.father.IsCaptured ? scene.mother : scene.father; }

    static Vector3 Head(Character c) { return c.HeadPivot.position + Vector3.up * 0.25f; }

    /// <summary>
    /// A missing mouth counts as closed.
    /// </summary>
    static bool Open(Character c) { return c.GetComponent<CharacterAnimationsBase>().Mouth?.activeSelf == true; }

    /// <summary>Holds a dragged item over the point: it rides 6% of the screen above the finger.</summary>
    static Vector2 Aim(Vector3 world) { return (Vector2)Camera.main.WorldToScreenPoint(world) - new Vector2(0f, Screen.height * 0.06f); }

    static void Hold(GameObject touch, Vector2 to)
    {
        Host.Press(touch);
        finger = Host.ScreenPoint(touch);
        Slide(to);
    }

    static void Hold(Component item, Vector3 over) { Hold(SceneBuilder.TouchTarget(item.gameObject), Aim(over)); }

    /// <summary>Moves there, lets the item settle, nudges: the receivers are found at the nudge.</summary>
    static void Slide(Vector2 to)
    {
        // The finger passes a midpoint, reaches the target, and waits 10 frames before a one-pixel
        // nudge that also becomes the new finger position.
        Host.MoveTo((finger + to) / 2f);
        Host.MoveTo(to);
        Host.Step(10);
        Host.MoveTo(finger = to + Vector2.up);
        Host.Step();
    }

    static void Over(Vector3 world) { Slide(Aim(world)); }

    static void Drop(Component item, Vector3 over)
    {
        Hold(item, over);
        Host.Release();
        // Three steps after release let the drop be handled before the asserts.
        Host.Step(3);
    }

    /// <summary>
    /// Only playing sources count, unlike a count of sound objects.
    /// </summary>
    static int Sounds(string clip) { return scene.gameManager.GetComponentsInChildren<AudioSource>().Count(s => s.name == clip && s.isPlaying); }

    static void Near(Vector3 expected, Vector3 actual, float tolerance = 0.01f)
    {
        True(Vector3.Distance(expected, actual) < tolerance, expected + " != " + actual);
    }

    [Fact]
    public void DraggedItemIsOnTopFollowsTheFingerAndGoesToTheFirstTakerOrBack()
    {
        scene = SceneBuilder.BuildStart(false);
        Interactable can = Item("Can", -1f);
        GameObject view = can.transform.Find("View").gameObject, label = scene.Make("Label", view.transform), touch = SceneBuilder.TouchTarget(can.gameObject);
        // Layer 9 is the resting layer, and the label moves to 31 while dragged.
        view.layer = label.layer = 9;
        InteractableDragAndDrop drag = touch.GetComponent<InteractableDragAndDrop>();
        drag.OnDragClip = new AudioClip("CanDrag");
        drag.BackToStartingPositionWhenReleased = true;
        // On the camera's centre line, 4, 7 and 12 from it.
        Probe[] probes = new[] { 4f, 7f, 12f }.Select(d => scene.Make<Probe>("Probe" + d, null, new Vector3(0f, 4.7f, -17f) + Quaternion.Euler(22f, 0f, 0f) * Vector3.forward * d)).ToArray();
        foreach (Probe probe in probes)
        {
            // Each probe gets a 0.6 receiver box.
            SceneBuilder.Receiver(probe.gameObject, Vector3.one * 0.6f);
        }
        // The nearest probe refuses, so the drop must pass to the next one.
        probes[1].accept = probes[2].accept = true;
        scene.Play();
        Vector3 start = can.transform.position;

        // 43.2 is 6% of a 720-pixel height, so holding there puts the can on the centre line at
        // (640, 360).
        Vector2 centre = new Vector2(640f, 360f), under = centre - new Vector2(0f, 43.2f);
        Hold(touch, under);
        Equal(31, label.layer);
        Equal(1, Sounds("CanDrag"));
        True(Vector2.Distance(centre, Camera.main.WorldToScreenPoint(can.transform.position)) < 2f);

        // Far left it stops at the bound, 4.5 left of the camera; the receivers left hear it once.
        Slide(new Vector2(20f, 420f));
        Slide(new Vector2(30f, 420f));
        Equal(-4.5f, can.transform.position.x, 3);
        All(probes, p => Equal(1, p.exits));

        // Dropped there: all hear the exit, the nearest refuses, the next takes it.
        Slide(under);
        Host.Release();
        All(probes, p => Equal(2, p.exits));
        // The refusing probe is asked first, the middle one takes the can, and the farthest is
        // never asked.
        Equal(new[] { 1, 1, 0 }, probes.Select(p => p.asked));
        Equal(9, label.layer);
        Equal(1, Sounds("OnDrop"));
        False(can.GetBusy());

        // Untaken, it jumps back, busy: a drag then does not take it.
        Hold(touch, new Vector2(300f, 300f));
        Host.Release();
        // The can is still returning, so a press now starts no drag.
        Hold(touch, new Vector2(900f, 300f));
        False(drag.IsDragging);
        Host.Release();
        Host.Wait(0.2f);
        Near(start, can.transform.position, 0.05f);

        // A second finger taps the street arrow: the game pauses and the drag ends.
        Hold(touch, new Vector2(300f, 300f));
        SceneBuilder.Find("StreetRight").GetComponent<Button>().onClick.Invoke();
        False(drag.IsDragging);
        Equal(9, label.layer);
        True(can.GetBusy());
    }

    [Fact]
    public void WearablesGoWhereTheRulesAllowAndComeOffByTheirSlot()
    {
        scene = SceneBuilder.BuildStart(false);
        // Using both hands, a second hand item frees the first one.
        scene.mother.isUsingBothHands = scene.father.isUsingBothHands = true;
        foreach (Transform hair in scene.mother.HeadPivot.Find("AdultHairs").Cast<Transform>().Concat(scene.father.HeadPivot.Find("AdultHairs").Cast<Transform>()))
        {
            scene.Make("HideWithHat", hair);
        }
        Character baby = Add("Baby", CharacterType.Baby, -3.8f, -10f), dog = Add("Dog", CharacterType.Dog, 3.8f, -10f);
        // Bits: 1 hand, 2 head, 4 body, 12 body and catchable by babies.
        InteractableWearable ball = Wear("Ball", -3f, 1), bat = Wear("Bat", -2.4f, 1), pack = Wear("Pack", -1.8f, 4), vest = Wear("Vest", 1.8f, 4);
        InteractableWearable dummy = Wear("Dummy", -1.2f, 12), hat = Wear("Hat", -0.6f, 2), cap = Wear("Cap", 0f, 2);
        hat.HideHair = true;
        hat.PositionOnWearingHead = Vector3.up * 0.3f;
        SuperMarketApron market = pack.gameObject.AddComponent<SuperMarketApron>();
        // The apron's original parent is kept so the test can check that it returns there.
        Transform apron = (market.apron = scene.Make<OutfitPart>("Apron", pack.transform.Find("View"))).transform, home = apron.parent;
        scene.Play();
        Character adult = Standing(), seated = adult == scene.father ? scene.mother : scene.father;
        // The HideWithHat marker of the hair shown now, and the head slot used to drag the worn
        // hat.
        GameObject hide = adult.HeadPivot.Find("AdultHairs").Cast<Transform>().Single(h => h.gameObject.activeSelf).Find("HideWithHat").gameObject, slot = adult.HeadTouchDetector.gameObject;
        Interactable item = hat.GetComponent<Interactable>();

        Drop(hat, Head(adult));
        Same(adult.HeadPivot, hat.transform.parent);
        Near(hat.PositionOnWearingHead, hat.transform.localPosition);
        False(item.touchDetector.enabled);
        True(item.rigidbody.isKinematic);
        True(adult.HeadTouchDetector.enabled);
        False(hide.activeSelf);
        // A drag begun on the worn slot goes on with the hat, here onto the dog's head.
        Host.Press(slot);
        Host.MoveTo(finger = Host.ScreenPoint(slot) + new Vector2(0f, 20f));
        True(item.dragAndDrop.IsDragging);
        Null(adult.HeadInteractable);
        True(hide.activeSelf);
        Over(Head(dog));
        Host.Release();
        Same(dog.HeadPivot, hat.transform.parent);
        Drop(cap, Head(dog));
        Same(cap, dog.HeadInteractable);
        // The cap replaces the hat on the dog, and the hat becomes touchable again.
        False(hat.IsWeared);
        True(item.touchDetector.enabled);

        Drop(ball, adult.LeftHandPivot.position);
        Same(adult.LeftHandPivot, ball.transform.parent);
        // Using both hands, the right hand frees the left.
        Drop(bat, adult.RightHandPivot.position);
        Same(adult.RightHandPivot, bat.transform.parent);
        False(ball.IsWeared);
        // Wearing the pack puts its apron on the character's view, and the vest sends it back
        // home.
        Drop(pack, adult.BodyPivot.position);
        Same(adult.characterLook.view, apron.parent);
        Drop(vest, adult.BodyPivot.position);
        False(pack.IsWeared);
        Same(home, apron.parent);
        // What babies can catch is for babies only (from the head); they take nothing else.
        Drop(dummy, adult.BodyPivot.position);
        False(dummy.IsWeared);
        Drop(dummy, baby.BodyPivot.position);
        Same(baby.HeadPivot, dummy.transform.parent);
        Drop(ball, baby.RightHandPivot.position);
        False(ball.IsWeared);
        Drop(ball, dog.RightHandPivot.position);
        False(ball.IsWeared);
        // Seated and not allowed to catch: head items only.
        Drop(ball, seated.LeftHandPivot.position);
        False(ball.IsWeared);
        Drop(hat, Head(seated));
        Same(seated.HeadPivot, hat.transform.parent);
    }

    [Fact]
    public void JugFillsUncoveredCupsAndFacesDrinkAndEatButNotLittleOnes()
    {
        scene = SceneBuilder.BuildStart(false);
        InteractableDrinkable cup = Item("Cup", 0.5f).gameObject.AddComponent<InteractableDrinkable>();
        Transform content = cup.contentGroup = scene.Make("Content", cup.transform.Find("View")).transform;
        // Each public GameObject field gets a child of Content named after it, for example
        // juiceOrangeContent.
        foreach (var field in typeof(InteractableDrinkable).GetFields().Where(f => f.FieldType == typeof(GameObject)))
        {
            field.SetValue(cup, scene.Make(field.Name, content));
        }
        ServingReceiver zone = scene.Make<ServingReceiver>("Zone", cup.transform);
        SceneBuilder.Receiver(zone.gameObject, new Vector3(0.6f, 0.8f, 1f));
        zone.interactable = cup.GetComponent<Interactable>();
        zone.isDrink = true;
        // The shelf keeps only medium slots and starts with the cup stored and covered.
        ReceiverStorable shelf = scene.Make<ReceiverStorable>("Shelf", cup.transform.parent, new Vector3(-1.8f, 0f, 2.6f));
        SceneBuilder.Receiver(shelf.gameObject, Vector3.one * 0.8f);
        shelf.destinationsBooks = shelf.destinationsSmall = shelf.destinationsBig = new Transform[0];
        shelf.destinationsMedium = new[] { shelf.transform };
        shelf.interactablesStoredOnStart = new[] { cup.gameObject.AddComponent<InteractableStorable>() };
        shelf.isCovered = true;
        InteractableServing jug = Item("Jug", -1f).gameObject.AddComponent<InteractableServing>();
        jug.drinkType = DrinkTypes.JuiceOrange;
        jug.ServingRotation = new Vector3(0f, 0f, -60f);
        Interactable bun = Item("Bun", -2f);
        bun.gameObject.AddComponent<InteractableEdible>();
        bun.gameObject.AddComponent<InteractableDisposable>();
        // The toddler sleeps: toddlers do not eat, sleepers do not drink.
        Character[] little = { Add("Baby", CharacterType.Baby, -3.8f, -10f), Add("Dog", CharacterType.Dog, 3.8f, -10f), Add("Toddler", CharacterType.Toddler, 3.8f, -7f) };
        little[2].isSleeping = true;
        // A 100 s clip keeps each drinking sound playing, so they can be counted later.
        scene.sceneSound.CharacterDrinking.length = 100f;
        scene.Play();
        Transform view = jug.GetComponent<Interactable>().view.transform;
        Character adult = Standing();
        Vector3 start = bun.transform.position, target = adult.mouthPivot.position + new Vector3(0f, 0.2f, -0.35f);

        // The cup is covered on the shelf, so the jug does not fill it.
        Drop(jug, cup.transform.position);
        False(content.gameObject.activeSelf);
        Drop(cup, new Vector3(0f, 0.3f, -8.5f));
        Hold(jug, cup.transform.position);
        Equal(1, Sounds("OnLiquidRefill"));
        Equal(new[] { "juiceOrangeContent" }, content.Cast<Transform>().Where(c => c.gameObject.activeSelf).Select(c => c.name));
        True(jug.IsBusy);
        // Six steps raise the jug view by 0.5 and tilt it to -60.
        Host.Step(6);
        Equal(0.5f, view.localPosition.y, 2);
        Equal(-60f, Mathf.DeltaAngle(0f, view.localEulerAngles.z), 1);
        Host.Wait(0.62f);
        False(jug.IsBusy);
        // Full now: not filled again.
        Equal(1, Sounds("OnLiquidRefill"));
        Host.Release();

        // Over the baby, the dog and the sleeping toddler the cup stays full and no mouth opens.
        Hold(cup, Head(little[0]));
        foreach (Character c in little)
        {
            Over(Head(c));
            Equal(1f, content.localScale.y, 3);
            False(Open(c));
        }
        Over(Head(adult));
        True(Open(adult));
        // Filled to 100, one drunk at the nudge, then one a frame.
        Equal(99f, content.localScale.y * 100f, 2);
        Host.Step(5);
        Equal(94f, content.localScale.y * 100f, 2);
        // The width follows the level: 0.004 × 94 + 0.6 = 0.976.
        Equal(0.004f * 94f + 0.6f, content.localScale.x, 3);
        // Away and back: one more drinking sound.
        Slide(finger + new Vector2(0f, 150f));
        Over(Head(adult));
        // After 3 s the cup is empty, the mouth is closed, and both drinking sounds are still
        // playing.
        Host.Wait(3f);
        False(content.gameObject.activeSelf);
        False(Open(adult));
        Equal(2, Sounds("CharacterDrinking"));
        Host.Release();

        // Each little one refuses the bun, and it is not left busy after release.
        foreach (Character c in little)
        {
            Hold(bun, Head(c));
            False(Open(c));
            Host.Release();
            False(bun.GetBusy());
        }
        // Five frames over the adult play the OpenMouth sound, and the release starts the eating
        // sound.
        Hold(bun, Head(adult));
        True(Open(adult));
        Host.Step(5);
        Equal(1, Sounds(adult.name + "OpenMouth"));
        Host.Release();
        Equal(1, Sounds("CharacterEating"));
        int opened = 0;
        // Counts closed-to-open mouth changes over 53 frames, expecting 4 bites. At frame 14 the
        // bun view is near the mouth target and shrunk below 0.2.
        for (int frame = 1; frame < 54; frame++)
        {
            bool wasOpen = Open(adult);
            Host.Step();
            opened += Open(adult) && !wasOpen ? 1 : 0;
            if (frame == 14)
            {
                Near(target, bun.view.transform.position, 0.1f);
                True(bun.view.transform.localScale.x < 0.2f);
            }
        }
        Equal(4, opened);
        // The eaten bun returns to its start and is not busy.
        Near(start, bun.transform.position);
        False(bun.GetBusy());
    }
}
