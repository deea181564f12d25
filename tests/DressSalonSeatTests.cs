/*
 * Drives a built scene through simulated touches and checks dressing, clothes racks, style tools,
 * salon tools and a seat that captures characters. Each test builds the start scene, adds its own
 * items under the fourth outdoor room, calls Play and then moves a simulated finger with the Host
 * frame stepper. The helpers read results back from the scene: which child of a group is shown,
 * which animator state a character is in, and how many sound objects of a clip name sit under the
 * game manager. Drag helpers aim 6% of the screen height below the target, so that the carried
 * item ends up over it.
 */
using System.Linq;
using UnityEngine;
using Xunit;
using static CharacterType;
using static OutfitType;
using static StyleType;

/// <summary>
/// Dress and racks, salon tools, seats.
/// </summary>
public class DressSalonSeatTests
{
    /// <summary>
    /// Test items are placed under the "Interactables" child of the fourth outdoor room.
    /// </summary>
    static Transform Items(SceneBuilder s) => s.outdoorRooms[3].transform.Find("Interactables");
    static GameObject Touch(Component c) => SceneBuilder.TouchTarget(c.gameObject);
    static GameObject Find(string name) => SceneBuilder.Find(name);
    static Transform Kit => GameManager.instance.transform;
    /// <summary>
    /// Counts the game manager's direct children named after the clip; the tests read this as how
    /// many times that clip was started.
    /// </summary>
    static int Sounds(string clip) => Kit.Cast<Transform>().Count(t => t.name == clip);
    /// <summary>
    /// Searches inactive children too, and returns the first match by name. It throws when no part
    /// has that name.
    /// </summary>
    static Transform Part(Component c, string name) => c.GetComponentsInChildren<Transform>(true).First(t => t.name == name);
    static bool On(Component c, string name) => Part(c, name).gameObject.activeSelf;
    static Outfit Pool(OutfitType type) => SceneController.instance.clothesPool.GetOutfit(type);
    static string Pose(Component c) => c.GetComponentInChildren<Animator>().currentState;

    // Drags, finger kept down, till the item (6 % of the screen height above it) is over.
    static void Hover(GameObject from, GameObject over, int frames = 20)
    {
        Host.Press(from);
        Glide(Host.ScreenPoint(from), over, frames);
    }

    static void Glide(Vector2 a, GameObject over, int frames = 20)
    {
        // The end point sits 6% of the screen height below the target, so the item carried above
        // the finger covers the target.
        Vector2 b = Host.ScreenPoint(over) - new Vector2(0f, Screen.height * 0.06f);
        for (int i = 1; i <= frames; i++)
        {
            // Progress is 2i/frames capped at 1, so the finger arrives halfway through and waits
            // there. With 20 frames it reaches the end at frame 10 and stays for 10 more. The
            // alternating one-pixel offset keeps the pointer moving on every frame.
            Host.MoveTo(Vector2.Lerp(a, b, Mathf.Min(1f, 2f * i / frames)) + new Vector2(0f, i % 2));
            Host.Step();
        }
    }

    static void Drop(GameObject from, GameObject over) { Hover(from, over); Host.Release(); }

    // The one shown child of the group, else -1.
    static int Shown(Component c, string group)
    {
        Transform g = Part(c, group);
        // Zero active children or more than one both give -1, so -1 also means that no single
        // choice is shown.
        int[] on = Enumerable.Range(0, g.childCount).Where(i => g.GetChild(i).gameObject.activeSelf).ToArray();
        return on.Length == 1 ? on[0] : -1;
    }

    static T Tool<T>(SceneBuilder s, string name, float x) where T : Component
    {
        // Each tool is an interactable at (x, 0, 3) with a scale of 0.3, and the component is
        // added onto it.
        return s.MakeInteractable(name, Items(s), new Vector3(x, 0f, 3f), Vector3.one * 0.3f).gameObject.AddComponent<T>();
    }

    static ChangeStyle Styler(SceneBuilder s, StyleType type)
    {
        ChangeStyle style = Tool<ChangeStyle>(s, "Styler", 0.5f);
        style.styleType = type;
        return style;
    }

