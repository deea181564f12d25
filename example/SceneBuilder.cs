using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using CalviLioKit;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using UnityStandardAssets.ImageEffects;

/// <summary>
/// Builds, as the scene held them, the objects that the start needs, then loads them once with
/// Host.Load. Outdoor room i sits at x = 14 i - 42, z = -12; its interior 7.5 deeper (8.7 for room
/// 3), behind the facade. Every object a player may touch has a unique name; a character, a piece of
/// clothing or a dock button is touched through its child "TouchDetector" (see TouchTarget).
/// </summary>
public class SceneBuilder
{
    /// <summary>
    /// Physics layer of the drop receivers that InteractableDragAndDrop raycasts.
    /// </summary>
    public const int receiverLayer = 13;

    /// <summary>
    /// The root objects, in build order, as Load passes them to Host.Load.
    /// </summary>
    readonly List<GameObject> roots = new List<GameObject>();
    bool loaded;

    /// <summary>
    /// Objects whose moves the host reports: camera, characters, interactables, doors, pedestrians,
    /// train, dock.
    /// </summary>
    public readonly List<Transform> watched = new List<Transform>();

    public GameManager gameManager;
    public SceneSound sceneSound;
    public EffectsController effects;
    public SceneController sceneController;
    public RoomController[] outdoorRooms = new RoomController[8];
    public RoomController[] indoorRooms = new RoomController[8];
    public ClothesRack adultRack, kidRack;
    public Camera mainCamera;
    public Physics2DRaycaster touchRaycaster;
    public GameUIManager gameUI;
    public UIController uiController;
    public ParentalGate parentalGate;
    public BuyFullVersionController buyFullVersion;
    public GameTitleController title;
    public Button play;
    public GameDelegate gameDelegate;
    public Introduction introduction;
    public CharacterSelectionDock dock;
    public CharacterSelectionDockSlider dockSlider;
    public Character father, mother, son, daughter;
    public CaptureCharacter bench, kidBench;
    public PedestrianIntro malePedestrian, femalePedestrian;
    public EnvironmentController environment;

    /// <summary>
    /// Resets the host, builds the start scene and, unless load is false, loads it. A test that adds
    /// objects of its own builds with load false, adds them, then calls Load (or Play).
    /// </summary>
    public static SceneBuilder BuildStart(bool load = true)
    {
        Host.Reset();
        SceneBuilder builder = new SceneBuilder();
        builder.Build();
        if (load)
        {
            builder.Load();
        }
        return builder;
    }

    /// <summary>
    /// Passes the roots to Host.Load, once.
    /// </summary>
    public void Load()
    {
        if (!loaded)
        {
            loaded = true;
            Host.Load(roots.ToArray());
        }
    }

    /// <summary>
    /// Loads the scene if it is not yet, taps Play and waits 7 s: the intro (6 s) is over, the game
    /// Playing and the dock's handle up on the screen.
    /// </summary>
    public void Play()
    {
        Load();
        Host.Tap(play.gameObject);
        Host.Wait(7f);
    }

    /// <summary>
    /// The live object with this name, or null when there is none or more than one. Active ones win
    /// over inactive ones of the same name.
    /// </summary>
    public static GameObject Find(string name)
    {
        List<GameObject> found = Host.objects.Where(o => o != null && o.name == name).ToList();
        if (found.Count > 1)
        {
            found = found.Where(o => o.activeInHierarchy).ToList();
        }
        return found.Count == 1 ? found[0] : null;
    }

    /// <summary>
    /// What a finger touches on an object: the object itself when it has a 2D collider or a UI
    /// button, else its child "TouchDetector".
    /// </summary>
    public static GameObject TouchTarget(GameObject target)
    {
        if (target.GetComponent<Collider2D>() != null || target.GetComponent<Button>() != null)
        {
            return target;
        }
        Transform detector = target.transform.Find("TouchDetector");
        return detector != null ? detector.gameObject : target;
    }

