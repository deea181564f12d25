/*
 * Builds a start scene through SceneBuilder, drives it with Host taps and timed waits, and checks
 * the camera, the active rooms, the game state, the sounds and the analytics posts. Time moves
 * only through Host.Wait and Host.Step, so each check is placed at a known delay after the tap
 * that started a move. The helpers turn the active rooms into a short code, compare floats within
 * a tolerance, and bring Euler angles into the -180 to 180 range. Each test builds its own scene.
 */
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// Walk the street, enter and leave a building, and the ambient props.
/// </summary>
public class StreetTests
{
    /// <summary>Taps StreetRight (+1) or StreetLeft (-1); with wait, lets the move end.</summary>
    static void Walk(int delta, bool wait = true)
    {
        // The tap must reach the arrow; a false return means its touch was off, as it is during a
        // move.
        Assert.True(Host.Tap(SceneBuilder.Find(delta > 0 ? "StreetRight" : "StreetLeft")));
        if (wait)
        {
            // 1.1 s is just past a whole move: the first test still sees Paused 0.5 s after the
            // tap and sees Playing by 1.1 s.
            Host.Wait(1.1f);
        }
    }

    /// <summary>The active rooms, e.g. "O3 O4 O5 I3".</summary>
    static string Active(SceneBuilder scene)
    {
        // Outdoor rooms are listed before indoor ones, and depth 0 gives "O", so "O3 O4 O5 I3"
        // means outdoor rooms 3 to 5 and indoor room 3 are active.
        return string.Join(" ", scene.outdoorRooms.Concat(scene.indoorRooms).Where(r => r.gameObject.activeSelf)
            .Select(r => (r.RoomDepth == 0 ? "O" : "I") + r.RoomNumber));
    }

    static bool Sounds(SceneBuilder scene, string clip)
    {
        // True only when a source under the game manager has the clip's name and is playing at
        // this moment.
        return scene.gameManager.GetComponentsInChildren<AudioSource>().Any(s => s.name == clip && s.isPlaying);
    }

    static bool Shown(string arrow)
    {
        return SceneBuilder.Find(arrow).activeSelf;
    }

    static void Near(float expected, float actual, float tolerance = 0.01f)
    {
        // The bound is strict, so a difference equal to the tolerance fails.
        Assert.True(Mathf.Abs(expected - actual) < tolerance, "expected " + expected + " but was " + actual);
    }

    static float Angle(float euler)
    {
        // DeltaAngle from 0 maps an angle into -180 to 180; a door read back as 245 becomes -115,
        // which is what the store test expects.
        return Mathf.DeltaAngle(0f, euler);
    }

