/*
 * Holds the scene's audio clips, grouped under Inspector headers, plus the music and ambiance
 * sources. It is a singleton, so other scripts reach these through its instance. It has no
 * behavior of its own; callers pass the clips to the sound kit's PlayClip.
 */
using UnityEngine;

public class SceneSound : CalviLioKit.Singleton<SceneSound> {
    [Header("Music & Ambiance Sounds")]
    public AudioClip backgroundMusic;
    public AudioClip backgroundAmbiance;
    /// <summary>
    /// HideInInspector keeps these sources out of the Inspector while leaving them public for
    /// scripts such as SceneController, which fades their volume when the depth changes.
    /// </summary>
    [HideInInspector]
    public AudioSource musicSource;
    [HideInInspector]
    public AudioSource ambianceSource;

    [Header("Navigation Sounds")]
    public AudioClip enterStore;
    public AudioClip closeStoreDoor;
    
    [Header("Generic Sounds")]    
    public AudioClip openCashRegister;
    public AudioClip closeCashRegister;
    public AudioClip openMetalicBin;
    public AudioClip closeMetalicBin;
    public AudioClip openPlasticBin;
    public AudioClip closePlasticBin;
    public AudioClip onStoreOnBag;
    public AudioClip onOpenBag;
    public AudioClip onBagFull;
    public AudioClip OnLiquidRefill;
    public AudioClip OpenDoor;
    public AudioClip CloseDoor;
    public AudioClip OnTapSound;
    /// <summary>
    /// This plays when the cash register accepts money.
    /// </summary>
    public AudioClip OnSuccess;
    public AudioClip OnCharacterCaptured;
    public AudioClip OnSmoke;
    public AudioClip OnDrag;
    public AudioClip OnDrop;
    public AudioClip RunningWater;
    public AudioClip OnFaucetTap;
    public AudioClip metallicClack;
    public AudioClip metallicDrag;

    [Header("UI Sounds")]
    public AudioClip GenericButton;
    public AudioClip OpenWindow;
    public AudioClip CloseWindow;
    public AudioClip ParentalGateRightButton;
    public AudioClip ParentalGateWrongButton;
    public AudioClip ParentalGateSuccess;
    public AudioClip ChangeRoom;
    public AudioClip MoreApps;

    [Header("Character Open Mouth Sounds")]
    public AudioClip FatherOpenMouth;
    public AudioClip MotherOpenMouth;
    public AudioClip SonOpenMouth;
    public AudioClip DaughterOpenMouth;

    [Header("Character Generic Sounds")]
    public AudioClip CharacterDrinking;
    public AudioClip CharacterEating;

    [Header("Character Pickup Sounds")]
    public AudioClip FatherPickup;
    public AudioClip MotherPickup;
    public AudioClip SonPickup;
    public AudioClip DaughterPickup;
    public AudioClip BabyPickup;
    public AudioClip CatPickup;

    [Header("Character Change Clothes Sounds")]
    public AudioClip FatherChangeClothes;
    public AudioClip MotherChangeClothes;
    public AudioClip SonChangeClothes;
    public AudioClip DaughterChangeClothes;
    public AudioClip BabyChangeClothes;

    [Header("1 - Restaurant")]
    public AudioClip cooking;
    public AudioClip finishedCooking;
    public AudioClip clock;

    [Header("2 - Supermarket")]
    public AudioClip barcodeReader;
    public AudioClip vendingMachineHit;
    public AudioClip vendingMachineDrop;
    public AudioClip gachaWhistle;
    public AudioClip onScale;

    [Header("3 - Boutique")]
    public AudioClip onTapOnAtm;
    public AudioClip openCloseCurtain;

    [Header("4 - Park")]
    public AudioClip onRideOn;
    /// <summary>
    /// SceneController plays this instead of enterStore when entering indoors from room 3.
    /// </summary>
    public AudioClip openWoodenDoor;
    public AudioClip onTapBallonsAndSign;

    [Header("5 - Cafe")]
    public AudioClip DusterBroom;
	
    [Header("6 - Toy Store")]
    public AudioClip prepareUfo;
    public AudioClip groundingUfo;
    public AudioClip policeCar;
    public AudioClip helicopterLoop;
    public AudioClip warpGift;
    public AudioClip truckBoing;

    [Header("7 - Salon")]
    public AudioClip scissors;
    public AudioClip hairBrush;
    public AudioClip Shaver;
    public AudioClip HairDryer;
    public AudioClip OnTapSoap;
    public AudioClip PhoneConversation;
    public AudioClip FountainWater;
}
