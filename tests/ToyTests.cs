/*
 * Adds tap toys, indoor fixtures, storable street items and tools to a start scene, then drives
 * them by taps and drags through Host and checks their views, particles, sounds and room audio
 * lists. Tap toys each get a "Touch" child with a touch area and a "View" child, and Tap("X") taps
 * XTouch. Sounds counts live objects named after a clip that carry an AudioSource, so it counts
 * sound instances rather than asking whether one plays. Storable items are Interactables under
 * outdoor room 3's "Interactables" group, and DropToy adds a shelf that takes one medium item.
 */
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// Toys that answer a tap, toys that act after a drop, tools that act while dragged.
/// </summary>
public class ToyTests
{
    static void Near(float expected, float actual, float tolerance = 0.02f)
    {
        // The failure message is just the actual value.
        Assert.True(Mathf.Abs(expected - actual) < tolerance, "" + actual);
    }

    static void Turned(Transform t, float x, float y, float z)
    {
        // Comparing quaternions to within 1° avoids false failures where an Euler angle reads 360
        // instead of 0.
        Assert.True(Quaternion.Angle(Quaternion.Euler(x, y, z), t.localRotation) < 1f, "" + t.localEulerAngles);
    }

    static GameObject Find(string name)
    {
        return SceneBuilder.Find(name);
    }

    static bool Tap(string name)
    {
        // Tap("Sink") taps the object named "SinkTouch".
        return Host.Tap(Find(name + "Touch"));
    }

    /// <summary>Live sound kit sources playing this clip.</summary>
    static int Sounds(string clip)
    {
        // A count of 2 means two such sound objects are alive at once.
        return Host.objects.Count(o => o.name == clip && o.GetComponent<AudioSource>() != null);
    }

    static void WalkToThePark()
    {
        // Three steps right from room 3 reach room 6, the park; 1.2 s covers each move.
        for (int i = 0; i < 3; i++)
        {
            Host.Tap(Find("StreetRight"));
            Host.Wait(1.2f);
        }
    }

    /// <summary>A tap toy "NAME" with its children "NAMEView" and "NAMETouch".</summary>
    static T Toy<T>(SceneBuilder s, string name, Transform parent, float x) where T : Component
    {
        // Each toy sits at (x, 0.5, 3) under its room.
        T toy = s.Make<T>(name, parent, new Vector3(x, 0.5f, 3f));
        SceneBuilder.Touch(s.Make(name + "Touch", toy.transform), 1f, 1f);
        s.Make(name + "View", toy.transform);
        return toy;
    }

    static Transform View(string name)
    {
        return Find(name + "View").transform;
    }

    /// <summary>Park toys in room 6 (water on its source "ParkSound"), speaker in room 3, basin indoors.</summary>
    static SceneBuilder BuildPark()
    {
        SceneBuilder s = SceneBuilder.BuildStart(false);
        Transform park = s.outdoorRooms[6].transform, house = s.indoorRooms[3].transform;
        // The park source is on room 6's audio list; the fountain test shows its volume following
        // the current location.
        s.outdoorRooms[6].RoomAudioSources.Add(s.Make<AudioSource>("ParkSound"));
        // View finds the "BalloonsView" child that Toy has just made.
        Toy<Balloons_Tap>(s, "Balloons", park, -3f).View = View("Balloons");
        Toy<ParkSign_Tap>(s, "Sign", park, 3f).signView = View("Sign");
        Toy<Fountain_ToggleParticles>(s, "Fountain", park, 0f).FountainParticles = Find("FountainView");
        SinkTap tap = Toy<SinkTap>(s, "Sink", house, -3f);
        tap.tapView = Find("SinkView");
        tap.water = s.Make("SinkWater", tap.transform);
        // The sink test shows RunningWater added to and removed from this room's audio list.
        tap.roomController = s.indoorRooms[3];
        Soap soap = Toy<Soap>(s, "Soap", house, -2f);
        soap.SoapView = View("Soap");
        soap.Bubbles = s.Make("SoapBubbles", soap.transform);
        // The soap's touch detector is its own touch collider; the sink test shows taps on it
        // failing for about two seconds after a soap tap.
        soap.touchDetector = Find("SoapTouch").GetComponent<BoxCollider2D>();
        Speaker speaker = Toy<Speaker>(s, "Speaker", s.outdoorRooms[3].transform, 4f);
        speaker.speakerView = View("Speaker");
        speaker.particles = s.Make<ParticleSystem>("SpeakerParticles", speaker.transform);
        s.Play();
        return s;
    }