    void Build()
    {
        GameObject manager = Make("GameManager");
        manager.AddComponent<SoundKit>();
        manager.AddComponent<StoreKit>();
        manager.AddComponent<AnalyticsKit>();
        manager.AddComponent<AppDefinition>().inAppId = "full_version";
        gameManager = manager.AddComponent<GameManager>();

        sceneSound = Make<SceneSound>("SceneSound");
        foreach (FieldInfo field in typeof(SceneSound).GetFields())
        {
            if (field.FieldType == typeof(AudioClip))
            {
                field.SetValue(sceneSound, new AudioClip(field.Name));
            }
        }

        effects = Make<EffectsController>("Effects");
        effects.tapParticles = Make<ParticleSystem>("TapParticles", effects.transform);
        effects.smokeParticles = Make<ParticleSystem>("SmokeParticles", effects.transform);
        effects.successParticles = Make<ParticleSystem>("SuccessParticles", effects.transform);

        BuildStreet();

        GameObject camera = Make("MainCamera", null, new Vector3(-14f, 2.5f, -16f));
        camera.tag = "MainCamera";
        camera.transform.rotation = Quaternion.Euler(5f, 0f, 0f);
        mainCamera = camera.AddComponent<Camera>();
        BlurOptimized blur = camera.AddComponent<BlurOptimized>();
        touchRaycaster = camera.AddComponent<Physics2DRaycaster>();
        watched.Add(camera.transform);
        sceneController.startingCameraPosition = camera.transform.position;
        sceneController.startingCameraRotation = new Vector3(5f, 0f, 0f);
        BuildDock(camera.transform);

        Transform characters = Make("Characters").transform;
        father = MakeCharacter("Father", CharacterType.Adult_Male, characters, Vector3.zero);
        mother = MakeCharacter("Mother", CharacterType.Adult_Female, characters, Vector3.zero);
        son = MakeCharacter("Son", CharacterType.Kid_Male, characters, Vector3.zero);
        daughter = MakeCharacter("Daughter", CharacterType.Kid_Female, characters, Vector3.zero);
        Dress(father, 2, 1, 0, OutfitType.Shirt, OutfitType.Trousers);
        Dress(mother, 3, 2, -1, OutfitType.Dress);
        Dress(son, 1, 0, -1, OutfitType.Shorts);
        Dress(daughter, 4, 2, -1, OutfitType.Skirt);
        foreach (Character character in new[] { son, daughter })
        {
            character.GetComponent<CharacterStartingConditions>().startingRoom = outdoorRooms[3];
        }
        foreach (Character character in new[] { father, mother, son, daughter })
        {
            MakeDockButton(character, true);
        }

        BuildUI();

        // Built before Introduction, whose Start hides them: their own Start runs first, so they
        // hear the Starting state.
        malePedestrian = MakePedestrian("MalePedestrian", true);
        femalePedestrian = MakePedestrian("FemalePedestrian", false);
        gameDelegate = Make<GameDelegate>("GameDelegate");
        gameDelegate.GameTitle = title;
        gameDelegate.touchRaycaster = touchRaycaster;
        gameDelegate.mainCamera = blur;
        gameDelegate.characterSelectionDock = dock;
        play.onClick.AddListener(gameDelegate.PlayGame);
        introduction = gameDelegate.gameObject.AddComponent<Introduction>();
        introduction.charactersGroup = characters;
        introduction.cameraTransform = camera.transform;
        introduction.doorLeft = outdoorRooms[3].doors[0];
        introduction.doorRight = outdoorRooms[3].doors[1];
        introduction.dockSlider = dockSlider;
        introduction.maleAdult = father;
        introduction.femaleAdult = mother;
        introduction.characterStartingPosition = new[] { bench.transform.position, new Vector3(0f, 0f, -3f) };
        introduction.characterStartingRoom = new[] { outdoorRooms[3], outdoorRooms[3] };
        introduction.adultReceiver = bench;
        introduction.maleKid = son;
        introduction.femaleKid = daughter;
        introduction.kidStartingPosition = new Vector3(2.5f, 0f, -8.5f);
        introduction.kidReceiver = kidBench;
        introduction.malePedestrian = malePedestrian;
        introduction.femalePedestrian = femalePedestrian;
        malePedestrian.introduction = femalePedestrian.introduction = introduction;

        environment = Make<EnvironmentController>("Environment");
        environment.train = Make("Train", environment.transform, new Vector3(82f, 0.5f, 14f)).transform;
        // The controller sets the bar's local position every frame: it hangs under the crossing.
        environment.bar = Make("CrossingBar", Make("Crossing", environment.transform, new Vector3(-3f, 0f, 12f)).transform).transform;
        watched.Add(environment.train);
    }

    /// <summary>
    /// The 8 outdoor and 8 indoor rooms, the SceneController with its pools, the clothes racks and
    /// the two seats of the start.
    /// </summary>
    void BuildStreet()
    {
        // The rooms' depth buttons come first: their Start subscribes to the transition messages
        // that SceneController's Start posts.
        for (int number = 0; number < 8; number++)
        {
            for (int depth = 0; depth < 2; depth++)
            {
                float z = depth == 0 ? -12f : (number == 3 ? -3.3f : -4.5f);
                RoomController room = Make<RoomController>((depth == 0 ? "Outdoor" : "Indoor") + number, null, new Vector3(number * 14f - 42f, 0f, z));
                room.RoomNumber = number;
                room.RoomDepth = depth;
                room.doors = new Transform[0];
                Make("Interactables", room.transform);
                (depth == 0 ? outdoorRooms : indoorRooms)[number] = room;
                string button = (depth == 0 ? "Enter" : "Exit") + number;
                DepthButton depthButton = Make<DepthButton>(button, room.transform, depth == 0 ? new Vector3(0f, 1.2f, 7.3f) : new Vector3(0f, 0.3f, 1.5f));
                depthButton.depth = 1 - depth;
                depthButton.AmplitudeZ = 0.1f;
                depthButton.Arrow = Make(button + "Arrow", depthButton.transform).transform;
                Touch(depthButton.gameObject, 1f, 1f);
                if (depth == 0)
                {
                    room.facadeGroup = Make("Facade" + number, room.transform, new Vector3(0f, 0f, 7.5f)).transform;
                    room.doors = new[]
                    {
                        Make("Door" + number + "L", room.facadeGroup, new Vector3(-0.6f, 0f, 0f)).transform,
                        Make("Door" + number + "R", room.facadeGroup, new Vector3(0.6f, 0f, 0f)).transform
                    };
                    room.closeDoorsAfterEntered = true;
                    watched.AddRange(room.doors);
                }
            }
        }

        sceneController = Make<SceneController>("SceneController");
        sceneController.startingRoomNumber = 3;
        sceneController.activeStartingScenes = new RoomController[0];
        sceneController.outdoorRooms = outdoorRooms;
        sceneController.indoorRooms = indoorRooms;
        MakeClothesPool("ClothesPool");
        MakeClothesPool("ButtonClothesPool");
        Make<ButtonHatsPool>("ButtonHatsPool", sceneController.transform);
        ClothesStoragePool storage = Make<ClothesStoragePool>("ClothesStoragePool", sceneController.transform);

        adultRack = MakeRack("AdultRack", indoorRooms[3].transform, new Vector3(-2f, 0f, 4f));
        kidRack = MakeRack("KidRack", indoorRooms[3].transform, new Vector3(2f, 0f, 4f));
        storage.adultClothesRacks = new[] { adultRack };
        storage.kidClothesRacks = new[] { kidRack };

        bench = MakeSeat("Bench", outdoorRooms[3].transform, new Vector3(-2.5f, 0f, 3.5f), CharacterType.Any_Adult);
        kidBench = MakeSeat("KidBench", outdoorRooms[3].transform, new Vector3(-1.2f, 0f, 3.5f), CharacterType.Kid_Male | CharacterType.Kid_Female);
    }

