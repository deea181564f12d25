/*
 * Drives money, shop-machine and restaurant behaviours with simulated touches, then checks active
 * flags, transforms and the game manager's children named after sound clips. Each test calls one
 * Build method first. That method creates the start scene lazily through Make and places parts in
 * outdoor room 3 at local z 5.5, and the test then calls Play before any input. Drop glides a
 * touch onto a receiver's box, and DragOff flings an item to a fixed screen point. The fields keep
 * the built parts so that helpers and asserts can reach them.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>Money, shop machines, restaurant; built in Outdoor3 clear of the characters.</summary>
public class ShopTests
{
    /// <summary>
    /// b is set on the first Make call, and Make also sets room; Item reads room, so every Build
    /// method calls Make before Item.
    /// </summary>
    SceneBuilder b;
    Transform room, drawer, curtain, tapArea;
    GameObject drawerTouch;
    ATM atm;
    CashRegister register;
    BarcodeReader reader;
    FittingRoom fitting;
    Gachapon gachapon;
    PlatesShowcaseKitchen kitchen;
    PlatesShowcaseSlot[] slots;
    Interactable[] plates;
    Trash bin;
    RestaurantClock clock;

    /// <summary>
    /// A clip counts as played while the game manager has a child with that name; this checks only
    /// presence, not how many times.
    /// </summary>
    static bool Played(string clip) => GameManager.instance.transform.Find(clip) != null;

    static GameObject Find(string name) => SceneBuilder.Find(name);

    static void Near(Vector3 e, Vector3 a) => Assert.InRange(Vector3.Distance(e, a), 0f, 0.01f);

    /// <summary>
    /// xUnit creates a new instance for each test, so the ??= builds one scene per test and only
    /// skips later calls within it.
    /// </summary>
    T Make<T>(string name, float x) where T : Component
    {
        b ??= SceneBuilder.BuildStart(false);
        room = b.outdoorRooms[3].transform;
        return b.Make<T>(name, room, new Vector3(x, 0f, 5.5f));
    }

    Interactable Item(string name, Vector3 local, Transform parent = null, InteractableType type = InteractableType.None)
    {
        // Without a parent the item goes under the room's Interactables child; every item gets the
        // same 0.3 x 0.2 x 0.1 size.
        return b.MakeInteractable(name, parent ?? room.Find("Interactables"), local, new Vector3(0.3f, 0.2f, 0.1f), type);
    }

    /// <summary>Drags the item to show over the receiver's box (a drag lifts it 6% of the screen).</summary>
    static void Drop(Component item, Component receiver)
    {
        // The target is lowered by 6% of the screen height to offset the drag lift, so the item
        // itself shows over the box centre; on a 720 pixel screen that is 43.2 pixels.
        Vector2 end = (Vector2)Camera.main.WorldToScreenPoint(receiver.GetComponent<BoxCollider>().bounds.center) - new Vector2(0f, Screen.height * 0.06f);
        GameObject touch = SceneBuilder.TouchTarget(item.gameObject);
        Vector2 start = Host.ScreenPoint(touch);
        Host.Press(touch);
        // Ten lerped moves give the drag a path to follow; five idle steps, then a one pixel move
        // just before release, make the last move see the receiver at the final point.
        for (int i = 1; i <= 10; i++)
        {
            Host.MoveTo(Vector2.Lerp(start, end, i / 10f));
            Host.Step();
        }
        Host.Step(5);
        Host.MoveTo(end + Vector2.up);
        Host.Step();
        Host.Release();
    }

    static void DragOff(Component item)
    {
        // Drags to screen point (640, 86) and waits half a second for the item to settle.
        Host.Drag(SceneBuilder.TouchTarget(item.gameObject), new Vector2(640f, 86f));
        Host.Wait(0.5f);
    }

    /// <summary>ATM with bills Bill0..; the register, an adult seat, with its drawer.</summary>
    void BuildMoney(int bills)
    {
        atm = Make<ATM>("ATM", -3.6f);
        SceneBuilder.Touch(atm.gameObject, 0.8f, 1.6f);
        atm.billGroup = b.Make("ATMBills", atm.transform, new Vector3(0f, 1.2f, 0f)).transform;
        atm.emptyATMView = b.Make("ATMEmpty", atm.transform);
        for (int i = 0; i < bills; i++)
        {
            // Each bill is hidden under billGroup, has the money type and links back to the ATM
            // through ATM_Money.
            Item("Bill" + i, default, atm.billGroup, InteractableType.CashRegisterMoney).gameObject.AddComponent<ATM_Money>().atm = atm;
        }
        register = b.MakeCashRegister("Register", room, new Vector3(4f, 0f, 5.5f));
        drawer = register.cashRegisterDrawer;
        drawerTouch = register.cashRegisterDrawerTouchDetector.gameObject;
    }

    [Fact]
    public void AtmBillPaysAtTheRegister()
    {
        BuildMoney(1);
        b.Play();
        // The intro seats one parent, so the cashier is whichever parent is still free to drag.
        Character cashier = b.father.IsCaptured ? b.mother : b.father;
        Interactable body = cashier.GetComponent<Interactable>();
        Drop(cashier, register);
        GameObject bill = Find("Bill0");
        Host.Tap(atm.gameObject);
        Assert.True(bill.activeSelf && b.effects.tapParticles.isPlaying && Played("GenericButton") && Played("onTapOnAtm"));
        Host.Wait(0.7f);
        // After 0.7 s the shown bill has moved to world z -6.65.
        Assert.Equal(-6.65f, bill.transform.position.z, 2);
        Drop(bill.transform, register);
        // With the cashier seated the register takes the bill: the ATM shows empty, the success
        // clip plays and the cashier turns busy.
        Assert.True(atm.emptyATMView.activeSelf && Played("OnSuccess") && body.GetBusy());
        Host.Wait(0.25f);
        // At 0.25 s the drawer is moving out (z below -0.3) and the bill is shrinking.
        Assert.True(drawer.localPosition.z < -0.3f && bill.transform.localScale.x < 0.9f);
        Host.Wait(0.6f);
        Assert.Equal("ThankYou", cashier.transform.Find("View").GetComponent<Animator>().currentState);
        Assert.False(bill.activeSelf || atm.emptyATMView.activeSelf);
        // By 0.85 s the drawer is back at -0.05, the same z that the closing tap in the next test
        // reaches.
        Assert.Equal(-0.05f, drawer.localPosition.z, 3);
        Host.Wait(1f);
        // About 1.85 s after the drop the cashier is free again.
        Assert.False(body.GetBusy());
    }

    [Fact]
    public void Money_OneBillAtATime_DrawerTaps_RefusedDrops()
    {
        BuildMoney(2);
        Interactable plain = Item("Plain", new Vector3(-3f, 0f, 6f));
        Interactable money = Item("Money", new Vector3(-2f, 0f, 6.5f), null, InteractableType.CashRegisterMoney);
        b.Play();
        GameObject bill0 = Find("Bill0"), bill1 = Find("Bill1");
        Host.Tap(atm.gameObject);
        Host.Wait(0.7f);
        // A second tap 0.7 s later leaves only Bill1 showing, so at most one bill is out at a
        // time.
        Host.Tap(atm.gameObject);
        Assert.True(bill1.activeSelf && !bill0.activeSelf);
        DragOff(bill1.transform);
        // The empty view stays off while Bill0 is still in the ATM; it only shows once the last
        // bill has been dragged off.
        Assert.False(atm.emptyATMView.activeSelf);
        Host.Tap(atm.gameObject);
        Host.Wait(0.7f);
        DragOff(bill0.transform);
        Assert.True(atm.emptyATMView.activeSelf);

        // With no cashier seated, drawer taps toggle it between z -0.5 and -0.05, each move
        // finishing within 0.4 s.
        Host.Tap(drawerTouch);
        Host.Wait(0.4f);
        Assert.Equal(-0.5f, drawer.localPosition.z, 2);
        Host.Tap(drawerTouch);
        Host.Wait(0.4f);
        Assert.Equal(-0.05f, drawer.localPosition.z, 2);
        Host.Wait(1f);
        // A plain item, a money item that did not come from the ATM and a kid are each refused: no
        // success or drawer clip, and no reparenting onto the register.
        foreach (Component other in new Component[] { plain, money, b.daughter })
        {
            Drop(other, register);
            Assert.False(Played("OnSuccess") || Played("openCashRegister") || other.transform.parent == register.transform);
        }
        Character cashier = b.father.IsCaptured ? b.mother : b.father;
        Drop(cashier, register);
        // While the cashier sits, the drawer detector takes no taps; dragging the cashier off by
        // RegisterTouch makes it tappable again.
        Assert.False(Host.Tap(drawerTouch));
        DragOff(Find("RegisterTouch").transform);
        Assert.True(cashier.transform.parent != register.transform && Host.Tap(drawerTouch));
    }

    /// <summary>Reader, weighed items Item0.., fitting room, gachapon with capsules Capsule0...</summary>
    void BuildShop(int items, int capsules)
    {
        reader = Make<BarcodeReader>("Reader", 0.2f);
        SceneBuilder.Receiver(reader.gameObject, new Vector3(0.8f, 0.9f, 0.6f));
        reader.priceObjects = Enumerable.Range(0, 3).Select(i => b.Make("Price" + i, reader.transform)).ToArray();
        for (int i = 0; i < items; i++)
        {
            Item("Item" + i, new Vector3(i - 3f, 0f, 6.5f)).gameObject.AddComponent<InteractableWeight>();
        }
        CaptureCharacter seat = b.MakeSeat("Fitting", room, new Vector3(4f, 0f, 5.5f), CharacterType.Any);
        // Renamed so that the lookup of the touch detector in ReaderCurtainAndGachapon finds it.
        seat.transform.Find("FittingTouch").name = "TouchDetector";
        fitting = seat.gameObject.AddComponent<FittingRoom>();
        curtain = fitting.curtain = b.Make("Curtain", seat.transform, new Vector3(0f, 1f, -0.3f)).transform;
        tapArea = b.Make("TapDetector", seat.transform, new Vector3(0.39f, 0.88f, -0.15f)).transform;
        SceneBuilder.Touch(tapArea.gameObject, 0.3f, 1.6f);
        // The curtain toggles only through this Button listener on the tap area.
        tapArea.gameObject.AddComponent<Button>().onClick.AddListener(fitting.OnCurtainTap);
        gachapon = Make<Gachapon>("Gachapon", -3.8f);
        SceneBuilder.Touch(gachapon.gameObject, 0.8f, 1.4f);
        gachapon.gachaponView = b.Make("GachaponView", gachapon.transform).transform;
        gachapon.gachaponBallsGroup = b.Make("Capsules", gachapon.transform, new Vector3(0f, 0.8f, 0f)).transform;
        gachapon.balls = new GameObject[capsules];
        for (int i = 0; i < capsules; i++)
        {
            gachapon.balls[i] = b.Make("Ball" + i, gachapon.gachaponView);
            Interactable capsule = Item("Capsule" + i, default, gachapon.gachaponBallsGroup);
            // Each capsule carries its toy as a child, and the toy is only shown once the capsule
            // is opened.
            capsule.gameObject.AddComponent<GachaponBall>().interactableInsideBall = Item("Toy" + i, default, capsule.transform);
        }
    }

    /// <summary>
    /// Index of the first shown price object, or -1 when none is shown.
    /// </summary>
    int Price() => System.Array.FindIndex(reader.priceObjects, p => p.activeSelf);

    [Fact]
    public void ReaderCurtainAndGachapon()
    {
        BuildShop(2, 2);
        Interactable plain = Item("Plain", new Vector3(1f, 0f, 6.5f));
        b.Play();
        int last = -1;
        for (int i = 0; i < 6; i++)
        {
            Drop(Find("Item" + i % 2).transform, reader);
            // NotEqual reads the old last before the assignment, so each of the six alternating
            // scans must change the price; because last starts at -1, the first scan must show
            // one.
            Assert.NotEqual(last, last = Price());
        }
        Assert.True(Played("barcodeReader") && reader.priceObjects.Count(p => p.activeSelf) == 1);
        Host.Wait(1f);
        Drop(Find("Item1").transform, reader);
        Drop(plain, reader);
        // Item1 was also the sixth scan, so scanning it again after 1 s keeps the price and plays
        // no clip; Plain has no weight and is ignored.
        Assert.True(Price() == last && !Played("barcodeReader"));

        BoxCollider2D touch = fitting.transform.Find("TouchDetector").GetComponent<BoxCollider2D>();
        BoxCollider detector = fitting.GetComponent<BoxCollider>();
        Drop(b.daughter, fitting);
        // Seating the daughter enables the seat's touch detector, and a tap on the tap area plays
        // the curtain clip.
        Assert.True(touch.enabled && Host.Tap(tapArea.gameObject) && Played("openCloseCurtain"));
        Host.Wait(0.5f);
        Assert.Equal(1f, curtain.localScale.x, 2);
        Near(new Vector3(-0.39f, 0.88f, -0.15f), tapArea.localPosition);
        // Once the curtain has spread (x scale 1), the tap area is mirrored to x -0.39 and widened
        // 4 times, and both detectors are off.
        Assert.False(detector.enabled || touch.enabled || tapArea.localScale.x != 4f);
        Host.Tap(tapArea.gameObject);
        Host.Wait(0.5f);
        Assert.Equal(0.2f, curtain.localScale.x, 2);
        // A second tap shrinks the curtain back to 0.2 and restores the detectors and the tap
        // area.
        Assert.True(detector.enabled && touch.enabled && tapArea.localScale == Vector3.one);
        DragOff(touch);
        Host.Tap(tapArea.gameObject);
        Host.Tap(tapArea.gameObject);
        // After the daughter is dragged off, curtain taps do not reseat her and the touch detector
        // stays off.
        Assert.False(b.daughter.IsCaptured || touch.enabled);

        GameObject capsule = Find("Capsule1"), toy = Find("Toy1");
        Host.Tap(gachapon.gameObject);
        Host.Tap(gachapon.gameObject);
        // Two quick taps release only one capsule, and Capsule1 comes out before Capsule0.
        Assert.True(capsule.activeSelf && !Find("Capsule0").activeSelf && !gachapon.balls[1].activeSelf);
        Host.Step();
        // One step later the capsule is under Interactables and launched upward, with its toy
        // still hidden.
        Assert.True(capsule.transform.parent.name == "Interactables" && capsule.GetComponent<Rigidbody>().velocity.y > 1f && !toy.activeSelf);
        Host.Tap(capsule.transform.Find("TouchDetector").gameObject);
        Assert.True(toy.activeInHierarchy && !capsule.activeSelf && b.effects.smokeParticles.isPlaying && Played("OnSmoke"));
        Host.Wait(0.7f);
        Host.Tap(gachapon.gameObject);
        Host.Wait(1.1f);
        Host.Tap(gachapon.gameObject);
        // After waits of 0.7 s and 1.1 s, the second tap on the emptied machine plays no button
        // clip.
        Assert.True(Find("Capsule0").activeSelf && !Played("GenericButton"));
    }

    /// <summary>Kitchen, slots Slot0.. storing plates Plate0.., a bin, the clock.</summary>
    void BuildRestaurant(int count)
    {
        kitchen = Make<PlatesShowcaseKitchen>("Kitchen", -3.8f);
        slots = new PlatesShowcaseSlot[count];
        plates = new Interactable[count];
        for (int i = 0; i < count; i++)
        {
            // Slots are 0.6 apart starting at x -0.6, and each starts out storing a plate at its
            // own position.
            slots[i] = Make<PlatesShowcaseSlot>("Slot" + i, 0.6f * i - 0.6f);
            SceneBuilder.Receiver(slots[i].gameObject, new Vector3(0.6f, 0.9f, 0.6f));
            plates[i] = Item("Plate" + i, slots[i].transform.localPosition);
            slots[i].plateStored = plates[i].gameObject.AddComponent<PlatesShowcasePlate>();
            slots[i].plateStored.kitchen = kitchen;
            // Thrown-away plates do not respawn by themselves, so they only come back through the
            // kitchen.
            plates[i].gameObject.AddComponent<InteractableDisposable>().RespawnAfterDispose = false;
        }
        bin = Make<Trash>("Bin", 4f);
        SceneBuilder.Receiver(bin.gameObject, new Vector3(0.8f, 0.9f, 0.6f));
        bin.binTop = b.Make("BinTop", bin.transform).transform;
        clock = Make<RestaurantClock>("Clock", 2f);
        clock.clock = b.Make("ClockFace", clock.transform).transform;
        clock.hourHand = b.Make("HourHand", clock.clock).transform;
        clock.minuteHand = b.Make("MinuteHand", clock.clock).transform;
        SceneBuilder.Touch(b.Make("ClockTouch", clock.transform), 0.6f, 0.6f);
    }

    /// <summary>
    /// World point offset along x from the kitchen; cooked plates appear at +0.5 and -0.5.
    /// </summary>
    Vector3 Place(float x) => kitchen.transform.position + new Vector3(x, 0f, 0f);

    [Fact]
    public void PlatesSlotsKitchenAndClock()
    {
        BuildRestaurant(1);
        b.Play();
        Interactable plate = plates[0];
        Assert.True(plate.rigidbody.isKinematic && plate.surfaceCollider.isTrigger);
        Drop(plate, bin);
        Assert.True(slots[0].plateStored == null && !plate.gameObject.activeSelf && Played("cooking"));
        // The smoke is stopped so that the later isPlaying check proves the finished cooking
        // restarted it.
        b.effects.smokeParticles.Stop();
        Host.Wait(1f);
        Assert.True(plate.gameObject.activeSelf && Played("finishedCooking") && b.effects.smokeParticles.isPlaying);
        Near(Place(0.5f), plate.transform.position);
        Host.Wait(0.8f);
        Drop(plate, slots[0]);
        Host.Wait(0.2f);
        // After the finished plate is dragged back, the slot stores that same object again.
        Assert.Same(plate.gameObject, slots[0].plateStored.gameObject);

        GameObject touch = Find("ClockTouch");
        Assert.True(Host.Tap(touch) && Played("clock"));
        Host.Wait(1f);
        // A tap 1 s after the first one is refused while the clock is still turning.
        Assert.False(Host.Tap(touch));
        Host.Wait(1f);
        Assert.Equal(270f, clock.hourHand.localEulerAngles.z, 1);
        Host.Wait(1.9f);
        // At 2 s the hour hand reads 270 degrees about z; at 3.9 s the minute hand reads 323.
        Assert.Equal(323f, clock.minuteHand.localEulerAngles.z, 0);
        // Three more tap-and-wait rounds give hour hands of 30, 70 and 270 degrees, in that order.
        foreach (float hour in new[] { 30f, 70f, 270f })
        {
            Host.Tap(touch);
            Host.Wait(2f);
            Assert.Equal(hour, clock.hourHand.localEulerAngles.z, 1);
        }
    }

    [Fact]
    public void Plates_OnePerSlot_TwoCookAndTheRestQueue()
    {
        BuildRestaurant(3);
        Interactable cup = Item("Cup", new Vector3(-2f, 0f, 6.5f));
        b.Play();
        Drop(plates[0], slots[1]);
        Drop(cup, slots[0]);
        // Slot1 still holds Plate1 and refuses Plate0, and slot0 refuses the cup, so Plate0 has
        // left slot0 and slot0 ends empty.
        Assert.True(slots[0].plateStored == null && slots[1].plateStored.name == "Plate1");
        foreach (Interactable plate in plates)
        {
            Drop(plate, bin);
        }
        Host.Wait(1.8f);
        Near(Place(0.5f), plates[0].transform.position);
        Near(Place(-0.5f), plates[1].transform.position);
        // After 1.8 s two plates are cooked, at +0.5 and -0.5, and the third waits hidden.
        Assert.False(plates[2].gameObject.activeSelf);
        DragOff(plates[0]);
        Host.Wait(1f);
        // Taking Plate0 off frees the +0.5 place, and within 1 s Plate2 appears exactly there.
        Assert.True(plates[2].gameObject.activeSelf && plates[2].transform.position == Place(0.5f));
    }
}
