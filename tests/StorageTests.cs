/*
 * Exercises receivers that hold items: size-limited shelves behind doors, a stack with sliding
 * doors, a vending machine, a gift bag, bins and street litter. The field initializer gives every
 * test a new start scene. Each test adds its parts to outdoor room 3 (litter uses room 4), calls
 * Play and drives touches through Swipe and Glide. Heard counts the game manager's children named
 * after a clip, so asserts can require exactly one play, and On turns active flags into bool
 * arrays to compare.
 */
using System.Linq;
using UnityEngine;
using Xunit;
using static StorableSize;

/// <summary>
/// Shelves, stacks, the bag and bins in Outdoor3 (origin (0, 0, -12)): items on the floor at z -10, receivers at z -9.
/// </summary>
public class StorageTests
{
    readonly SceneBuilder s = SceneBuilder.BuildStart(false);
    Transform Room => s.outdoorRooms[3].transform;
    /// <summary>
    /// Screen point used as a drop spot away from every receiver.
    /// </summary>
    static readonly Vector2 aside = new Vector2(1000f, 150f);
    /// <summary>
    /// Screen position of the smoke particles, used to check where the smoke was played.
    /// </summary>
    static Vector2 Smoke => Camera.main.WorldToScreenPoint(EffectsController.instance.smokeParticles.transform.position);
    static GameObject Touch(Component c) => SceneBuilder.TouchTarget(c.gameObject);
    static Vector2 Point(Component c) => Host.ScreenPoint(c.gameObject);
    static void DragTo(Component item, Component over) => Swipe(Touch(item), Point(over));
    static int Heard(string clip) => GameManager.instance.transform.Cast<Transform>().Count(t => t.name == clip);
    static bool Up(Component c) => c.gameObject.activeSelf;
    static bool[] On(params Component[] parts) => parts.Select(Up).ToArray();
    /// <summary>
    /// The i-th child of the cluster group, taken as an Interactable.
    /// </summary>
    static Interactable Member(ReceiverCluster stack, int i) => stack.ClusterGroup.GetChild(i).GetComponent<Interactable>();
    static void Near(Vector3 expected, Vector3 actual) => Assert.True(Vector3.Distance(expected, actual) < 0.02f, expected + " != " + actual);
    /// <summary>
    /// Passes when the local rotation is within 1 degree of the given Euler angles.
    /// </summary>
    static void Turned(Vector3 euler, Transform t) => Assert.True(Quaternion.Angle(Quaternion.Euler(euler), t.localRotation) < 1f);

    static void Tap(Component target, float wait)
    {
        Host.Tap(target.gameObject);
        Host.Wait(wait);
    }

    static void Swipe(GameObject from, Vector2 to)
    {
        Host.Press(from);
        Glide(Host.ScreenPoint(from), to);
        Host.Wait(0.3f);
    }

    // 2 extra moves: a drop uses the receivers seen at the last move.
    static void Glide(Vector2 from, Vector2 to, bool lift = true)
    {
        // Moves 1 to 10 lerp from the start to the end; Lerp clamps, so moves 11 and 12 land 1 and
        // then 2 pixels above the end point.
        for (int i = 1; i <= 12; i++)
        {
            Host.MoveTo(Vector2.Lerp(from, to, i / 10f) + Vector2.up * Mathf.Max(0, i - 10));
            Host.Step();
        }
        // With lift false the touch stays held, so a second Glide can continue the same drag.
        if (lift)
        {
            Host.Release();
        }
    }

    Interactable Thing(string name, float x, InteractableType type = default) => s.MakeInteractable(name, Room.Find("Interactables"), new Vector3(x, 0f, 2f), Vector3.one * 0.3f, type);

    InteractableStorable Storable(float x, StorableSize size, InteractableType type = default)
    {
        // Named after x, so two storables in one test need different x.
        var storable = Thing("Item" + x, x, type).gameObject.AddComponent<InteractableStorable>();
        storable.Size = size;
        return storable;
    }