    [Fact]
    public void StepSlidesTheCameraSwapsRoomsPostsTimeAndClosesTheDock()
    {
        SceneBuilder scene = SceneBuilder.BuildStart(false);
        // The wall is made and registered on outdoor room 4 before Load, and Load and Play are
        // then called by hand.
        BoxCollider wall = SceneBuilder.Receiver(scene.Make("Wall4", scene.outdoorRooms[4].transform), Vector3.one);
        // The tests below show this wall is enabled while room 4 is the current room and disabled
        // otherwise.
        scene.outdoorRooms[4].gameObject.AddComponent<DeactivateCollidersOnLocationChange>().locationColliders = new[] { wall };
        scene.Load();
        Host.Step();
        // The intro is taken to end 6 s after this step, so the posted room time should be the
        // span from then to the tap.
        float introEnd = Time.time + 6f;
        scene.Play();
        // Room 3 is current at the start, so room 4's wall is off.
        Assert.False(wall.enabled);
        // The dock is opened first so the step can show that a move closes it.
        Assert.True(Host.Tap(SceneBuilder.Find("DockHandle")));
        Host.Wait(1f);
        Assert.True(scene.dockSlider.dockOpened);
        Transform camera = scene.mainCamera.transform;

        float tapped = Time.time;
        Walk(1, false);
        Assert.Equal(GameState.Paused, scene.gameManager.gameState);
        Assert.Equal(4, scene.sceneController.actualRoom);
        Assert.False(scene.dockSlider.dockOpened);
        // The step posts exactly one TimeSpentInRoom event, naming the room that was left by
        // number and depth.
        var post = scene.gameManager.analyticsKit.posted.Single(p => p.name == "TimeSpentInRoom").parameters;
        Assert.Equal("3-Outdoor", post["Location"]);
        Near(tapped - introEnd, (float)post["TimeSpent"], 0.05f);
        Assert.True(wall.enabled);
        // Half way through the move: the state is still Paused and the camera is near 7, midway
        // from room 3 at 0 to room 4 at 14.
        Host.Wait(0.5f);
        Assert.Equal(GameState.Paused, scene.gameManager.gameState);
        Assert.False(Shown("Enter4Arrow"));
        Near(7f, camera.localPosition.x, 0.5f);

        Host.Wait(0.6f);
        // Rooms sit 14 apart with room 3 at x 0, so room n is at 14 × (n - 3): room 4 gives 14,
        // room 0 gives -42, room 7 gives 56.
        Assert.Equal(GameState.Playing, scene.gameManager.gameState);
        Near(14f, camera.localPosition.x);
        Near(-17.2f, camera.localPosition.z);
        // The current room and one neighbour on each side are active, plus indoor room 3 while the
        // current room is 2, 3 or 4.
        Assert.Equal("O3 O4 O5 I3", Active(scene));
        // The enter arrow of the new room appears only once the move has ended.
        Assert.True(Shown("Enter4Arrow"));
        Assert.False(Shown("Enter3Arrow"));
        Near(0f, scene.dockSlider.dockTransform.localPosition.y);

        Walk(-1, false);
        // Leaving hides the current room's enter arrow at once, before the camera moves.
        Assert.False(Shown("Enter4Arrow"));
        Host.Wait(1.1f);
        Assert.True(Shown("Enter3Arrow"));
        Assert.False(Shown("Enter4Arrow"));
        // Back in room 3, room 4's wall is off again.
        Assert.False(wall.enabled);
        Assert.Equal("O2 O3 O4 I3", Active(scene));
    }

    [Fact]
    public void StreetEndsKeepTheirRoomsAndRejectStepsPastThem()
    {
        SceneBuilder scene = SceneBuilder.BuildStart();
        scene.Play();
        Transform camera = scene.mainCamera.transform;
        Walk(1, false);
        Host.Wait(0.5f);
        // The touch is off during a move: a second step reaches nothing.
        Assert.False(Host.Tap(SceneBuilder.Find("StreetRight")));
        Host.Wait(0.6f);
        // The rejected second tap changed nothing: the first move still ends in room 4 at x 14.
        Assert.Equal(4, scene.sceneController.actualRoom);
        Near(14f, camera.localPosition.x);
        // The only post is the one from the first step, so the rejected tap posted nothing.
        Assert.Single(scene.gameManager.analyticsKit.posted);

        // Indexed by room number; each end room has one neighbour, and indoor room 3 shows only
        // for rooms 2 to 4.
        string[] expected = { "O0 O1", "O0 O1 O2", "O1 O2 O3 I3", "O2 O3 O4 I3", "O3 O4 O5 I3", "O4 O5 O6", "O5 O6 O7", "O6 O7" };
        for (int room = 3; room >= 0; room--)
        {
            Walk(-1);
            Assert.Equal(room, scene.sceneController.actualRoom);
            Assert.Equal(expected[room], Active(scene));
        }
        // Walk asserts that the tap reached the arrow, so at room 0 the arrow still takes taps but
        // the step is refused.
        Walk(-1);
        Assert.Equal(0, scene.sceneController.actualRoom);
        Near(-42f, camera.localPosition.x);
        // A refused step leaves the game Playing rather than Paused.
        Assert.Equal(GameState.Playing, scene.gameManager.gameState);
        for (int room = 1; room <= 7; room++)
        {
            Walk(1);
            Assert.Equal(expected[room], Active(scene));
        }
        Walk(1);
        Assert.Equal(7, scene.sceneController.actualRoom);
        // The right end stays at room 7, 14 × 4 = 56.
        Near(56f, camera.localPosition.x);
        Walk(-1);
        Assert.Equal(6, scene.sceneController.actualRoom);
    }