    /// <summary>
    /// A pool of the SceneController with one outfit per OutfitType: tops give sleeves and body,
    /// trousers pelvis and legs, shorts and skirt no lower legs, the dress sleeves, body and pelvis.
    /// </summary>
    void MakeClothesPool(string name)
    {
        Transform pool = Make<ClothesPool>(name, sceneController.transform).transform;
        foreach (OutfitType type in System.Enum.GetValues(typeof(OutfitType)))
        {
            Outfit outfit = Make<Outfit>(name + type, pool);
            outfit.outfitType = type;
            outfit.bodyPart = Layer(type);
            bool top = outfit.bodyPart != CharacterBodyPart.BodyBottom;
            bool bottom = outfit.bodyPart != CharacterBodyPart.BodyTop;
            if (top)
            {
                outfit.sleeveLeft = Part(outfit, "SleeveL");
                outfit.sleeveRight = Part(outfit, "SleeveR");
                outfit.bodyUp = Part(outfit, "Body");
            }
            if (bottom)
            {
                outfit.pelvis = Part(outfit, "Pelvis");
            }
            if (bottom && type != OutfitType.Dress)
            {
                outfit.legUpLeft = Part(outfit, "LegUpL");
                outfit.legUpRight = Part(outfit, "LegUpR");
            }
            if (type == OutfitType.Trousers)
            {
                outfit.legDownLeft = Part(outfit, "LegDownL");
                outfit.legDownRight = Part(outfit, "LegDownR");
            }
        }
    }

    /// <summary>
    /// The layer an outfit covers: the dress the whole body, shirt and sweater the top.
    /// </summary>
    static CharacterBodyPart Layer(OutfitType type)
    {
        return type == OutfitType.Dress ? CharacterBodyPart.WholeBody
            : type == OutfitType.Shirt || type == OutfitType.Sweater ? CharacterBodyPart.BodyTop : CharacterBodyPart.BodyBottom;
    }

    Transform Part(Outfit outfit, string name)
    {
        return Make<OutfitPart>(outfit.name + name, outfit.transform).transform;
    }

    /// <summary>
    /// A clothes rack on the receiver layer, with its stored-clothes group and a touch area
    /// "NAMETouch" to pull the last item off it.
    /// </summary>
    public ClothesRack MakeRack(string name, Transform parent, Vector3 localPosition, int maxMembers = 6)
    {
        ClothesRack rack = Make<ClothesRack>(name, parent, localPosition);
        Receiver(rack.gameObject, new Vector3(2f, 1.8f, 0.6f));
        rack.storedClothesGroup = Make(name + "Clothes", rack.transform, new Vector3(0f, 1.6f, 0f)).transform;
        rack.maxMembers = maxMembers;
        rack.firstMemberLocalPosition = new Vector3(-0.75f, 0f, 0f);
        rack.separationBetweenMembersInX = 0.3f;
        GameObject touch = Make(name + "Touch", rack.transform, new Vector3(0f, 1f, 0f));
        Touch(touch, 2f, 1.6f);
        touch.AddComponent<DragAndDropFromDressRack>().clothesRack = rack;
        return rack;
    }

    /// <summary>
    /// A seat on the receiver layer for the given types, with its touch area "NAMETouch" that pulls
    /// the seated character out.
    /// </summary>
    public CaptureCharacter MakeSeat(string name, Transform parent, Vector3 localPosition, CharacterType types)
    {
        CaptureCharacter seat = Make<CaptureCharacter>(name, parent, localPosition);
        Receiver(seat.gameObject, new Vector3(1f, 0.9f, 0.6f));
        seat.parentAnchorWhenCaptured = seat.transform;
        seat.characterType = types;
        seat.adultPositionWhenCaptured = seat.kidPositionWhenCaptured = seat.babyPositionWhenCaptured = seat.dogPositionWhenCaptured = new Vector3(0f, 0.45f, 0f);
        GameObject touch = Make(name + "Touch", seat.transform, new Vector3(0f, 0.8f, 0f));
        Touch(touch, 1f, 1.6f);
        touch.AddComponent<CaptureCharacterTouch>();
        return seat;
    }

    /// <summary>
    /// A cashier's place: an adults' seat with a CashRegister, its drawer "NAMEDrawer" and the
    /// drawer's touch area "NAMEDrawerTouch".
    /// </summary>
    public CashRegister MakeCashRegister(string name, Transform parent, Vector3 localPosition)
    {
        CashRegister register = MakeSeat(name, parent, localPosition, CharacterType.Any_Adult).gameObject.AddComponent<CashRegister>();
        register.cashRegisterDrawer = Make(name + "Drawer", register.transform, new Vector3(0f, 0.8f, -0.05f)).transform;
        register.cashRegisterDrawerTouchDetector = Make<CashRegisterDrawer>(name + "DrawerTouch", register.cashRegisterDrawer);
        register.cashRegisterDrawerTouchDetector.register = register;
        Touch(register.cashRegisterDrawerTouchDetector.gameObject, 0.5f, 0.2f);
        return register;
    }