    ReceiverStorable Shelf(string name, float x, params int[] places) => s.MakeShelf(name, Room, new Vector3(x, 1f, 3f), places);
    Trash Bin(float x, bool metal, Transform room = null) => s.MakeBin("Bin" + x, room ?? Room, new Vector3(x, 0f, 3f), metal);

    [Fact]
    public void ShelvesStoreBySizeBehindDoorsAndWeigh()
    {
        ReceiverStorable shelf = Shelf("Shelf", -3.2f, 0, 0, 3, 0), mixed = Shelf("Mixed", -1.1f, 2, 2, 2, 2), wide = Shelf("Wide", 1.1f, 0, 0, 0, 2), only = Shelf("Only", 3.3f, 0, 0, 0, 2);
        (mixed.useDestinationRotation, wide.allowExtraLarge, only.useRestrictions, only.allowedType) = (true, true, true, InteractableType.Clothes);
        mixed.destinationsMedium[1].localRotation = Quaternion.Euler(0f, 30f, 0f);
        Door door = shelf.ownerDoor = s.MakeDoor<Door>("Door", Room, new Vector3(-3.2f, 1.3f, 2.6f), shelf.gameObject);
        Scale scale = shelf.gameObject.AddComponent<Scale>();
        (scale.scaleHand, scale.scaleTray) = (s.Make("Hand").transform, s.Make("Tray").transform);
        // Traced: mixed holds items[0] from the start and then takes 2 but refuses 1 and 3; wide
        // takes 4 but refuses 5 and 6; only takes 9 but refuses 7 and 8.
        StorableSize[] sizes = { MEDIUM, SMALL, MEDIUM, MEDIUM, EXTRA_LARGE, BIG, EXTRA_LARGE, EXTRA_LARGE, BIG, BIG };
        var items = sizes.Select((size, i) => Storable(i * 0.5f - 2f, size, i == 7 || i == 9 ? InteractableType.Clothes : default)).ToArray();
        InteractableStorable a = Storable(-3.5f, MEDIUM), b = Storable(-3f, MEDIUM), c = Storable(-2.5f, MEDIUM);
        (mixed.interactablesStoredOnStart, b.gameObject.AddComponent<InteractableWeight>().weight) = (new[] { items[0] }, 0.25f);
        s.Play();
        Tap(door, 0.6f);
        Turned(door.DoorOpenedAngle, door.DoorTransform);
        Assert.True(shelf.gameObject.activeSelf && door.transform.localPosition == door.ColliderPositionOpen);
        DragTo(a, shelf);
        DragTo(b, shelf);
        for (int i = 1; i < 10; i++)
        {
            DragTo(items[i], i < 4 ? mixed : i < 7 ? wide : only);
        }
        Assert.Equal(new[] { true, false, true, false, true, false, false, false, false, true }, items.Select(item => item.IsStored));
        // items[2] went to the second medium destination, so its view carries that destination's
        // 30 degree turn.
        Turned(Vector3.up * 30f, items[2].interactable.view.transform);

        Vector3 stored = a.transform.position;
        Near(shelf.destinationsMedium[0].position, stored);
        // With a and b on the shelf, the scale hand reads -80 about z; after a is lifted off it
        // reads -125.
        Turned(new Vector3(-35f, -180f, -80f), scale.scaleHand);
        Tap(door, 0.4f);
        Assert.False(shelf.gameObject.activeSelf || door.transform.localPosition != door.ColliderPositionClosed);
        // With the door closed, swiping a leaves it stored exactly where it was.
        Swipe(Touch(a), aside);
        Tap(door, 0.6f);
        Assert.Equal(stored, a.transform.position);
        Vector2 p = Host.ScreenPoint(Touch(a)) + Vector2.up * 30f;
        Host.Press(Touch(a));
        Host.MoveTo(p);
        // Pressing a and moving 30 pixels pulls it 2 units toward the camera at once.
        Near(Vector3.MoveTowards(stored, Camera.main.transform.position, 2f), a.transform.position);
        Glide(p, aside);
        Host.Wait(0.9f);
        Turned(new Vector3(-35f, -180f, -125f), scale.scaleHand);
        DragTo(c, shelf);
        // c takes the medium place that a left free.
        Near(stored, c.transform.position);
    }