    [Fact]
    public void DockedCharactersComeBackOnlyInTheirOwnRoom()
    {
        SceneBuilder scene = SceneBuilder.BuildStart();
        scene.Play();
        Character[] family = { scene.father, scene.mother, scene.son, scene.daughter };
        // Enter indoor room 3 and open the dock there, which puts all four characters in it.
        Host.Tap(SceneBuilder.Find("Enter3"));
        Host.Wait(1.5f);
        Host.Tap(SceneBuilder.Find("DockHandle"));
        Host.Wait(0.6f);
        Assert.All(family, c => Assert.True(c.isCharacterInDock));
        GameObject sonButton = SceneBuilder.TouchTarget(SceneBuilder.Find("SonButton"));
        // Dragging the son 200 px up takes him out of the dock into indoor room 3.
        Host.Drag(sonButton, Host.ScreenPoint(sonButton) + new Vector2(0f, 200f));
        Host.Wait(1f);
        Assert.Contains(scene.son, scene.indoorRooms[3].RoomCharacters);
        Host.Tap(SceneBuilder.Find("Exit3"));
        Host.Wait(1.5f);
        // Leaving the building brings every character out of the dock.
        Assert.All(family, c => Assert.False(c.isCharacterInDock));

        // In room 4 the opened dock takes all four again, the son included.
        Walk(1);
        Host.Tap(SceneBuilder.Find("DockHandle"));
        Host.Wait(0.6f);
        Assert.All(family, c => Assert.True(c.isCharacterInDock));

        // Going to room 5 and back to 4 does not release them; only room 3 does.
        Walk(1);
        Walk(-1);
        Assert.All(family, c => Assert.True(c.isCharacterInDock));
        Walk(-1);
        Assert.All(family, c => Assert.False(c.isCharacterInDock));
        // Each is then under outdoor room 3, the son too, though he was dropped indoors.
        Assert.All(family, c => Assert.Same(scene.outdoorRooms[3], c.GetComponentInParent<RoomController>()));
    }

    [Fact]
    public void DepthButtonEntersAStoreAndTheExitButtonLeavesIt()
    {
        SceneBuilder scene = SceneBuilder.BuildStart();
        scene.Play();
        Walk(1);
        Transform camera = scene.mainCamera.transform;
        RoomController room = scene.outdoorRooms[4];
        // Enter4 starts a store entry from room 4, which plays enterStore.
        Assert.True(Host.Tap(SceneBuilder.Find("Enter4")));
        Assert.True(Sounds(scene, "enterStore"));
        Host.Wait(0.3f);
        // The sequence is timed from the tap: camera still at z -17.2 at 0.3 s, doors open to
        // ±115° by 0.5 s, facade raised to 4.7 by 1.0 s, camera in at z -9.7 by 1.4 s.
        Near(-17.2f, camera.localPosition.z);
        Host.Wait(0.2f);
        Near(-115f, Angle(room.doors[0].localEulerAngles.y));
        Near(115f, Angle(room.doors[1].localEulerAngles.y));
        Host.Wait(0.5f);
        Near(4.7f, room.facadeGroup.localPosition.y);
        Host.Wait(0.4f);
        Near(-9.7f, camera.localPosition.z);
        // Inside a store only its indoor room is active.
        Assert.Equal("I4", Active(scene));
        Assert.Equal(GameState.Playing, scene.gameManager.gameState);
        Host.Wait(0.7f);
        // 2.1 s after the tap the music is at full volume and the ambiance is silent.
        Near(1f, scene.sceneSound.musicSource.volume);
        Near(0f, scene.sceneSound.ambianceSource.volume);

        Assert.True(Host.Tap(SceneBuilder.Find("Exit4")));
        Assert.True(Sounds(scene, "closeStoreDoor"));
        // On exit the facade is still raised at the tap and is back at 0 within 1.4 s, with the
        // doors closed and the camera out.
        Near(4.7f, room.facadeGroup.localPosition.y);
        Host.Wait(1.4f);
        Near(0f, room.facadeGroup.localPosition.y);
        Assert.Equal(Quaternion.identity, room.doors[0].localRotation);
        Near(-17.2f, camera.localPosition.z);
        Assert.Equal("O3 O4 O5 I3", Active(scene));
        Host.Wait(0.7f);
        // Outside the volumes return to music 0.5 and ambiance 0.3.
        Near(0.5f, scene.sceneSound.musicSource.volume);
        Near(0.3f, scene.sceneSound.ambianceSource.volume);
    }