    /// <summary>
    /// A shelf on the receiver layer with the given counts of book, small, medium and big places,
    /// "NAMEki" for kind k and place i, in a row 0.4 apart; nothing stored at start.
    /// </summary>
    public ReceiverStorable MakeShelf(string name, Transform parent, Vector3 localPosition, params int[] places)
    {
        ReceiverStorable shelf = Make<ReceiverStorable>(name, parent, localPosition);
        Receiver(shelf.gameObject, new Vector3(1.6f, 0.6f, 0.6f));
        Transform[][] destinations = places.Select((count, k) => Enumerable.Range(0, count).Select(i => Make(name + k + i, shelf.transform, new Vector3(0.4f * i - 0.6f, 0.1f, 0f)).transform).ToArray()).ToArray();
        shelf.destinationsBooks = destinations[0];
        shelf.destinationsSmall = destinations[1];
        shelf.destinationsMedium = destinations[2];
        shelf.destinationsBig = destinations[3];
        shelf.interactablesStoredOnStart = new InteractableStorable[0];
        return shelf;
    }

    /// <summary>
    /// A door that turns or slides "NAMEHinge"; the door's own object is its tap area, reached by a
    /// UI Button wired to OnTap (a SlidingDoor takes the click itself), moved 1 to the left while
    /// open. The detectors come on while it is open.
    /// </summary>
    public TDoor MakeDoor<TDoor>(string name, Transform parent, Vector3 localPosition, params GameObject[] detectors) where TDoor : Door
    {
        TDoor door = Make<TDoor>(name, parent, localPosition);
        Touch(door.gameObject, 1.2f, 0.6f);
        if (!(door is SlidingDoor))
        {
            door.gameObject.AddComponent<Button>().onClick.AddListener(door.OnTap);
        }
        door.DoorTransform = Make(name + "Hinge", parent, localPosition).transform;
        door.DetectorsActivatedWhenOpened = detectors;
        door.ColliderPositionClosed = localPosition;
        door.ColliderPositionOpen = localPosition + Vector3.left;
        door.ColliderScaleClosed = door.ColliderScaleOpen = Vector3.one;
        return door;
    }

    /// <summary>
    /// A stack on the receiver layer: members "NAME0".. in its group "NAMEGroup", a spawn point 1
    /// in front and the touch area "NAMETouch" that hands a member out.
    /// </summary>
    public ReceiverCluster MakeStack(string name, Transform parent, Vector3 localPosition, int members, int maxMembers)
    {
        ReceiverCluster stack = Make<ReceiverCluster>(name, parent, localPosition);
        Receiver(stack.gameObject, new Vector3(1.2f, 1f, 0.6f));
        stack.ClusterGroup = Make(name + "Group", stack.transform).transform;
        stack.SpawnPoint = Make(name + "Out", stack.transform, Vector3.back).transform;
        stack.MaxClusterMembers = maxMembers;
        stack.FirstMemberLocalPosition = new Vector3(-0.4f, 0f, 0f);
        stack.SeparationBetweenMembersInX = 0.3f;
        stack.ownerDoors = new Door[0];
        for (int i = 0; i < members; i++)
        {
            MakeInteractable(name + i, stack.ClusterGroup, Vector3.zero, Vector3.one * 0.25f).gameObject.AddComponent<InteractableCluster>();
        }
        GameObject touch = Make(name + "Touch", stack.transform, new Vector3(0f, 0.5f, -0.4f));
        Touch(touch, 1.2f, 1f);
        touch.AddComponent<DragAndDropFromCluster>().Cluster = stack;
        return stack;
    }

    /// <summary>
    /// A bin on the receiver layer with its lid "NAMETop".
    /// </summary>
    public Trash MakeBin(string name, Transform parent, Vector3 localPosition, bool metal)
    {
        Trash bin = Make<Trash>(name, parent, localPosition);
        Receiver(bin.gameObject, new Vector3(0.8f, 1f, 0.6f));
        bin.binTop = Make(name + "Top", bin.transform, Vector3.up).transform;
        bin.binTopOpenRotation = new Vector3(-80f, 0f, 0f);
        bin.isMetalic = metal;
        return bin;
    }

    /// <summary>
    /// A vending machine "NAME": its view "NAMEView" with the bottles seen inside "NAMEShown0".. and
    /// the falling bottle "NAMEFalling", and a stack of hidden bottles "NAMEBottles" whose touch area
    /// "NAMEBottlesTouch" takes the tap that drops a bottle and the drag that takes it out.
    /// </summary>
    public VendingMachineReceiver MakeVendingMachine(string name, Transform parent, Vector3 localPosition, int bottles)
    {
        Transform machine = Make(name, parent, localPosition).transform;
        Transform view = Make(name + "View", machine).transform;
        ReceiverCluster stack = MakeStack(name + "Bottles", machine, Vector3.zero, bottles, bottles);
        stack.HideMembers = true;
        GameObject touch = stack.transform.Find(name + "BottlesTouch").gameObject;
        touch.AddComponent<VendingMachineTap>().vendingView = view;
        VendingMachineReceiver receiver = stack.gameObject.AddComponent<VendingMachineReceiver>();
        receiver.clusterMembers = Enumerable.Range(0, bottles).Select(i => Make(name + "Shown" + i, view).transform).ToArray();
        receiver.rotatedWaterBottle = Make(name + "Falling", view).transform;
        receiver.dragAndDropTouchDetector = touch.GetComponent<DragAndDropFromCluster>();
        return receiver;
    }