    static InteractableClothes Clothes(SceneBuilder s, string name, float x, OutfitType outfit, CharacterType fits)
    {
        // The final flag is true only when no adult bit is set. Kid_Male | Kid_Female gives true,
        // while Adult_Female | Kid_Female gives false.
        return s.MakeClothes(name, Items(s), new Vector3(x, 0f, 3f), outfit, fits, (fits & Any_Adult) == 0);
    }

    [Fact]
    public void DressingACharacterHangsWhatItReplacesOnARack()
    {
        SceneBuilder s = SceneBuilder.BuildStart(false);
        InteractableClothes sweater = Clothes(s, "Sweater", -0.5f, Sweater, Adult_Female | Kid_Female);
        s.Play();
        Character mother = s.mother;
        InteractableClothes dress = mother.characterLook.characterClothesTop;
        // A 2 s Dress clip fixes the timing below: the mother is still dressing 2.2 s after the
        // drop and is idle by 3 s.
        mother.GetComponentInChildren<Animator>().stateLengths["Dress"] = 2f;
        Drop(Touch(sweater), Touch(mother));
        Assert.True(mother.characterLook.characterClothesTop == sweater && !sweater.gameObject.activeSelf);
        // The sweater's pool parts move onto the mother's body and arm pivots, and the replaced
        // dress's pelvis returns under its own pool object.
        Assert.True(Pool(Sweater).bodyUp.parent == mother.BodyPivot && Pool(Sweater).sleeveRight.parent.name == "Pivot_Arm_UP_R");
        Assert.Equal(Pool(Dress).transform, Pool(Dress).pelvis.parent);
        // The sweater replaces only the top, so the default shirt hides and the default shorts
        // stay shown.
        Assert.True(!On(mother, "Character_Default_Shirt") && On(mother, "Character_Default_Shorts"));
        Assert.Equal(s.adultRack.storedClothesGroup, dress.transform.parent);
        // The particles and OnSuccess start at the drop, but the change-clothes sound waits for
        // the Dress pose.
        Assert.True(s.effects.successParticles.isPlaying && Sounds("OnSuccess") == 1 && Sounds("MotherChangeClothes") == 0);
        Host.Wait(0.6f);
        Assert.True(Pose(mother) == "Dress" && Sounds("MotherChangeClothes") == 1);
        Host.Wait(1.6f);
        Assert.True(mother.GetComponent<Interactable>().GetBusy() && Pose(mother) == "Dress");
        Host.Wait(0.8f);
        Assert.True(!mother.GetComponent<Interactable>().GetBusy() && Pose(mother) == "Idle");

        Host.Tap(Find("Enter3"));
        Host.Wait(2f);
        GameObject touch = Find("AdultRackTouch"), kidRack = Find("KidRackTouch");
        // With 6 frames the finger reaches the kid rack at frame 3. Pulling from the rack touch
        // hides that touch and takes out the stored dress for dragging.
        Hover(touch, kidRack, 6);
        Assert.True(!touch.activeSelf && dress.interactable.dragAndDrop.IsDragging && !dress.isStored);
        // The glide continues to the kid rack before release, so the dress is moved to the other
        // rack.
        Glide(Host.ScreenPoint(touch), kidRack);
        Host.Release();
        Host.Wait(0.3f);
        Assert.True(touch.activeSelf && dress.transform.parent == s.kidRack.storedClothesGroup);
        // The dress hangs at local x -0.75 on the kid rack.
        Assert.Equal(new Vector3(-0.75f, 0f, 0f), dress.transform.localPosition);
    }