    [Fact]
    public void Room3OpensDeeperKeepsTheMusicAndNeighbourButtonsIgnoreTaps()
    {
        SceneBuilder scene = SceneBuilder.BuildStart();
        scene.Play();
        Transform camera = scene.mainCamera.transform;
        Host.Wait(1.5f);
        Assert.True(Host.Tap(SceneBuilder.Find("Enter3")));
        // Room 3 plays openWoodenDoor instead of the store sound.
        Assert.True(Sounds(scene, "openWoodenDoor"));
        Assert.False(Sounds(scene, "enterStore"));
        Host.Wait(1.5f);
        // Room 3 goes to z -8.5, not the store's -9.7.
        Near(-8.5f, camera.localPosition.z);
        Assert.Equal("I3", Active(scene));
        Host.Wait(1f);
        // The volumes stay at the street levels of 0.5 and 0.3 inside room 3.
        Near(0.5f, scene.sceneSound.musicSource.volume);
        Near(0.3f, scene.sceneSound.ambianceSource.volume);

        Assert.True(Host.Tap(SceneBuilder.Find("Exit3")));
        // Leaving room 3 does not play the store's closing sound.
        Assert.False(Sounds(scene, "closeStoreDoor"));
        Host.Wait(1.5f);
        Near(-17.2f, camera.localPosition.z);
        Assert.Equal("O2 O3 O4 I3", Active(scene));

        Walk(1);
        // From room 4 the room 3 button is ignored: depth stays 0 and the game stays Playing.
        Host.Tap(SceneBuilder.Find("Enter3"));
        Assert.Equal(0, scene.sceneController.actualDepth);
        Assert.Equal(GameState.Playing, scene.gameManager.gameState);
    }

    /// <summary>A group of five hidden pieces.</summary>
    static Transform Pieces(SceneBuilder scene, Transform parent, string name)
    {
        // The five children are named NAME0 to NAME4 and all start hidden.
        Transform group = scene.Make(name, parent).transform;
        for (int i = 0; i < 5; i++)
        {
            scene.Make(name + i, group).SetActive(false);
        }
        return group;
    }

    /// <summary>The index of the one piece shown in each group, the same in all of them.</summary>
    static int Worn(params Transform[] groups)
    {
        // Single throws unless exactly one child of each group is shown; null groups are skipped,
        // and Assert.Single then requires the same index in every group.
        int[] shown = groups.Where(g => g != null).Select(g => Enumerable.Range(0, 5).Single(i => g.GetChild(i).gameObject.activeSelf)).Distinct().ToArray();
        return Assert.Single(shown);
    }