    /// <summary>
    /// A bag "NAME" that belongs to a stack: an Interactable with its mouth "NAMEMouth" (the
    /// ReceiverCollector, on the receiver layer), its views "NAMEEmpty" and "NAMEFull", and a UI
    /// Button on its touch area wired to OnTapOnBag.
    /// </summary>
    public ReceiverCollector MakeBag(string name, Transform parent, Vector3 localPosition, int slots, ReceiverCluster stack)
    {
        Interactable bag = MakeInteractable(name, parent, localPosition, new Vector3(0.4f, 0.4f, 0.3f));
        bag.gameObject.AddComponent<InteractableCluster>().ParentCluster = stack;
        ReceiverCollector mouth = Make<ReceiverCollector>(name + "Mouth", bag.transform);
        Receiver(mouth.gameObject, new Vector3(0.8f, 0.8f, 0.6f));
        mouth.numCollectablesAllowed = slots;
        mouth.emptyView = Make(name + "Empty", bag.transform.Find("View"));
        mouth.fullView = Make(name + "Full", bag.transform.Find("View"));
        TouchTarget(bag.gameObject).AddComponent<Button>().onClick.AddListener(mouth.OnTapOnBag);
        return mouth;
    }

    /// <summary>
    /// The litter "NAME0".. of a room (disposable, never respawning, in its Interactables group) and
    /// its dispatcher "NAME" with the spawn points "NAMESpot0"..
    /// </summary>
    public LocationGarbageDispatcher MakeLitter(string name, RoomController room, int litter, params Vector3[] spawnPoints)
    {
        Interactable[] items = Enumerable.Range(0, litter).Select(i => MakeInteractable(name + i, room.transform.Find("Interactables"), Vector3.zero, Vector3.one * 0.3f)).ToArray();
        LocationGarbageDispatcher dispatcher = Make<LocationGarbageDispatcher>(name, room.transform);
        dispatcher.location = room;
        dispatcher.garbageObjects = items;
        dispatcher.spawnPoints = spawnPoints.Select((at, i) => Make(name + "Spot" + i, room.transform, at).transform).ToArray();
        foreach (Interactable item in items)
        {
            item.gameObject.AddComponent<InteractableDisposable>().RespawnAfterDispose = false;
            item.gameObject.AddComponent<Garbage>().locationGarbageDispatcher = dispatcher;
        }
        return dispatcher;
    }

    /// <summary>
    /// An Interactable as the prefabs hold it: a Rigidbody and the children SurfaceCollider,
    /// BetweenInteractablesCollider, BetweenInteractablesTrigger, View and TouchDetector (a 2D
    /// collider with InteractableDragAndDrop). The boxes stand on the object's origin.
    /// </summary>
    public Interactable MakeInteractable(string name, Transform parent, Vector3 localPosition, Vector3 size, InteractableType type = InteractableType.None)
    {
        GameObject root = Make(name, parent, localPosition);
        root.AddComponent<Rigidbody>();
        Interactable interactable = root.AddComponent<Interactable>();
        interactable.InteractableType = type;
        Vector3 center = new Vector3(0f, size.y / 2f, 0f);
        Box(Make("SurfaceCollider", root.transform), center, size);
        Box(Make("BetweenInteractablesCollider", root.transform), center, size);
        GameObject trigger = Make("BetweenInteractablesTrigger", root.transform);
        Box(trigger, center, size * 1.1f).isTrigger = true;
        trigger.AddComponent<BetweenInteractablesTrigger>();
        Make("View", root.transform);
        GameObject touch = Make("TouchDetector", root.transform);
        Touch(touch, size.x, size.y).offset = new Vector2(0f, center.y);
        touch.AddComponent<InteractableDragAndDrop>();
        watched.Add(root.transform);
        return interactable;
    }

    /// <summary>
    /// A piece of clothing that fits the given character types.
    /// </summary>
    public InteractableClothes MakeClothes(string name, Transform parent, Vector3 localPosition, OutfitType outfit, CharacterType fits, bool storeOnKids = false)
    {
        Interactable interactable = MakeInteractable(name, parent, localPosition, new Vector3(0.5f, 0.5f, 0.2f), InteractableType.Clothes);
        InteractableClothes clothes = interactable.gameObject.AddComponent<InteractableClothes>();
        clothes.outfitType = outfit;
        clothes.characterType = fits;
        clothes.bodyPart = Layer(outfit);
        clothes.storeOnKids = storeOnKids;
        return clothes;
    }