    // Kids' clothes hang on kids' racks first, others on the adults' (one slot), then the other.
    [Fact]
    public void TypesLayersAndRacksDecideWhatIsWornAndWhereItHangs()
    {
        SceneBuilder s = SceneBuilder.BuildStart(false);
        // With animation changes off, the seated father keeps SitDown and no change-clothes sound
        // plays.
        s.bench.allowAnimationChanges = false;
        // With one slot the adult rack fills after one item, so the next adult item overflows to
        // the kids' rack.
        s.adultRack.maxMembers = 1;
        InteractableClothes kids = Clothes(s, "KidShorts", 0.5f, Shorts, Kid_Male | Kid_Female);
        InteractableClothes gown = Clothes(s, "Gown", -0.5f, Dress, Any_Adult);
        InteractableClothes shorts = Clothes(s, "Shorts", -1f, Shorts, Adult_Male);
        s.Play();
        CharacterLook look = s.father.characterLook;
        InteractableClothes shirt = look.characterClothesTop, trousers = look.characterClothesBottom, skirt = s.daughter.characterLook.characterClothesBottom;

        // Kids' shorts are refused by the father, so his trousers stay on.
        Drop(Touch(kids), Touch(s.father));
        Assert.Same(trousers, look.characterClothesBottom);
        Drop(Touch(kids), Touch(s.daughter));
        Assert.True(s.daughter.characterLook.characterClothesBottom == kids && skirt.transform.parent == s.kidRack.storedClothesGroup);

        // A gown takes both slots: the shirt fills the single adult slot and the trousers overflow
        // to the kids' rack.
        Drop(Touch(gown), Touch(s.father));
        Assert.True(look.characterClothesTop == gown && look.characterClothesBottom == null);
        Assert.False(On(look, "Character_Default_Shirt") || On(look, "Character_Default_Shorts"));
        Assert.Equal(Pool(Trousers).transform, Pool(Trousers).legDownLeft.parent);
        Assert.True(shirt.transform.parent == s.adultRack.storedClothesGroup && trousers.transform.parent == s.kidRack.storedClothesGroup);
        Host.Wait(0.6f);
        Assert.True(Pose(look) == "SitDown" && Sounds("FatherChangeClothes") == 0);

        // Adult shorts take only the bottom slot, so the gown comes off, the top is left empty and
        // the default shirt shows. The adult rack is full, so the gown goes to the kids' rack.
        Drop(Touch(shorts), Touch(s.father));
        Assert.True(look.characterClothesTop == null && look.characterClothesBottom == shorts && On(look, "Character_Default_Shirt"));
        Assert.Equal(s.kidRack.storedClothesGroup, gown.transform.parent);
    }

    // The mother starts with a hat that hides hair: haircuts show VisibleWithHat till it is off.
    [Fact]
    public void StyleToolHeldOverACharacterChangesItEachSecond()
    {
        SceneBuilder s = SceneBuilder.BuildStart(false);
        ChangeStyle style = Styler(s, Haircut);
        // The scissors get a view and two blade transforms under it.
        Scissors scissors = style.gameObject.AddComponent<Scissors>();
        scissors.View = style.transform.Find("View");
        scissors.Left = s.Make("BladeL", scissors.View).transform;
        scissors.Right = s.Make("BladeR", scissors.View).transform;
        Transform hairs = s.mother.HeadPivot.Find("AdultHairs");
        // Each hair gets both markers, so the test can see which one the hat state shows.
        foreach (Transform hair in hairs)
        {
            s.Make("HideWithHat", hair);
            s.Make("VisibleWithHat", hair);
        }
        // The hat is for the head only, hides hair, and is the mother's starting head item.
        InteractableWearable hat = Tool<InteractableWearable>(s, "Hat", -1f);
        hat.IsWearableOnHand = false;
        hat.IsWearableOnHead = hat.HideHair = true;
        s.mother.GetComponent<CharacterStartingConditions>().startingHeadWearable = hat.GetComponent<Interactable>();
        System.Func<int, bool> hatLook = i => !On(hairs.GetChild(i), "HideWithHat") && On(hairs.GetChild(i), "VisibleWithHat");
        s.Play();
        Assert.True(Shown(s.mother, "AdultHairs") == 12 && hatLook(12));

        // The tool is held over the mother without release. The style changes once within 0.8 s
        // and again after another second, while OnSuccess plays only on the first change.
        Hover(Touch(style), Touch(s.mother));
        Host.Wait(0.8f);
        Assert.Equal(2, Shown(s.mother, "AdultHairs"));
        Assert.True(s.effects.successParticles.isPlaying && Sounds("OnSuccess") == 1);
        Host.Wait(1f);
        Assert.True(Shown(s.mother, "AdultHairs") == 7 && Sounds("OnSuccess") == 1);
        Assert.InRange(Sounds("scissors"), 2, 3);
        // After release the last style (7) stays, still in its hat look.
        Host.Release();
        Host.Wait(1.2f);
        Assert.True(Shown(s.mother, "AdultHairs") == 7 && hatLook(7));
        // Dragging from the head touch detector to Enter3 takes the hat off, and HideWithHat shows
        // again.
        Drop(s.mother.HeadTouchDetector.gameObject, Find("Enter3"));
        Assert.True(s.mother.HeadInteractable == null && On(hairs.GetChild(7), "HideWithHat"));
    }