    [Fact]
    public void ParkAndStreetToysAnswerATap()
    {
        SceneBuilder s = BuildPark();
        // Sink, soap and speaker are reached from room 3 without walking.
        Assert.True(Tap("Sink") && Tap("Soap") && Tap("Speaker"));
        // A speaker tap mutes the music.
        Assert.True(Find("SinkWater").activeSelf && Find("SoapBubbles").activeSelf && SceneSound.instance.musicSource.mute);
        WalkToThePark();
        Assert.True(Tap("Fountain") && Tap("Balloons") && Tap("Sign"));
        // The fountain starts on, so the first tap hides it and stops the park sound.
        Assert.False(Find("FountainView").activeSelf || Find("ParkSound").GetComponent<AudioSource>().isPlaying);
        // Balloons and sign each leave one live tap sound.
        Assert.Equal(2, Sounds("onTapBallonsAndSign"));
        Assert.True(s.effects.tapParticles.isPlaying);
    }

    [Fact]
    public void FountainWaterFollowsTheLocationAndTheTapTogglesIt()
    {
        BuildPark();
        AudioSource water = Find("ParkSound").GetComponent<AudioSource>();
        WalkToThePark();
        Tap("Fountain");
        // One tap turns the fountain off: no sound and no loop.
        Assert.False(water.isPlaying || water.loop);
        Tap("Fountain");
        // The second tap turns it on with the looping FountainWater clip.
        Assert.True(Find("FountainView").activeSelf && water.isPlaying && water.loop && water.clip.name == "FountainWater");
        // From room 6: room 7 gives 0.5, back in 6 gives 1, indoors gives 0, out again 1, room 5
        // gives 0.5, room 4 gives 0.
        foreach ((string button, float volume) in new[] { ("StreetRight", 0.5f), ("StreetLeft", 1f), ("Enter6", 0f), ("Exit6", 1f), ("StreetLeft", 0.5f), ("StreetLeft", 0f) })
        {
            Assert.True(Host.Tap(Find(button)));
            Host.Wait(1.5f);
            Near(volume, water.volume);
        }
    }

    [Fact]
    public void BalloonsAndSignSpinTwoTurnsAndIgnoreTapsUntilTheSpinEnds()
    {
        BuildPark();
        WalkToThePark();
        foreach (string name in new[] { "Balloons", "Sign" })
        {
            Transform view = View(name);
            Tap(name);
            Host.Wait(0.5f);
            // Half a second after the tap the view is well turned.
            Assert.True(Quaternion.Angle(Quaternion.identity, view.localRotation) > 20f);
            Tap(name);
            // A tap during the spin adds no second sound.
            Assert.Equal(1, Sounds("onTapBallonsAndSign"));
            Host.Wait(0.5f);
            // One second after the first tap the view is back at identity.
            Turned(view, 0f, 0f, 0f);
            Host.Wait(1f);
            Tap(name);
            Assert.Equal(1, Sounds("onTapBallonsAndSign"));
            // The extra wait lets the toy settle before the next one is tapped.
            Host.Wait(1.2f);
        }
    }