    /// <summary>
    /// A character: an Interactable with its rig under View (the pivots CharacterLook looks up by
    /// name: none for adults, K_ for kids), KidAnimations (a dog: DogAnimations, a tongue NAMETonge
    /// and no mouth), CharacterLook, starting conditions, the
    /// touch detectors NAMELeftHand, NAMERightHand, NAMEHead, NAMEBody and the receivers
    /// NAMELeftArmReceiver, NAMERightArmReceiver, NAMEHeadReceiver, NAMEBodyReceiver.
    /// </summary>
    public Character MakeCharacter(string name, CharacterType type, Transform parent, Vector3 localPosition)
    {
        bool adult = (type & CharacterType.Any_Adult) != 0;
        float scale = adult ? 1f : 0.7f;
        Interactable interactable = MakeInteractable(name, parent, localPosition, new Vector3(0.6f, 1.7f * scale, 0.4f));
        Transform view = interactable.transform.Find("View");
        view.gameObject.AddComponent<Animator>();
        string prefix = adult ? "Pivot_" : "Pivot_K_";
        Transform body = Make(prefix + "Body", view, new Vector3(0f, 0.8f * scale, 0f)).transform;
        Transform head = Make(prefix + "Head", body, new Vector3(0f, 0.6f * scale, 0f)).transform;
        Transform eyes = Make(prefix + "Eyes_Normal", head, new Vector3(0f, 0.15f * scale, 0.1f)).transform;
        Children(eyes.gameObject, "EyeColor", 3);
        Children(Make("Character_Heads", head), "Head", 3);
        Children(Make("Character_Noses", head), "Nose", 3);
        Children(Make("Character_Chins", head), "Chin", 3);
        Children(Make(adult ? "AdultHairs" : "KidHairs", head), "Hair", adult ? 15 : 12);
        if (type == CharacterType.Adult_Male)
        {
            Children(Make("Beards", head), "Beard", 10);
        }
        Make("Character_Default_Shirt", body);
        Make("Character_Default_Shorts", view);
        Transform[] hands = new Transform[2];
        for (int i = 0; i < 2; i++)
        {
            string side = i == 0 ? "_L" : "_R";
            float x = (i == 0 ? -0.25f : 0.25f) * scale;
            Transform arm = Make(prefix + "Arm_UP" + side, body, new Vector3(x, 0.55f * scale, 0f)).transform;
            Transform foreArm = Make(prefix + "Arm_DW" + side, arm, new Vector3(0f, -0.3f * scale, 0f)).transform;
            Children(Make("Character_Hands" + side, foreArm), "Hand", 3);
            hands[i] = Make("Hand_Pivot" + side, foreArm, new Vector3(0f, -0.25f * scale, 0f)).transform;
            Make("Character_Default_Sleeve" + side, arm);
            Transform leg = Make(prefix + "Leg_UP" + side, view, new Vector3(x / 2f, 0.8f * scale, 0f)).transform;
            Transform lowerLeg = Make(prefix + "Leg_DW" + side, leg, new Vector3(0f, -0.4f * scale, 0f)).transform;
            Children(Make("Character_Legs" + side, lowerLeg), "Leg", 3);
            Make("Character_Default_LegShorts" + side, leg);
        }

        Character character = interactable.gameObject.AddComponent<Character>();
        character.CharacterType = type;
        character.characterJob = type == CharacterType.Kid_Male ? CharacterJob.Son : type == CharacterType.Kid_Female ? CharacterJob.Daughter : CharacterJob.None;
        character.HeadPivot = head;
        character.LeftHandPivot = hands[0];
        character.RightHandPivot = hands[1];
        character.BodyPivot = body;
        character.mouthPivot = Make("Mouth_Pivot", head, new Vector3(0f, 0.05f * scale, 0.15f)).transform;
        character.LeftHandTouchDetector = Detector(character, CharacterBodyPart.LeftArm, "LeftHand", hands[0]);
        character.RightHandTouchDetector = Detector(character, CharacterBodyPart.RightArm, "RightHand", hands[1]);
        character.HeadTouchDetector = Detector(character, CharacterBodyPart.Head, "Head", head);
        character.BodyTouchDetector = Detector(character, CharacterBodyPart.WholeBody, "Body", body);
        character.LeftArmReceiver = BodyReceiver(character, CharacterBodyPart.LeftArm, "LeftArm", hands[0], 0.4f);
        character.RightArmReceiver = BodyReceiver(character, CharacterBodyPart.RightArm, "RightArm", hands[1], 0.4f);
        character.HeadReceiver = BodyReceiver(character, CharacterBodyPart.Head, "Head", head, 0.8f);
        character.BodyReceiver = BodyReceiver(character, CharacterBodyPart.WholeBody, "Body", body, 0.8f);
        interactable.gameObject.AddComponent<CharacterLook>();
        CharacterAnimationsBase animations = type == CharacterType.Dog ? interactable.gameObject.AddComponent<DogAnimations>() : interactable.gameObject.AddComponent<KidAnimations>();
        animations.EyesNormal = eyes.gameObject;
        animations.EyesSmile = Make(name + "EyesSmile", head);
        animations.EyesSurprise = Make(name + "EyesSurprise", head);
        if (animations is DogAnimations dog)
        {
            dog.Tonge = Make(name + "Tonge", head);
        }
        else
        {
            animations.Mouth = Make(name + "Mouth", head);
        }
        interactable.gameObject.AddComponent<CharacterStartingConditions>();
        return character;
    }

    /// <summary>
    /// Gives a character its start look (hair colour 1-based, haircut and beard, -1 for none) and
    /// start clothes "NAMEOUTFIT", made in Outdoor3's Interactables group. Each OutfitType has one
    /// outfit in the pool, so two characters must not wear the same type; Sweater is left free.
    /// </summary>
    public void Dress(Character character, int hairColor, int haircut, int beard, params OutfitType[] outfits)
    {
        CharacterStartingConditions start = character.GetComponent<CharacterStartingConditions>();
        start.numHairColor = hairColor;
        start.numHairCut = haircut;
        start.numBeard = beard;
        start.numEyeColor = 0;
        start.numSkinColor = 0;
        bool kid = (character.CharacterType & CharacterType.Any_Adult) == 0;
        foreach (OutfitType outfit in outfits)
        {
            InteractableClothes clothes = MakeClothes(character.name + outfit, outdoorRooms[3].transform.Find("Interactables"), new Vector3(0f, 0f, 3f), outfit, character.CharacterType, kid);
            if (clothes.bodyPart == CharacterBodyPart.BodyBottom)
            {
                start.startingBottomClothes = clothes;
            }
            else
            {
                start.startingTopClothes = clothes;
            }
        }
    }