    // Hair and beard child: style x colours + colour - 1, 5 colours for adults, 4 for kids.
    [Theory]
    [InlineData(Haircut, "Mother", "AdultHairs", 12, 2, 1)]
    [InlineData(HairColor, "Daughter", "KidHairs", 11, 8, 1)]
    [InlineData(Beard, "Father", "Beards", 1, 6, 1)]
    [InlineData(Beard, "Mother", "AdultHairs", 12, 12, 0)]
    [InlineData(SkinColor, "Son", "Character_Heads", 0, 1, 1)]
    [InlineData(Haircut, "Rex", "KidHairs", -1, -1, 0)]
    public void StyleToolDroppedAppliesOnceAndGoesBack(StyleType type, string who, string group, int before, int after, int successes)
    {
        // The Beard row on the mother and the Rex row expect no change and no success sound.
        SceneBuilder s = SceneBuilder.BuildStart(false);
        ChangeStyle style = Styler(s, type);
        s.MakeCharacter("Rex", Dog, Items(s), new Vector3(-3.8f, 0f, 2f));
        s.Play();
        Character character = Find(who).GetComponent<Character>();
        Vector3 start = style.transform.position;
        Assert.Equal(before, Shown(character, group));

        Drop(Touch(style), Touch(character));
        Assert.Equal(successes, Sounds("OnSuccess"));
        Host.Wait(0.5f);
        Assert.Equal(after, Shown(character, group));
        // After the drop the tool returns to where it started, within 0.01.
        Assert.True(Vector3.Distance(start, style.transform.position) < 0.01f);
        // A skin colour must select the same child in each listed body group as in the heads.
        Assert.True(type != SkinColor || new[] { "Noses", "Chins", "Hands_L", "Hands_R", "Legs_L", "Legs_R" }.All(g => Shown(character, "Character_" + g) == after));
    }

    [Fact]
    public void ToolsPlayTheirSoundsAndParticlesWhileDragged()
    {
        SceneBuilder s = SceneBuilder.BuildStart(false);
        Brush brush = Tool<Brush>(s, "Brush", -1f);
        brush.View = brush.transform.Find("View");
        brush.endRotation = new Vector3(0f, 0f, 40f);
        HairDryer dryer = Tool<HairDryer>(s, "Dryer", -0.5f);
        Phone phone = Tool<Phone>(s, "Phone", 0.5f);
        // The dryer and the phone share one Views object.
        dryer.View = phone.View = s.Make("Views").transform;
        dryer.Particles = s.Make("Air", dryer.transform);
        phone.Particles = s.Make("Waves", phone.transform);
        GachaWhistle whistle = Tool<GachaWhistle>(s, "Whistle", -1.5f);
        SetSurpriseEyes eyes = Tool<SetSurpriseEyes>(s, "Surprise", 1.5f);
        s.Play();
        GameObject away = Find("Enter3");

        Hover(Touch(brush), away);
        Host.Wait(2f);
        Assert.InRange(Sounds("hairBrush"), 2, 3);
        Host.Release();
        // Particles and the clip run while each tool is held. One step after release both stop and
        // no sound object of that clip is left.
        foreach ((Component tool, string clip, GameObject particles) in new (Component, string, GameObject)[] { (dryer, "HairDryer", dryer.Particles), (phone, "PhoneConversation", phone.Particles) })
        {
            Hover(Touch(tool), away);
            Host.Wait(1.5f);
            Assert.True(particles.activeSelf && Kit.Find(clip).GetComponent<AudioSource>().isPlaying);
            Host.Release();
            Host.Step();
            Assert.False(particles.activeSelf || Sounds(clip) > 0);
        }

        Hover(Touch(whistle), Touch(s.mother));
        Host.Wait(0.5f);
        Assert.Equal(1, Sounds("gachaWhistle"));
        Host.Release();

        // The surprise eyes show only while the tool is over the mother, and the normal eyes come
        // back once it is moved away.
        Hover(Touch(eyes), Touch(s.mother));
        Assert.True(On(s.mother, "MotherEyesSurprise") && !On(s.mother, "Pivot_Eyes_Normal"));
        Glide(Host.ScreenPoint(s.mother.gameObject), away);
        Assert.True(!On(s.mother, "MotherEyesSurprise") && On(s.mother, "Pivot_Eyes_Normal"));
        Host.Release();
    }