    [Fact]
    public void StackHandsOutTakesBackAndMindsItsSlidingDoors()
    {
        var stack = s.MakeStack("Stack", Room, new Vector3(-2f, 0f, 3f), 1, 2);
        var view = stack.gameObject.AddComponent<ClusterViewUpdate>();
        (view.clusterMembers, view.emptySign) = (new[] { s.Make("Shown0").transform, s.Make("Shown1").transform }, s.Make("EmptySign"));
        SlidingDoor left = s.MakeDoor<SlidingDoor>("SlideL", Room, new Vector3(-2.4f, 0.5f, 2.6f)), right = s.MakeDoor<SlidingDoor>("SlideR", Room, new Vector3(-1.6f, 0.5f, 2.6f));
        (left.otherDoor, right.otherDoor, stack.ownerDoors) = (right, left, new Door[] { left });
        (left.IsDrawer, left.DoorOpenedAngle, left.DrawerPositionOpened) = (true, Vector3.zero, Vector3.one);
        Interactable other = Thing("Other", 1f), top = Member(stack, 0);
        s.Play();
        GameObject touch = SceneBuilder.Find("StackTouch");
        bool[] Shown() => On(view.clusterMembers.Append(view.emptySign.transform).ToArray());
        Swipe(touch, aside);
        // While the doors are shut, swiping the stack hands nothing out.
        Assert.True(top.cluster.IsInCluster);
        Tap(left, 0.6f);
        Near(Vector3.one, left.DoorTransform.localPosition);
        Vector2 p = Host.ScreenPoint(touch) + Vector2.up * 20f;
        Host.Press(touch);
        Host.MoveTo(p);
        // With the left door open, a 20 pixel move pulls the top member out and hides the stack's
        // touch.
        Assert.False(touch.activeSelf || top.cluster.IsInCluster);
        Glide(p, aside);
        Assert.True(top.transform.position.x > 1f && touch.activeSelf && stack.ActualClusterMembers == 0);
        // Once the stack is emptied, only the empty sign is shown.
        Assert.Equal(new[] { false, false, true }, Shown());

        DragTo(other, stack);
        Tap(right, 0.6f);
        DragTo(top, stack);
        // The stack refuses Other, and after one right-door tap it also refuses its own member.
        Assert.False(other.transform.parent == stack.ClusterGroup || top.cluster.IsInCluster);
        Tap(right, 0.6f);
        DragTo(top, stack);
        // After a second right-door tap the member goes back, 0.4 to the left locally, and the
        // second shown object appears.
        Near(Vector3.left * 0.4f, top.transform.localPosition);
        Assert.Equal(new[] { false, true, false }, Shown());
    }

    [Fact]
    public void VendingMachineDropsOneBottleAtATime()
    {
        var machine = s.MakeVendingMachine("Vending", Room, Vector3.right * 2f, 2);
        Transform view = SceneBuilder.Find("VendingView").transform;
        GameObject touch = SceneBuilder.Find("VendingBottlesTouch");
        var stack = machine.GetComponent<ReceiverCluster>();
        s.Play();
        for (int n = 2; n > 0; n--)
        {
            // Dragging the bottle touch hands nothing out while the bottle is still inside.
            Host.Drag(touch, SceneBuilder.Find("Enter3"));
            Assert.Equal(n, stack.ActualClusterMembers);
            Host.Tap(touch);
            Assert.True(view.localScale.y < 0.9f && machine.rotatedWaterBottle.gameObject.activeSelf && Heard("vendingMachineHit") == 1);
            Host.Wait(0.5f);
            Assert.Equal(0, Heard("vendingMachineDrop"));
            Host.Wait(0.3f);
            // The drop clip is not heard at 0.5 s and is heard once by 0.8 s; one bottle then
            // shows, and on the second round none shows.
            Assert.True(Heard("vendingMachineDrop") == 1 && On(machine.clusterMembers).SequenceEqual(new[] { false, n == 2 }));
            // A tap while a bottle sits in the tray plays no new hit.
            Tap(touch.transform, 0.3f);
            Assert.Equal(0, Heard("vendingMachineHit"));
            // The drop point moves 300 pixels left per remaining bottle, (400, 150) and then (700,
            // 150), so the two bottles land apart.
            Swipe(touch, aside + Vector2.left * 300f * n);
        }
        Tap(touch.transform, 0.5f);
        Assert.Equal(0, Heard("vendingMachineHit"));
    }