    /// <summary>
    /// The character's button "NAMEButton" in the dock, with its View and TouchDetector.
    /// </summary>
    public CharacterSelectionButton MakeDockButton(Character character, bool isIncludedInFreeVersion)
    {
        CharacterSelectionButton button = Make<CharacterSelectionButton>(character.name + "Button", dock.charactersGroup);
        button.originalCharacter = character;
        button.isIncludedInFreeVersion = isIncludedInFreeVersion;
        button.posY = 0.2f;
        watched.Add(Make("View", button.transform).transform);
        GameObject touch = Make("TouchDetector", button.transform, new Vector3(0f, 0.3f, 0f));
        Touch(touch, 0.6f, 0.8f);
        touch.AddComponent<CharacterSelectionButtonTouchDetector>().dock = dock;
        return button;
    }

    /// <summary>
    /// The dock hangs under the camera, 5.5 in front of it: DockSlide (the slider's dockTransform)
    /// carries DockCharacters (the buttons), DockHandle (the slider, taps open and close it), the
    /// arrows DockLeftArrow and DockRightArrow and DockDetector, the receiver that parks a dropped
    /// character while the dock is open.
    /// </summary>
    void BuildDock(Transform camera)
    {
        dock = Make<CharacterSelectionDock>("Dock", camera);
        sceneController.characterSelectionDock = dock;
        dock.bottomRightAnchor = Make("DockCorner", dock.transform).transform;
        dock.bottomAnchor = Make("DockBottom", dock.transform, new Vector3(0f, -3.2f, 5.5f)).transform;
        Transform slide = Make("DockSlide", dock.bottomAnchor).transform;
        watched.Add(slide);
        dock.charactersGroup = Make("DockCharacters", slide).transform;
        dockSlider = Make<CharacterSelectionDockSlider>("DockHandle", slide);
        // Start puts the handle's origin just below the screen's edge: its tab sticks up above it.
        Touch(dockSlider.gameObject, 0.8f, 0.5f).offset = new Vector2(0f, 0.25f);
        dockSlider.selectionDock = dock;
        dockSlider.dockTransform = slide;
        dockSlider.dragger = Make("DockDragger", dockSlider.transform).transform;
        dock.slider = dockSlider;
        dock.dockButton = dockSlider.transform;
        dock.leftCharacterArrow = DockArrow("DockLeftArrow", -1f);
        dock.rightCharacterArrow = DockArrow("DockRightArrow", 1f);
        CharacterSelectionDetector detector = Make<CharacterSelectionDetector>("DockDetector", slide);
        Receiver(detector.gameObject, new Vector3(8f, 2.6f, 0.5f)).center = Vector3.zero;
        detector.dock = dock;
    }

    /// <summary>
    /// An arrow on the given side (-1 left, 1 right). A tap scrolls the row the other way, bringing
    /// in the buttons hidden past that edge.
    /// </summary>
    GameObject DockArrow(string name, float side)
    {
        CharacterSelectionArrowTouchDetector arrow = Make<CharacterSelectionArrowTouchDetector>(name, dock.charactersGroup.parent, new Vector3(side * 2.4f, 0.3f, -0.2f));
        Touch(arrow.gameObject, 0.4f, 0.4f);
        arrow.characterSelectionDock = dock;
        arrow.delta = -side;
        return arrow.gameObject;
    }

    /// <summary>
    /// The canvas: title with Play, intro bars, buy button with its controller and the buttons
    /// ShowBuyBackground and HideBuyBackground, and the UIController with its hidden parental gate
    /// and answer buttons GateAnswer0 to GateAnswer2. The street arrows StreetLeft and StreetRight
    /// hang under the camera at the screen's sides, on 2D colliders: like the rest of the touch
    /// input, they obey the touch raycaster.
    /// </summary>
    void BuildUI()
    {
        gameUI = Make<GameUIManager>("GameUI");
        title = Make<GameTitleController>("Title", gameUI.transform);
        play = MakeButton("Play", title.transform, null);
        gameUI.titleObjects = new[] { title.gameObject };
        gameUI.introBars = Make("IntroBars", gameUI.transform);
        gameUI.introBars.SetActive(false);
        buyFullVersion = Make<BuyFullVersionController>("BuyFullVersion", gameUI.transform);
        buyFullVersion.Background = Make<Image>("BuyBackground", buyFullVersion.transform);
        buyFullVersion.Background.gameObject.SetActive(false);
        GameObject particle = new GameObject("BuyParticle", typeof(RectTransform));
        particle.transform.SetParent(buyFullVersion.transform, false);
        buyFullVersion.ParticleImage = particle.AddComponent<Image>();
        buyFullVersion.ParticleTransform = (RectTransform)particle.transform;
        gameUI.buyFullVersionButton = MakeButton("Buy", buyFullVersion.transform, buyFullVersion.OnBuyFullVersionTap).gameObject;
        MakeButton("ShowBuyBackground", gameUI.transform, buyFullVersion.ShowBuyFullVersionBackground);
        MakeButton("HideBuyBackground", gameUI.transform, buyFullVersion.HideBuyFullVersionBackground);
        foreach (int step in new[] { -1, 1 })
        {
            Button arrow = MakeButton(step < 0 ? "StreetLeft" : "StreetRight", mainCamera.transform, () => sceneController.ChangeRoom(step));
            arrow.transform.localPosition = new Vector3(step * 5f, 0f, 5.5f);
            Touch(arrow.gameObject, 0.8f, 0.8f);
        }

        uiController = Make<UIController>("UIController");
        parentalGate = Make<ParentalGate>("ParentalGate", uiController.transform);
        uiController.parentalGate = parentalGate;
        for (int i = 0; i < 3; i++)
        {
            int choice = i;
            MakeButton("GateAnswer" + i, parentalGate.transform, () => parentalGate.OnAnswerTap(choice));
        }
        parentalGate.gameObject.SetActive(false);
    }