    [Fact]
    public void AmbientPropsDressSwayBobAndTheTrainRuns()
    {
        SceneBuilder scene = SceneBuilder.BuildStart(false);
        Transform store = scene.indoorRooms[3].transform, street = scene.outdoorRooms[3].transform;
        Mannequin mannequin = scene.Make<Mannequin>("Mannequin", store);
        // Only outfit 0 gets leg groups, so outfit 1's leg fields stay null and Worn skips them.
        mannequin.outfits = new MannequinOutfit[2];
        for (int o = 0; o < 2; o++)
        {
            Transform group = scene.Make("Outfit" + o, mannequin.transform).transform;
            MannequinOutfit outfit = mannequin.outfits[o] = new MannequinOutfit { mannequinGroup = group };
            outfit.topGroup = Pieces(scene, group, "Top" + o);
            outfit.bottomGroup = Pieces(scene, group, "Bottom" + o);
            outfit.sleeveLGroup = Pieces(scene, group, "SleeveL" + o);
            outfit.sleeveRGroup = Pieces(scene, group, "SleeveR" + o);
            if (o == 0)
            {
                outfit.legUpLGroup = Pieces(scene, group, "LegUpL");
                outfit.legUpRGroup = Pieces(scene, group, "LegUpR");
                outfit.legDwLGroup = Pieces(scene, group, "LegDwL");
                outfit.legDwRGroup = Pieces(scene, group, "LegDwR");
            }
        }
        MannequinKids kids = scene.Make<MannequinKids>("KidMannequin", store);
        kids.hatGroup = Pieces(scene, kids.transform, "KidHat");
        kids.topGroup = Pieces(scene, kids.transform, "KidTop");
        kids.sleeveLGroup = Pieces(scene, kids.transform, "KidSleeveL");
        kids.sleeveRGroup = Pieces(scene, kids.transform, "KidSleeveR");
        Windmill windmill = scene.Make<Windmill>("Windmill", street, new Vector3(5f, 0f, 4f));
        // The sign is a child of the windmill; the check below shows its world rotation stays at
        // identity while the windmill sways.
        Transform sign = scene.Make<KeepRotation>("WindmillSign", windmill.transform, Vector3.up).transform;
        RotateBalloon balloon = scene.Make<RotateBalloon>("Balloon", street);
        balloon.speed = 20f;
        Balloons_Tap balloons = scene.Make<Balloons_Tap>("Balloons", street);
        balloons.View = scene.Make("BalloonsView", balloons.transform).transform;
        // Both arrows start at (1, 2, 0); upDown is checked to move only in y and sideways only in
        // x.
        Arrow upDown = scene.Make<Arrow>("ArrowY", street, new Vector3(1f, 2f, 0f));
        upDown.AmplitudeX = 0.5f;
        upDown.AmplitudeY = 0.2f;
        Arrow sideways = scene.Make<Arrow>("ArrowX", street, new Vector3(1f, 2f, 0f));
        sideways.AmplitudeX = 0.3f;
        scene.Load();
        Host.Wait(1f);
        // After Load and one second, the train is at x 82, the right end of its run.
        Near(82f, scene.environment.train.position.x);

        // Exactly one outfit group is active, and all its pieces must show the same index.
        Transform worn = mannequin.outfits.Single(o => o.mannequinGroup.gameObject.activeSelf).mannequinGroup;
        MannequinOutfit on = mannequin.outfits.Single(o => o.mannequinGroup == worn);
        Worn(on.topGroup, on.bottomGroup, on.sleeveLGroup, on.sleeveRGroup, on.legUpLGroup, on.legUpRGroup, on.legDwLGroup, on.legDwRGroup);
        Worn(kids.hatGroup, kids.topGroup, kids.sleeveLGroup, kids.sleeveRGroup);

        scene.Play();
        float x = scene.environment.train.position.x;
        // Play lets time pass: the train has moved left to between 35 and 39.5.
        Assert.InRange(x, 35f, 39.5f);
        // t = 8 s: sin t = 0.99 and sin 6t = -0.77.
        float t = Time.time, sin = Mathf.Sin(t);
        // Sways follow sine of time: windmill 10 sin t on z, balloon speed × sin t on y, balloons
        // view 10 sin t.
        Near(10f * sin, Angle(windmill.transform.localEulerAngles.z), 0.05f);
        Assert.True(Quaternion.Angle(Quaternion.identity, sign.rotation) < 0.01f);
        Near(20f * sin, Angle(balloon.transform.localEulerAngles.y), 0.05f);
        Near(10f * sin, Angle(balloons.View.localEulerAngles.y), 0.05f);
        // Bobs use sin 6t: y = 2 + 0.2 sin 6t, x = 1 + 0.3 sin 6t, and the room 3 enter arrow gets
        // z = 0.1 sin 6t.
        float bob = Mathf.Sin(6f * t);
        Near(2f + 0.2f * bob, upDown.transform.localPosition.y);
        Near(1f, upDown.transform.localPosition.x);
        Near(1f + 0.3f * bob, sideways.transform.localPosition.x);
        Near(0.1f * bob, SceneBuilder.Find("Enter3Arrow").transform.localPosition.z);
        Host.Wait(1f);
        // The train moves left at 106/22, about 4.8 units per second.
        Near(x - 106f / 22f, scene.environment.train.position.x, 0.2f);
    }

    [Fact]
    public void TrainStartsAgainFromAnEndFacingItsWay()
    {
        SceneBuilder scene = SceneBuilder.BuildStart();
        scene.Play();
        Transform train = scene.environment.train;
        Host.Wait(5f);
        // A step along the street comes back to Playing; the train runs on from where it was.
        Host.Tap(SceneBuilder.Find("StreetRight"));
        Host.Wait(13f);
        // Once the move ends, the train has carried on and is between -55 and -45.
        Assert.InRange(train.position.x, -55f, -45f);
        Host.Wait(4f);
        // The end it reaches decides the check: -66 on the left facing 180°, 82 on the right
        // facing 0°.
        bool fromLeft = train.position.x < 0f;
        Near(fromLeft ? -66f : 82f, train.position.x);
        Near(fromLeft ? 180f : 0f, train.eulerAngles.y);
        Host.Wait(7f);
        // Seven seconds on it has moved between 4 and 35 units away from that end.
        Assert.InRange(fromLeft ? train.position.x + 66f : 82f - train.position.x, 4f, 35f);
    }
}