    [Fact]
    public void ASeatHoldsOneCharacterOfItsTypesAndLetsItBeDraggedOff()
    {
        SceneBuilder s = SceneBuilder.BuildStart(false);
        // The till is placed under the room itself rather than under its Interactables group.
        CashRegister register = s.MakeCashRegister("Till", Items(s).parent, new Vector3(0.3f, 0f, 4.5f));
        CaptureCharacter seat = register.GetComponent<CaptureCharacter>();
        seat.adultPositionWhenCaptured = new Vector3(0f, 0.5f, 0.1f);
        seat.adultRotationWhenCaptured = new Vector3(0f, 90f, 0f);
        Collider2D drawerTouch = Find("TillDrawerTouch").GetComponent<Collider2D>();
        // After Load and one step the son is already on the kid bench, and no capture sound has
        // played.
        s.Load();
        Host.Step();
        Assert.True(s.son.GetCaptor() == s.kidBench && Sounds("OnCharacterCaptured") == 0);
        s.Play();
        Character mother = s.mother;
        GameObject touch = Find("TillTouch");

        // The son is released from the kid bench but is not captured by the till's seat.
        Drop(Find("KidBenchTouch"), touch);
        Assert.True(s.son.GetCaptor() == null && !seat.isSomeoneCaptured);
        Drop(Touch(mother), touch);
        Assert.Same(seat, mother.GetCaptor());
        Assert.True(mother.transform.parent == seat.transform && mother.transform.localPosition == seat.adultPositionWhenCaptured);
        Assert.Equal(90f, mother.transform.Find("View").localEulerAngles.y, 3);
        Assert.Equal("SitDown", Pose(mother));
        Assert.True(On(mother, "MotherEyesSmile") && On(mother, "MotherMouth") && !On(mother, "Pivot_Eyes_Normal"));
        // A captured character is kinematic, and its head and body touch targets are disabled.
        Assert.False(!mother.GetComponent<Rigidbody>().isKinematic || mother.HeadTouchDetector.enabled || Touch(mother).GetComponent<Collider2D>().enabled);
        Assert.True(touch.GetComponent<Collider2D>().enabled && !drawerTouch.enabled);
        Assert.Equal(1, Sounds("OnCharacterCaptured"));
        // The seat is full, so the father stays on his bench and the mother stays seated.
        Drop(Find("BenchTouch"), touch);
        Assert.True(s.father.GetCaptor() == null && mother.GetCaptor() == seat);

        // A tap on the till moves the drawer to local z -0.5.
        Assert.True(Host.Tap(touch));
        Host.Wait(0.4f);
        Assert.Equal(-0.5f, register.cashRegisterDrawer.localPosition.z, 3);
        // Dragging from the till touch pulls the mother out, lifted above y 1, and the drawer
        // touch is enabled again in place of the till touch.
        Hover(touch, Find("Enter3"));
        Assert.Null(mother.GetCaptor());
        Assert.True(mother.GetComponentInChildren<InteractableDragAndDrop>().IsDragging && mother.transform.position.y > 1f);
        Assert.True(drawerTouch.enabled && !touch.GetComponent<Collider2D>().enabled);
        Host.Release();
    }
}