    [Fact]
    public void BagInAGiftCollectsAndSpills()
    {
        var stack = s.MakeStack("BagStack", Room, new Vector3(0f, 0f, 3f), 0, 2);
        var bag = s.MakeBag("Bag", Room.Find("Interactables"), new Vector3(-2f, 0f, 2f), 2, stack);
        var counter = s.Make<GiftCounterReceiver>("Counter");
        Interactable owner = bag.GetComponentInParent<Interactable>(), plain = Thing("Plain", 2f);
        (stack.HideMembers, counter.isGiftOnCounter, owner.gameObject.AddComponent<ToyStoreGift>().giftCounterReceiver) = (true, true, counter);
        var toys = new[] { 0f, 0.5f }.Select(x => Thing("Toy" + x, x).gameObject.AddComponent<InteractableCollectable>()).ToArray();
        s.Play();
        DragTo(toys[0], bag);
        DragTo(toys[1], bag);
        Assert.Equal(1, Heard("onStoreOnBag"));
        DragTo(plain, bag);
        // Right after the first toy goes in, the second toy and Plain stay out and the full view
        // is off.
        Assert.Equal(new[] { false, true, true, false }, On(toys[0], toys[1], plain, bag.fullView.transform));
        Host.Wait(0.5f);
        DragTo(toys[1], bag);
        Host.Wait(0.6f);
        // Retried after 0.5 s, the second toy is stored and the bag switches from its empty view
        // to its full view, with one full clip.
        Assert.Equal(new[] { false, false, true }, On(toys[1], bag.emptyView.transform, bag.fullView.transform));
        Assert.Equal(1, Heard("onBagFull"));

        Host.Wait(1f);
        // The bag's screen point is taken before the tap, because the tap hides the bag's owner.
        Vector2 at = Camera.main.WorldToScreenPoint(bag.transform.position);
        Host.Tap(Touch(owner));
        Host.Step();
        // Opening the gift spills both toys back to the Interactables parent, launched upward.
        Assert.True(toys.All(toy => toy.transform.parent == plain.transform.parent && toy.interactable.rigidbody.velocity.y > 1f));
        Assert.True(owner.cluster.IsInCluster && !owner.gameObject.activeSelf && !counter.isGiftOnCounter && Heard("onOpenBag") == 1);
        Near(at, Smoke);
    }