    [Fact]
    public void SinkRunsItsWaterWhileOnAndTheSoapIsOffToTouchForTwoSeconds()
    {
        SceneBuilder s = BuildPark();
        Assert.True(Tap("Sink") && Tap("Soap"));
        // RunningWater exists only after the sink is turned on; it loops and is on indoor room 3's
        // audio list.
        AudioSource running = Find("RunningWater").GetComponent<AudioSource>();
        Assert.True(running.loop);
        Assert.Contains(running, s.indoorRooms[3].RoomAudioSources);
        // The soap view is squashed right at the tap.
        Assert.Equal(new Vector3(1.2f, 0.8f, 1f), View("Soap").localScale);
        Host.Wait(1.1f);
        Turned(View("Sink"), 0f, 0f, 180f);
        Assert.True(running.isPlaying);
        // 1.1 s after the soap tap it still refuses taps.
        Assert.False(Tap("Soap"));

        Tap("Sink");
        // Turning the sink off hides its water, stops and unloops the sound and removes it from
        // the room list.
        Assert.False(Find("SinkWater").activeSelf || running.isPlaying || running.loop);
        Assert.DoesNotContain(running, s.indoorRooms[3].RoomAudioSources);
        Host.Wait(0.2f);
        Assert.True(View("Sink").localEulerAngles.z > 270f);
        Host.Wait(0.6f);
        // 1.9 s after the soap tap it still refuses; at 2.2 s it accepts.
        Assert.False(Tap("Soap"));
        Host.Wait(0.3f);
        Turned(View("Sink"), 0f, 0f, 0f);
        Assert.True(Tap("Soap"));
    }

    [Fact]
    public void SpeakerRestsWhileTheMusicIsOffAndDancesWhenItIsBack()
    {
        BuildPark();
        ParticleSystem particles = Find("SpeakerParticles").GetComponent<ParticleSystem>();
        Tap("Speaker");
        Assert.Equal(1, Sounds("OnTapSound"));
        // With the music muted by this tap the speaker shows no particles.
        Assert.False(particles.isPlaying);
        Host.Wait(1.6f);
        // By 1.6 s the view is back at unit scale.
        Assert.Equal(Vector3.one, View("Speaker").localScale);
        Tap("Speaker");
        // The second tap brings the music back and starts the particles, and the view is then
        // scaled above 1.
        Assert.True(particles.isPlaying && !SceneSound.instance.musicSource.mute);
        Host.Wait(0.4f);
        Assert.True(View("Speaker").localScale.y > 1.01f);
    }

    /// <summary>A storable street item "NAME" with "NAMEPart" (in its View) and "NAMEParticles".</summary>
    static T Item<T>(SceneBuilder s, string name, float x, out Transform part, out GameObject particles) where T : Component
    {
        // Placed at (x, 0, 2) with a 0.4 × 0.3 × 0.3 size and made storable before the toy
        // component is added.
        Interactable item = s.MakeInteractable(name, s.outdoorRooms[3].transform.Find("Interactables"), new Vector3(x, 0f, 2f), new Vector3(0.4f, 0.3f, 0.3f));
        item.gameObject.AddComponent<InteractableStorable>();
        part = s.Make(name + "Part", item.transform.Find("View")).transform;
        particles = s.Make<ParticleSystem>(name + "Particles", item.transform).gameObject;
        return item.gameObject.AddComponent<T>();
    }

    /// <summary>Drags the item up by 60 px in five frames and holds it.</summary>
    static void PickUp(string name)
    {
        GameObject touch = SceneBuilder.TouchTarget(Find(name));
        // The press is not released here, so the item stays held until Host.Release.
        Host.Press(touch);
        Vector2 from = Host.ScreenPoint(touch);
        for (int i = 1; i <= 5; i++)
        {
            // 12 px per frame for five frames gives the 60 px lift.
            Host.MoveTo(from + new Vector2(0f, 12f * i));
            Host.Step();
        }
    }