    /// <summary>
    /// A button; on the canvas (no 2D collider) it is clicked whatever the touch raycaster does.
    /// </summary>
    public Button MakeButton(string name, Transform parent, UnityAction onClick)
    {
        Button button = Make<Button>(name, parent);
        if (onClick != null)
        {
            button.onClick.AddListener(onClick);
        }
        return button;
    }

    /// <summary>
    /// A title-screen walker with its look groups: 24 hairs (6 colours of 4 styles), 3 eyes, 5 tops
    /// with matching bottoms and sleeves; the male one also 16 beards and 5 of each leg part.
    /// </summary>
    PedestrianIntro MakePedestrian(string name, bool male)
    {
        PedestrianIntro pedestrian = Make<PedestrianIntro>(name, null, new Vector3(-20f, 0f, -6f));
        watched.Add(pedestrian.transform);
        Transform t = pedestrian.transform;
        pedestrian.hairGroup = Children(Make("Hairs", t), "Hair", 24);
        pedestrian.eyesGroup = Children(Make("Eyes", t), "Eye", 3);
        pedestrian.topGroup = Children(Make("Tops", t), "Top", 5);
        pedestrian.bottomGroup = Children(Make("Bottoms", t), "Bottom", 5);
        pedestrian.sleeveLGroup = Children(Make("SleevesL", t), "SleeveL", 5);
        pedestrian.sleeveRGroup = Children(Make("SleevesR", t), "SleeveR", 5);
        if (male)
        {
            pedestrian.beardGroup = Children(Make("Beards", t), "Beard", 16);
            pedestrian.legUpLGroup = Children(Make("LegsUpL", t), "LegUpL", 5);
            pedestrian.legUpRGroup = Children(Make("LegsUpR", t), "LegUpR", 5);
            pedestrian.legDwLGroup = Children(Make("LegsDwL", t), "LegDwL", 5);
            pedestrian.legDwRGroup = Children(Make("LegsDwR", t), "LegDwR", 5);
        }
        return pedestrian;
    }

    BoxCollider2D Detector(Character character, CharacterBodyPart part, string name, Transform pivot)
    {
        GameObject detector = Make(character.name + name, pivot);
        ReleaseWearable release = detector.AddComponent<ReleaseWearable>();
        release.Character = character;
        release.BodyPart = part;
        return Touch(detector, 0.3f, 0.3f);
    }

    /// <summary>
    /// A zone around the pivot, 2 deep and reaching toward the camera, so that an item held in front
    /// of the character is over it.
    /// </summary>
    BoxCollider BodyReceiver(Character character, CharacterBodyPart part, string name, Transform pivot, float size)
    {
        GameObject receiver = Make(character.name + name + "Receiver", pivot);
        CharacterReceiver characterReceiver = receiver.AddComponent<CharacterReceiver>();
        characterReceiver.ReceiverCharacter = character;
        characterReceiver.ReceiverBodyPart = part;
        BoxCollider box = Receiver(receiver, new Vector3(size, size, 2f));
        box.center = new Vector3(0f, part == CharacterBodyPart.Head ? size / 3f : 0f, -0.6f);
        return box;
    }

    /// <summary>
    /// Puts a box standing on the object's origin on the receiver layer.
    /// </summary>
    public static BoxCollider Receiver(GameObject go, Vector3 size)
    {
        go.layer = receiverLayer;
        return Box(go, new Vector3(0f, size.y / 2f, 0f), size);
    }

    /// <summary>
    /// A 2D collider of that size, what the touch screen reaches.
    /// </summary>
    public static BoxCollider2D Touch(GameObject go, float width, float height)
    {
        BoxCollider2D touch = go.AddComponent<BoxCollider2D>();
        touch.size = new Vector2(width, height);
        return touch;
    }

    static BoxCollider Box(GameObject go, Vector3 center, Vector3 size)
    {
        BoxCollider box = go.AddComponent<BoxCollider>();
        box.center = center;
        box.size = size;
        return box;
    }

    Transform Children(GameObject parent, string prefix, int count)
    {
        for (int i = 0; i < count; i++)
        {
            Make(prefix + i, parent.transform);
        }
        return parent.transform;
    }

    /// <summary>
    /// A new object under parent at localPosition, or a new root when parent is null.
    /// </summary>
    public GameObject Make(string name, Transform parent = null, Vector3 localPosition = default(Vector3))
    {
        GameObject go = new GameObject(name);
        if (parent == null)
        {
            roots.Add(go);
        }
        else
        {
            go.transform.SetParent(parent, false);
        }
        go.transform.localPosition = localPosition;
        return go;
    }

    public T Make<T>(string name, Transform parent = null, Vector3 localPosition = default(Vector3)) where T : Component
    {
        return Make(name, parent, localPosition).AddComponent<T>();
    }
}