    [Fact]
    public void BinsOpenSmokeAndTakeEachItemItsWay()
    {
        Trash metal = Bin(-3.2f, true), plastic = Bin(2.5f, false);
        var stack = s.MakeStack("Cups", Room, new Vector3(-1.5f, 0f, 3f), 2, 3);
        Interactable can = Thing("Can", 0f), gone = Thing("Gone", 1f), loose = Thing("Loose", 1.5f);
        Interactable[] items = { Member(stack, 0), Member(stack, 1), gone, loose, can };
        foreach (Interactable item in items)
        {
            // Every item respawns except Gone.
            item.gameObject.AddComponent<InteractableDisposable>().RespawnAfterDispose = item != gone;
        }
        items[0].gameObject.AddComponent<HideOnDispose>();
        loose.gameObject.AddComponent<InteractableCluster>();
        loose.gameObject.AddComponent<BackToClusterOnDispose>().clusterOnDispose = stack;
        s.Play();
        Host.Press(Touch(can));
        // One held touch passes over the metal bin and is released on the plastic one, so each bin
        // opens and closes once.
        Glide(Point(can), Point(metal), false);
        Glide(Point(metal), Point(plastic));
        Assert.Equal(new[] { 1, 1, 1, 1 }, new[] { "openMetalicBin", "closeMetalicBin", "openPlasticBin", "closePlasticBin" }.Select(Heard));
        // The smoke plays 100 pixels above the plastic bin's screen point.
        Near(Point(plastic) + Vector2.up * 100f, Smoke);

        float[] delays = new float[4];
        for (int n = 0; n < 4; n++)
        {
            float hidden = 0f, most = 0f;
            for (Transform view = can.view.transform; can.GetBusy(); most = Mathf.Max(most, view.localScale.x), Host.Step())
            {
                // Records how long the view stays hidden, from the first hidden frame to the
                // latest one; hidden stays 0 until the view first hides.
                delays[n] = view.gameObject.activeSelf ? delays[n] : Time.time - (hidden = hidden > 0f ? hidden : Time.time);
            }
            // Each disposal first grows the view past 1.05 and keeps it hidden no more than 0.5 s.
            Assert.True(most > 1.05f && delays[n] <= 0.5f);
            Host.Drag(Touch(can), plastic.gameObject);
        }
        // At least three different hidden times among the four disposals show that the delay
        // varies.
        Assert.True(delays.Distinct().Count() > 2);

        Swipe(SceneBuilder.Find("CupsTouch"), new Vector2(100f, 150f));
        Swipe(SceneBuilder.Find("CupsTouch"), aside);
        foreach (Interactable item in items.Take(4))
        {
            DragTo(item, plastic);
        }
        Host.Wait(1f);
        // After both members are swiped out, all four are binned: the first member and Gone stay
        // hidden, while the second member and Loose are shown.
        Assert.Equal(new[] { false, true, false, true }, On(items.Take(4).ToArray()));
        // Three members are back in the stack.
        Assert.Equal(3, stack.ActualClusterMembers);
    }

    [Fact]
    public void LitterAppearsOneTimeInFourAndLeavesWhenDisposed()
    {
        Trash bin = Bin(2f, false, s.outdoorRooms[4].transform);
        var places = Enumerable.Range(0, 8).Select(d => s.MakeLitter("Litter" + d, s.outdoorRooms[4], 2, new Vector3(d * 0.5f - 2f, 0f, 1f))).ToArray();
        s.Play();
        Interactable[] Out() => places.SelectMany(d => d.garbageObjects).Where(Up).ToArray();
        int rolls = 0, spawned = 0;
        LocationGarbageDispatcher freed = null;
        // Trips continue, up to 12, until the dispatcher whose litter was binned shows litter
        // again.
        for (int trip = 0; trip < 12 && freed?.garbageObjects.Any(Up) != true; trip++)
        {
            Interactable[] before = Out(), after;
            // Each place empty before a trip counts as one roll.
            rolls += 8 - before.Length;
            Tap(SceneBuilder.Find("StreetRight").transform, 1.1f);
            spawned += (after = Out()).Length - before.Length;
            // Every place shows at most one piece of litter, and it sits at its first spawn point.
            Assert.True(places.All(d => d.garbageObjects.Count(Up) <= 1 && d.garbageObjects.Where(Up).All(g => Vector3.Distance(g.transform.position, d.spawnPoints[0].position) < 0.05f)));
            if (freed == null && after.Length > 0)
            {
                freed = after[0].GetComponent<Garbage>().locationGarbageDispatcher;
                // The first litter seen is binned, and its dispatcher is remembered.
                DragTo(after[0], bin);
                after = after.Skip(1).ToArray();
            }
            Tap(SceneBuilder.Find("StreetLeft").transform, 1.1f);
            // Going back left leaves the set of shown litter unchanged.
            Assert.Equal(after, Out());
        }
        // rolls / 8 is integer division; with 80 rolls, spawned must exceed 10 and stay under 32,
        // around one in four.
        Assert.True(freed.garbageObjects.Any(Up) && spawned > rolls / 8 && spawned < rolls / 2.5f);
    }
}