    /// <summary>Truck, UFO, a one-item shelf; drops the toy and may step until it starts.</summary>
    static Interactable DropToy(string name, bool untilStarted = true)
    {
        SceneBuilder s = SceneBuilder.BuildStart(false);
        Item<Truck>(s, "Truck", -2f, out Transform box, out _).Box = box;
        UFO ufo = Item<UFO>(s, "Ufo", 2f, out _, out GameObject particles);
        ufo.Particles = particles;
        particles.SetActive(false);
        ufo.Animator = ufo.transform.Find("View").gameObject.AddComponent<Animator>();
        // The shelf at z 6.5 has only one medium slot, its own transform, and starts empty.
        ReceiverStorable shelf = s.Make<ReceiverStorable>("Shelf", s.outdoorRooms[3].transform, new Vector3(0f, 0f, 6.5f));
        SceneBuilder.Receiver(shelf.gameObject, new Vector3(1.5f, 1f, 1f));
        shelf.destinationsBooks = shelf.destinationsSmall = shelf.destinationsBig = new Transform[0];
        shelf.destinationsMedium = new[] { shelf.transform };
        shelf.interactablesStoredOnStart = new InteractableStorable[0];
        s.Play();
        SceneSound.instance.truckBoing.length = 5f;
        Interactable toy = Find(name).GetComponent<Interactable>();
        // The drop ends at screen point (350, 300); with untilStarted it steps up to 60 frames
        // until the toy is busy.
        Host.Drag(SceneBuilder.TouchTarget(toy.gameObject), new Vector2(350f, 300f));
        for (int i = 0; untilStarted && i < 60 && !toy.GetBusy(); i++)
        {
            Host.Step();
        }
        return toy;
    }

    [Fact]
    public void DroppedTruckRestsThenSpinsTiltsItsBoxAndIsFreeAgain()
    {
        Interactable truck = DropToy("Truck");
        Transform view = truck.view.transform, box = Find("TruckPart").transform;
        // While busy the truck is kinematic and at ground height.
        Assert.True(truck.rigidbody.isKinematic);
        Near(0f, truck.transform.position.y);
        Host.Wait(1f);
        Near(180f, view.localEulerAngles.y, 15f);
        // By 1 s it has turned about 180° and three truckBoing sounds exist; by 2.6 s there are
        // four and the box is tilted 35°.
        Assert.Equal(3, Sounds("truckBoing"));
        Host.Wait(1.6f);
        Assert.Equal(4, Sounds("truckBoing"));
        Turned(box, 35f, 0f, 0f);
        Host.Wait(0.6f);
        Assert.True(truck.GetBusy());
        Host.Wait(0.2f);
        // Between 3.2 s and 3.4 s it stops being busy, is no longer kinematic, and the box is
        // level again.
        Assert.False(truck.GetBusy() || truck.rigidbody.isKinematic);
        Turned(box, 0f, 0f, 0f);
    }

    [Fact]
    public void UfoAtRestPlaysItsStateOnceAndIsResetAtFourSeconds()
    {
        Interactable ufo = DropToy("Ufo");
        Animator animator = ufo.view.GetComponent<Animator>();
        GameObject particles = Find("UfoParticles");
        // At the start the particles show, the animator runs at speed 1 and one prepareUfo sound
        // plays.
        Assert.True(particles.activeSelf && animator.speed == 1f && Sounds("prepareUfo") == 1);
        Host.Wait(2.4f);
        Assert.True(particles.activeSelf);
        Host.Wait(0.15f);
        // The particles go off between 2.4 s and 2.55 s, when groundingUfo plays.
        Assert.False(particles.activeSelf);
        Assert.Equal(1, Sounds("groundingUfo"));
        Host.Wait(1.5f);
        Assert.False(ufo.GetBusy() || ufo.rigidbody.isKinematic);
        // At about 4 s the UFO is free, with the animator held still in the "UFO" state.
        Assert.True(animator.currentState == "UFO" && animator.speed == 0f);
    }

    [Theory]
    [InlineData("Truck")]
    [InlineData("Ufo")]
    public void PickingUpAgainCancelsAPendingStartAndAShelfDropStartsNothing(string name)
    {
        Interactable toy = DropToy(name, false);
        // Two frames after the drop the toy is picked up again, before it has started.
        Host.Step(2);
        PickUp(name);
        Host.Wait(1.5f);
        // Held for 1.5 s, it stays idle.
        Assert.False(toy.GetBusy());
        Host.Release();
        Host.Wait(1f);
        // A new drop starts it within a second; four more seconds let it finish.
        Assert.True(toy.GetBusy());
        Host.Wait(4f);

        Host.Drag(SceneBuilder.TouchTarget(toy.gameObject), Find("Shelf"));
        // Dropped on the shelf it is stored, and 1.5 s later it has not started.
        Assert.True(toy.storable.IsStored);
        Host.Wait(1.5f);
        Assert.False(toy.GetBusy());
    }

    [Fact]
    public void ToolsActWhileDraggedAndReturnToRestOnDrop()
    {
        SceneBuilder s = SceneBuilder.BuildStart(false);
        var broom = Item<Broom_MoveOnDrag>(s, "Broom", -3f, out Transform part, out GameObject particles);
        broom.DustParticles = particles;
        (broom.BroomView = part).localRotation = Quaternion.Euler(0f, 90f, 0f);
        broom.BroomObj = s.Make("BroomStick", part).transform;
        var salt = Item<SaltPepper_DropParticles>(s, "Salt", -1.5f, out part, out particles);
        salt.VesselView = part;
        salt.Particles = particles;
        var oil = Item<OilVinegar_DropParticles>(s, "Oil", 0f, out part, out particles);
        oil.VesselView = part;
        oil.Particles = particles;
        oil.DropRotataion = 30f;
        Item<Spray>(s, "Spray", 1.5f, out _, out particles).Particles = particles;
        var phone = Item<Phone>(s, "Phone", 3f, out part, out particles);
        phone.View = part;
        phone.Particles = particles;
        s.Play();

        PickUp("Broom");
        Host.Wait(0.4f);
        // While held the dust shows; one DusterBroom sound by 0.4 s, two by 0.75 s.
        Assert.True(broom.DustParticles.activeSelf);
        Assert.Equal(1, Sounds("DusterBroom"));
        Host.Wait(0.35f);
        Assert.Equal(2, Sounds("DusterBroom"));
        Host.Release();
        // Release turns the dust off at once; 1.2 s later the view is back at rest with no sound
        // left.
        Assert.False(broom.DustParticles.activeSelf);
        Host.Wait(1.2f);
        Turned(broom.BroomView, 0f, 90f, 0f);
        Assert.Equal(0, Sounds("DusterBroom"));

        PickUp("Salt");
        Host.Wait(0.3f);
        // The salt vessel turns about 180° on z by 0.3 s; by 0.7 s it is pouring and raised above
        // 0.4.
        Near(180f, salt.VesselView.localEulerAngles.z, 15f);
        Host.Wait(0.4f);
        Assert.True(salt.Particles.GetComponent<ParticleSystem>().isPlaying && salt.VesselView.localPosition.y > 0.4f);
        Host.Release();
        Assert.False(salt.Particles.activeSelf);
        Host.Wait(1f);
        Turned(salt.VesselView, 0f, 0f, 0f);

        PickUp("Oil");
        Host.Wait(0.3f);
        Assert.True(oil.Particles.activeSelf);
        // Held oil tilts 45° on z with particles on; 0.3 s after release the particles are off and
        // it rests at DropRotataion on y.
        Turned(oil.VesselView, 0f, 0f, 45f);
        Host.Release();
        Host.Wait(0.3f);
        Assert.False(oil.Particles.activeSelf);
        Turned(oil.VesselView, 0f, 30f, 0f);

        GameObject spray = Find("SprayParticles");
        PickUp("Spray");
        // The spray's particles follow the hold exactly, with no delay.
        Assert.True(spray.activeSelf);
        Host.Release();
        Assert.False(spray.activeSelf);

        PickUp("Phone");
        AudioSource call = Find("PhoneConversation").GetComponent<AudioSource>();
        Host.Wait(0.5f);
        // Held, the phone plays a looping conversation with particles and its view level; release
        // stops both at once, and 0.3 s later the view rests at (20, -60, 0).
        Assert.True(call.isPlaying && call.loop && phone.Particles.activeSelf);
        Turned(phone.View, 0f, 0f, 0f);
        Host.Release();
        Assert.False(call.isPlaying || phone.Particles.activeSelf);
        Host.Wait(0.3f);
        Turned(phone.View, 20f, -60f, 0f);
    }
}
