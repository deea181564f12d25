/*
 * Drives a character's appearance by switching child objects on and off and by moving pooled
 * outfit meshes onto body pivots. Awake finds the pivot hierarchy for one of four layouts (boy,
 * girl, baby, dog) and derives the number of haircuts, hair colours and beards from child counts.
 * The Set and Toggle methods keep one variant active per group, and hair and beards share one
 * colour index. ChangeOutfit hides default clothes, returns displaced garments to storage, places
 * outfit parts and records the new garment. CopyLook rebuilds all of this from another instance.
 */
using UnityEngine;

public class CharacterLook : MonoBehaviour {
    /// <summary>
    /// When true the instance acts as a preview: worn garments are not released to storage or
    /// hidden, outfit parts come from the button pool, and their scale is reset to one.
    /// </summary>
    public bool isCharacterButton;
    public int numBeard { get; private set; }
    public int hairNum { get; private set; }
    /// <summary>
    /// hairColorNum is 1-based, while skinColor and eyeColorNum are 0-based child indices.
    /// </summary>
    public int hairColorNum { get; private set; }
    public int skinColor { get; private set; }
    public int eyeColorNum { get; private set; }
    /// <summary>
    /// Holds the worn top or whole-body garment; storing a whole-body garment here clears
    /// characterClothesBottom.
    /// </summary>
    public InteractableClothes characterClothesTop { get; private set; }
    public InteractableClothes characterClothesBottom { get; private set; }
    /// <summary>
    /// The "View" child found in Awake; its parent receives worn garments, and it is also the pivot
    /// for the pelvis part.
    /// </summary>
    public Transform view { get; private set; }

    /// <summary>
    /// Pivots located by name in Awake; the baby layout uses one pivot for both upper and lower
    /// arm, and the dog layout sets only body and head.
    /// </summary>
    private Transform pivotBody;
    private Transform pivotHead;
    private Transform pivotEyesNormal;
    private Transform pivotArmUp_left;
    private Transform pivotArmDown_left;
    private Transform pivotArmUp_right;
    private Transform pivotArmDown_right;
    private Transform pivotLegUp_left;
    private Transform pivotLegDown_left;
    private Transform pivotLegUp_right;
    private Transform pivotLegDown_right;

    /// <summary>
    /// Containers whose children are variants; one child is kept active per container, chosen by
    /// index, and for hairs and beards the index combines style and colour.
    /// </summary>
    private Transform heads, noses, chins, leftHands, rightHands, leftLegs, rightLegs, beards, hairs;

    /// <summary>
    /// Default garment meshes shown where no outfit covers the body; a non-null defaultShirt is
    /// checked before the others are touched.
    /// </summary>
    private Transform defaultLeftSleeve, defaultRightSleeve, defaultShirt, defaultLeftLeg, defaultRightLeg, defaultPants;

    /// <summary>
    /// Outfit parts currently parented to a pivot; each carries an OutfitPart whose outfitParent is
    /// where it goes back on removal.
    /// </summary>
    private Transform sleeveLeft, sleeveRight, pelvis, bodyUp, leftLegUp, leftLegDown, rightLegUp, rightLegDown;

    /// <summary>
    /// Pooled hat copy placed on the head when copying the look of a character that wears a hat.
    /// </summary>
    private ButtonHat buttonHat;

    private Character character;

    /// <summary>
    /// Derived in Awake from child counts; maxHairColors is 5 for adult hair, 4 for kid or baby
    /// hair and 0 for dogs.
    /// </summary>
    private int maxBeards, maxHairs, maxBabyHairs, maxHairColors;

    /// <summary>
    /// Any button hat shown before is returned to its original parent first, so the pooled copy is
    /// not left on this head.
    /// </summary>
    public void CopyLook(CharacterLook newLook) {
        if(buttonHat != null) {
            buttonHat.transform.parent = buttonHat.originalParent;
            buttonHat.transform.localPosition = Vector3.zero;
            buttonHat = null;
        }
        // The hat is attached before the hair calls so UpdateHairWithHat already sees buttonHat;
        // dog heads keep a dedicated "Hat" child.
        if(newLook.character != null && newLook.character.GetHat() != null) {
            buttonHat = SceneController.instance.buttonHatsPool.GetHat(newLook.character.GetHat());
            if(newLook.character.CharacterType == CharacterType.Dog) {
                buttonHat.transform.SetParent(pivotHead.Find("Hat"), false);
            } else {
                buttonHat.transform.SetParent(pivotHead, false);
            }
            buttonHat.transform.localScale = buttonHat.originalHat.ScaleOnWearingHead;
            buttonHat.transform.localPosition = buttonHat.originalHat.PositionOnWearingHead;
            buttonHat.transform.localRotation = Quaternion.Euler(buttonHat.originalHat.RotationOnWearingHead);
        }

        // Colour is set before haircut: SetHairColor still uses the old hairNum, then SetHaircut
        // recomputes the index with both new values.
        SetHairColor(newLook.hairColorNum);
        SetHaircut(newLook.hairNum);
        SetBeard(newLook.numBeard);

        SetSkinColor(newLook.skinColor);
        SetEyeColor(newLook.eyeColorNum);

        // Clearing first returns every outfit part and reshows the defaults, so each garment below
        // is applied onto a bare body.
        ResetClothes();
        if(newLook.characterClothesTop != null) {
            ChangeOutfit(newLook.characterClothesTop);
        }
        if(newLook.characterClothesBottom != null) {
            ChangeOutfit(newLook.characterClothesBottom);
        }


    }

    /// <summary>
    /// Hides the default meshes the new garment covers; when a whole-body garment gives way to only
    /// a top or only a bottom, the uncovered half gets its defaults back. These checks read
    /// characterClothesTop before AttachInteractable overwrites it, so that call stays last.
    /// </summary>
    public void ChangeOutfit(InteractableClothes clothes) {

        if(clothes.bodyPart == CharacterBodyPart.WholeBody && defaultShirt != null) {
            defaultLeftSleeve.gameObject.SetActive(false);
            defaultRightSleeve.gameObject.SetActive(false);
            defaultShirt.gameObject.SetActive(false);
            if(defaultLeftLeg != null) {
                defaultLeftLeg.gameObject.SetActive(false);
                defaultRightLeg.gameObject.SetActive(false);
            }
            defaultPants.gameObject.SetActive(false);

        } else if(clothes.bodyPart == CharacterBodyPart.BodyTop && defaultShirt != null) {
            defaultLeftSleeve.gameObject.SetActive(false);
            defaultRightSleeve.gameObject.SetActive(false);
            defaultShirt.gameObject.SetActive(false);

            // The previous whole-body garment hid the default pants; a top alone leaves the legs
            // bare, so they are shown again.
            if(characterClothesTop != null && characterClothesTop.bodyPart == CharacterBodyPart.WholeBody) {
                if(defaultLeftLeg != null) {
                    defaultLeftLeg.gameObject.SetActive(true);
                    defaultRightLeg.gameObject.SetActive(true);
                }
                defaultPants.gameObject.SetActive(true);
            }
        } else if(clothes.bodyPart == CharacterBodyPart.BodyBottom && defaultShirt != null) {
            if(defaultLeftLeg != null) {
                defaultLeftLeg.gameObject.SetActive(false);
                defaultRightLeg.gameObject.SetActive(false);
            }
            defaultPants.gameObject.SetActive(false);

            // The reverse case: a bottom replacing a whole-body garment uncovers the torso, so the
            // default shirt and sleeves return.
            if(characterClothesTop != null && characterClothesTop.bodyPart == CharacterBodyPart.WholeBody) {
                defaultLeftSleeve.gameObject.SetActive(true);
                defaultRightSleeve.gameObject.SetActive(true);
                defaultShirt.gameObject.SetActive(true);
            }
        }

        // ReleaseClothes reads the current garment fields, so it must run before
        // AttachInteractable replaces them.
        if(!isCharacterButton) {
            ReleaseClothes(clothes.bodyPart);
        }        
        UpdateClothesView(clothes);    
        AttachInteractable(clothes); 
    }

    public void SetBeard(int newBeard) {
        numBeard = newBeard;
        UpdateBeardView();        
    }

    /// <summary>
    /// Cycles through three skin colours: 0, 1, 2, then back to 0.
    /// </summary>
    public void ToggleSkinColor() {
        skinColor++;
        if(skinColor > 2){
            skinColor = 0;
        }

        SetSkinColor(skinColor);
    }

    /// <summary>
    /// Cycles hairNum from 0 to maxHairs - 1 and wraps to 0.
    /// </summary>
    public void ToggleHairCut(bool isStart = false) {
        hairNum++;
        if(hairNum >= maxHairs) {
            hairNum = 0;
        }

        SetHaircut(hairNum);      
        UpdateHairWithHat();  
    }

    /// <summary>
    /// Children of hairs form blocks of maxHairColors per haircut with a 1-based colour; with 5
    /// colours, haircut 2 in colour 3 gives 2 * 5 + 3 - 1 = 12, and every other child is
    /// deactivated.
    /// </summary>
    public void SetHaircut(int hairCutNum) {
        if(hairs == null){
            return;
        }
        hairNum = hairCutNum;

        int position = hairNum * maxHairColors + hairColorNum - 1;
        for(int i = 0; i < hairs.childCount; i++) {
            hairs.GetChild(i).gameObject.SetActive(i == position);
        }

        UpdateHairWithHat();        
    }

    /// <summary>
    /// Cycles hairColorNum through 1..maxHairColors, wrapping back to 1 rather than 0.
    /// </summary>
    public void ToggleHairColor(bool isStart = false) {
        hairColorNum++;
        if(hairColorNum > maxHairColors) {
            hairColorNum = 1;
        }
        
        SetHairColor(hairColorNum);
        UpdateHairWithHat();        
    }

    //Yəni saç rəngini dəyişmək istəyirikmi? Onda burda eləyirik
    public void SetHairColor(int newHairColorNum) {
        hairColorNum = newHairColorNum;

        int position = hairNum * maxHairColors + hairColorNum - 1;

        if(hairs != null) {
            for(int i = 0; i < hairs.childCount; i++) {
                hairs.GetChild(i).gameObject.SetActive(i == position);
            }
        }

        UpdateBeardView();
        UpdateHairWithHat();
    }

    /// <summary>
    /// Beard indices run from 0 to maxBeards - 1 and wrap; the last index selects no child and
    /// leaves the face bare.
    /// </summary>
    public void ToggleBeard(bool isRandom = false) {
        numBeard++;
        if(numBeard >= maxBeards) {
            numBeard = 0;
        }
        UpdateBeardView();
    }

    /// <summary>
    /// Eye colour is a 0-based child index; without an eye pivot, as on a dog, the call returns
    /// without storing the value.
    /// </summary>
    public void SetEyeColor(int newEyeColor) {
        if(pivotEyesNormal == null) {
            return;
        }
        eyeColorNum = newEyeColor;
        for(int i = 0; i < pivotEyesNormal.childCount; i++) {
            pivotEyesNormal.GetChild(i).gameObject.SetActive(eyeColorNum == i);
        }
    }

    /// <summary>
    /// Applies one 0-based index to every skin group so head, nose, chin, hands and legs match; a
    /// null heads container means no skin parts, and the value is not stored. Noses, chins and legs
    /// are optional.
    /// </summary>
    public void SetSkinColor(int newSkinColor) {
        if(heads == null) {
            return;
        }
        skinColor = newSkinColor;
        for(int i = 0; i < heads.childCount; i++) {
            heads.GetChild(i).gameObject.SetActive(i == skinColor);
        }
        if(noses != null) {
            for(int i = 0; i < noses.childCount; i++) {
                noses.GetChild(i).gameObject.SetActive(i == skinColor);
            }
        }        
        if(chins != null) {
            for(int i = 0; i < chins.childCount; i++) {
                chins.GetChild(i).gameObject.SetActive(i == skinColor);
            }
        }
        for(int i = 0; i < leftHands.childCount; i++) {
            leftHands.GetChild(i).gameObject.SetActive(i == skinColor);
        }
        for(int i = 0; i < rightHands.childCount; i++) {
            rightHands.GetChild(i).gameObject.SetActive(i == skinColor);
        }
        if(leftLegs != null) {
            for(int i = 0; i < leftLegs.childCount; i++) {
                leftLegs.GetChild(i).gameObject.SetActive(i == skinColor);
            }
            for(int i = 0; i < rightLegs.childCount; i++) {
                rightLegs.GetChild(i).gameObject.SetActive(i == skinColor);
            }
        }        
    }

    /// <summary>
    /// Hiding is triggered by the hat on the real character's head or by the copied button hat.
    /// Inside the active haircut, "HideWithHat" and "VisibleWithoutHat" show only without such a
    /// hat and "VisibleWithHat" only with one; missing children are skipped.
    /// </summary>
    public void UpdateHairWithHat() {
        if(hairs == null) {
            return;
        }

        bool isHideHair = (character != null && character.HeadInteractable != null && character.HeadInteractable.HideHair) || (buttonHat != null && buttonHat.originalHat.HideHair);

        int position = hairNum * maxHairColors + hairColorNum - 1;

        Transform hideWithHat = hairs.GetChild(position).Find("HideWithHat");
        Transform visibleWithoutHat = hairs.GetChild(position).Find("VisibleWithoutHat");
        Transform visibleWithHat = hairs.GetChild(position).Find("VisibleWithHat");

        if(hideWithHat != null) {
            hideWithHat.gameObject.SetActive(!isHideHair);
        }
        if(visibleWithoutHat != null) {
            visibleWithoutHat.gameObject.SetActive(!isHideHair);
        }
        if(visibleWithHat != null) {
            visibleWithHat.gameObject.SetActive(isHideHair);
        }
    }

    /// <summary>
    /// Each displaced garment is reactivated, moved to the character's position and handed to the
    /// clothes storage pool. A whole-body garment, worn or arriving, frees both slots; the
    /// inequality check keeps one item from being stored twice.
    /// </summary>
    private void ReleaseClothes(CharacterBodyPart bodyPart) {
        //Əgər personajın geyimində "Bütün Bədən" varsa və ya əlavə olunursa "Bütün Bədən"
        if((characterClothesTop != null && characterClothesTop.bodyPart == CharacterBodyPart.WholeBody) || bodyPart == CharacterBodyPart.WholeBody) {
            if(characterClothesTop != null) {
                characterClothesTop.interactable.gameObject.SetActive(true);
                characterClothesTop.transform.position = character.transform.position;
                SceneController.instance.clothesStoragePool.StoreInAvailableRack(characterClothesTop);
            }
            if(characterClothesBottom != null && characterClothesTop != characterClothesBottom) {
                characterClothesBottom.interactable.gameObject.SetActive(true);
                characterClothesBottom.transform.position = character.transform.position;
                SceneController.instance.clothesStoragePool.StoreInAvailableRack(characterClothesBottom);
            }
        }
        //Əgər personajın geyimində bədənin yuxarısı varsa və ya əlavə olunursa bədənin yuxarısı
        else if(bodyPart == CharacterBodyPart.BodyTop) {
            if(characterClothesTop != null) {
                characterClothesTop.interactable.gameObject.SetActive(true);
                characterClothesTop.transform.position = character.transform.position;
                SceneController.instance.clothesStoragePool.StoreInAvailableRack(characterClothesTop);
            }
        }
        //Əgər personajın geyimində bədənin aşağısı və ya əlavə olunursa bədənin aşağısı
        else if(bodyPart == CharacterBodyPart.BodyBottom) {
            if(characterClothesBottom != null && characterClothesTop != characterClothesBottom) {
                characterClothesBottom.interactable.gameObject.SetActive(true);
                characterClothesBottom.transform.position = character.transform.position;
                SceneController.instance.clothesStoragePool.StoreInAvailableRack(characterClothesBottom);
            }
        }
    }

    /// <summary>
    /// isWearingDress makes every slot the new outfit lacks be emptied, so moving to or from a
    /// dress leaves no stray pieces; isWearingShorts does the same for pelvis and lower legs when a
    /// bottom has no lower-leg part. Example: trousers without sleeves replacing a dress remove the
    /// dress sleeves.
    /// </summary>
    private void UpdateClothesView(InteractableClothes clothes) {
        bool isWearingDress = false;

        bool isWearingShorts = false;

        if(characterClothesTop != null && characterClothesTop.bodyPart == CharacterBodyPart.WholeBody) {
            isWearingDress = true;
        } else if(clothes.bodyPart == CharacterBodyPart.WholeBody) {
            isWearingDress = true;
        }
        Outfit part;
        // Preview instances take parts from a different pool than scene characters.
        if(isCharacterButton) {
            part = SceneController.instance.buttonClothesPool.GetOutfit(clothes.outfitType);
        } else {
            part = SceneController.instance.clothesPool.GetOutfit(clothes.outfitType);
        }

        if(clothes.bodyPart == CharacterBodyPart.BodyBottom && part.legDownLeft == null) {
            isWearingShorts = true;
        }
        // For Daughter and Son the current pelvis part is returned before any bottom or whole-body
        // outfit, even if the new outfit has no pelvis part.
        if(character != null){
            if(character.characterJob == CharacterJob.Daughter || character.characterJob == CharacterJob.Son){
                if(clothes.bodyPart == CharacterBodyPart.BodyBottom || clothes.bodyPart == CharacterBodyPart.WholeBody){
                    if(pelvis != null){
                        pelvis.SetParent(pelvis.GetComponent<OutfitPart>().outfitParent);
                        pelvis = null;
                    }
                }
            }
        }

        
        // Each call swaps one slot; the pelvis hangs from view rather than from a limb pivot.
        UpdateClothes(part.sleeveLeft, ref sleeveLeft, pivotArmUp_left, isWearingDress);
        UpdateClothes(part.sleeveRight, ref sleeveRight, pivotArmUp_right, isWearingDress);
        UpdateClothes(part.pelvis, ref pelvis, view, isWearingDress, isWearingShorts);
        UpdateClothes(part.bodyUp, ref bodyUp, pivotBody, isWearingDress);
        UpdateClothes(part.legUpLeft, ref leftLegUp, pivotLegUp_left, isWearingDress);
        UpdateClothes(part.legDownLeft, ref leftLegDown, pivotLegDown_left, isWearingDress, isWearingShorts);
        UpdateClothes(part.legUpRight, ref rightLegUp, pivotLegUp_right, isWearingDress);
        UpdateClothes(part.legDownRight, ref rightLegDown, pivotLegDown_right, isWearingDress, isWearingShorts);
    }

    /// <summary>
    /// Reshows the existing default meshes, returns all eight outfit parts to their outfitParent
    /// and forgets both worn garments without sending them to storage.
    /// </summary>
    private void ResetClothes() {
        if(defaultLeftLeg != null) {
            defaultLeftLeg.gameObject.SetActive(true);
        }
        if(defaultRightLeg != null) {
            defaultRightLeg.gameObject.SetActive(true);
        }
        if(defaultLeftSleeve != null) {
            defaultLeftSleeve.gameObject.SetActive(true);
        }
        if(defaultRightSleeve != null) {
            defaultRightSleeve.gameObject.SetActive(true);
        }
        if(defaultShirt != null) {
            defaultShirt.gameObject.SetActive(true);
        }
        if(defaultPants != null) {
            defaultPants.gameObject.SetActive(true);
        }

        ResetPart(sleeveLeft);
        ResetPart(sleeveRight);
        ResetPart(pelvis);
        ResetPart(bodyUp);
        ResetPart(leftLegUp);
        ResetPart(leftLegDown);
        ResetPart(rightLegUp);
        ResetPart(rightLegDown);
        sleeveLeft = sleeveRight = pelvis = bodyUp = leftLegUp = leftLegDown = rightLegUp = rightLegDown = null;
        characterClothesTop = characterClothesBottom = null;
    }

    private void ResetPart(Transform bodyPart) {
        if(bodyPart != null) {
            bodyPart.SetParent(bodyPart.GetComponent<OutfitPart>().outfitParent);
        }
    }

    /// <summary>
    /// A non-null newOutfit replaces the slot: the old part goes back to its outfitParent and the
    /// new one sits at the pivot origin with no rotation. A null newOutfit empties the slot only
    /// when a dress or shorts is involved; otherwise the current part stays. The slot changes
    /// through the ref argument, and the return value repeats it.
    /// </summary>
    private Transform UpdateClothes(Transform newOutfit, ref Transform bodyPart, Transform pivot, bool isWearingDress, bool isWearingShorts = false) {
        if(newOutfit != null) {
            if(bodyPart != null) {
                bodyPart.SetParent(bodyPart.GetComponent<OutfitPart>().outfitParent);
            }
            bodyPart = newOutfit;
            bodyPart.SetParent(pivot);
            bodyPart.localPosition = Vector3.zero;
            bodyPart.localRotation = Quaternion.identity;
            if(isCharacterButton) {
                newOutfit.localScale = Vector3.one;
            }
        } else if(isWearingDress && bodyPart != null) {
            bodyPart.SetParent(bodyPart.GetComponent<OutfitPart>().outfitParent);
            bodyPart = null;
        } else if(isWearingShorts && bodyPart != null) {
            bodyPart.SetParent(bodyPart.GetComponent<OutfitPart>().outfitParent);
            bodyPart = null;
        }
        return bodyPart;
    }

    /// <summary>
    /// Records the garment in the slot it fills; for scene characters its colliders and trigger are
    /// disabled and it is moved under view's parent and deactivated, since the outfit parts now
    /// show it.
    /// </summary>
    private void AttachInteractable(InteractableClothes clothes) {
        if(clothes.bodyPart == CharacterBodyPart.BodyTop || clothes.bodyPart == CharacterBodyPart.WholeBody) {
            characterClothesTop = clothes;
            if(!isCharacterButton) {
                characterClothesTop.interactable.surfaceCollider.enabled = false;
                characterClothesTop.interactable.betweenInteractablesCollider.enabled = false;
                characterClothesTop.interactable.betweenInteractablesTrigger.enabled = false;
                characterClothesTop.transform.SetParent(view.parent.transform);
                characterClothesTop.gameObject.SetActive(false);
            }

            // A whole-body garment fills both slots through characterClothesTop alone, so the
            // bottom slot is cleared and default leg meshes stay hidden.
            if(clothes.bodyPart == CharacterBodyPart.WholeBody) {
                characterClothesBottom = null;
                if(defaultShirt != null) {
                    if(defaultLeftLeg != null) {
                        defaultLeftLeg.gameObject.SetActive(false);
                        defaultRightLeg.gameObject.SetActive(false);
                    }
                    defaultPants.gameObject.SetActive(false);
                }
            }
        } else if(clothes.bodyPart == CharacterBodyPart.BodyBottom) {
            // A bottom put on over a whole-body garment ends it, so it no longer counts as the
            // top.
            if(characterClothesTop != null && characterClothesTop.bodyPart == CharacterBodyPart.WholeBody) {
                characterClothesTop = null;
            }
            characterClothesBottom = clothes;
            if(!isCharacterButton) {
                characterClothesBottom.interactable.surfaceCollider.enabled = false;
                characterClothesBottom.interactable.betweenInteractablesCollider.enabled = false;
                characterClothesBottom.interactable.betweenInteractablesTrigger.enabled = false;
                characterClothesBottom.transform.SetParent(view.parent.transform);
                characterClothesBottom.gameObject.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Same grouping as hair: blocks of maxHairColors per style with a 1-based colour. With 10
    /// beard children and 5 colours maxBeards is 3; beard 2 gives an index of at least 10, so no
    /// child is active.
    /// </summary>
    private void UpdateBeardView() {
        if(beards != null) {
            int position = numBeard * maxHairColors + hairColorNum - 1;
            for(int i = 0; i < beards.childCount; i++) {
                beards.GetChild(i).gameObject.SetActive(i == position);
            }
        }
    }

    /// <summary>
    /// Detects the layout from which body pivot exists under "View" and caches pivots and variant
    /// containers by name; girl, baby and dog names carry K_, B_ and D_.
    /// </summary>
    private void Awake() {
        view = transform.Find("View");

        bool isBoy = view.Find("Pivot_Body") != null;
        bool isGirl = view.Find("Pivot_K_Body") != null;
        bool isBaby = view.Find("Pivot_B_Body") != null;
        bool isDog = view.Find("Pivot_D_Body") != null;

        if(isBoy) {
            pivotBody = view.Find("Pivot_Body");
            pivotHead = pivotBody.Find("Pivot_Head");
            pivotEyesNormal = pivotHead.Find("Pivot_Eyes_Normal");

            pivotArmUp_left = pivotBody.Find("Pivot_Arm_UP_L");
            pivotArmDown_left = pivotArmUp_left.Find("Pivot_Arm_DW_L");
            pivotArmUp_right = pivotBody.Find("Pivot_Arm_UP_R");
            pivotArmDown_right = pivotArmUp_right.Find("Pivot_Arm_DW_R");

            pivotLegUp_left = view.Find("Pivot_Leg_UP_L");
            pivotLegDown_left = pivotLegUp_left.Find("Pivot_Leg_DW_L");
            pivotLegUp_right = view.Find("Pivot_Leg_UP_R");
            pivotLegDown_right = pivotLegUp_right.Find("Pivot_Leg_DW_R");
        } else if(isGirl) {
            pivotBody = view.Find("Pivot_K_Body");
            pivotHead = pivotBody.Find("Pivot_K_Head");
            pivotEyesNormal = pivotHead.Find("Pivot_K_Eyes_Normal");

            pivotArmUp_left = pivotBody.Find("Pivot_K_Arm_UP_L");
            pivotArmDown_left = pivotArmUp_left.Find("Pivot_K_Arm_DW_L");
            pivotArmUp_right = pivotBody.Find("Pivot_K_Arm_UP_R");
            pivotArmDown_right = pivotArmUp_right.Find("Pivot_K_Arm_DW_R");

            pivotLegUp_left = view.Find("Pivot_K_Leg_UP_L");
            pivotLegDown_left = pivotLegUp_left.Find("Pivot_K_Leg_DW_L");
            pivotLegUp_right = view.Find("Pivot_K_Leg_UP_R");
            pivotLegDown_right = pivotLegUp_right.Find("Pivot_K_Leg_DW_R");
        } else if(isBaby) {
            pivotBody = view.Find("Pivot_B_Body");
            pivotHead = pivotBody.Find("Pivot_B_Head");
            pivotEyesNormal = pivotHead.Find("Pivot_B_Eyes_Normal");

            pivotArmUp_left = pivotBody.Find("Pivot_B_Arm_L");
            pivotArmDown_left = pivotBody.Find("Pivot_B_Arm_L");
            pivotArmUp_right = pivotBody.Find("Pivot_B_Arm_R");
            pivotArmDown_right = pivotBody.Find("Pivot_B_Arm_R");

            pivotLegUp_left = view.Find("Pivot_B_Leg_L");
            pivotLegDown_left = pivotLegUp_left.Find("Pivot_B_Foot_L");
            pivotLegUp_right = view.Find("Pivot_B_Leg_R");
            pivotLegDown_right = pivotLegUp_right.Find("Pivot_B_Foot_R");
        } else if(isDog) {
            pivotBody = view.Find("Pivot_D_Body");
            pivotHead = pivotBody.Find("Pivot_D_Head");
        }
        // Adult hair is looked up first, then kid and baby hair; adult hair has five colours per
        // haircut, the others four, and maxHairs is the child count divided by that.
        if(!isDog) {
            heads = pivotHead.Find("Character_Heads");
            chins = pivotHead.Find("Character_Chins");
            noses = pivotHead.Find("Character_Noses");
            leftHands = pivotArmDown_left.Find("Character_Hands_L");
            rightHands = pivotArmDown_right.Find("Character_Hands_R");
            leftLegs = pivotLegDown_left.Find("Character_Legs_L");
            rightLegs = pivotLegDown_right.Find("Character_Legs_R");
            beards = pivotHead.Find("Beards");
            hairs = pivotHead.Find("AdultHairs");

            defaultLeftSleeve = pivotArmUp_left.Find("Character_Default_Sleeve_L");
            defaultRightSleeve = pivotArmUp_right.Find("Character_Default_Sleeve_R");
            defaultShirt = pivotBody.Find("Character_Default_Shirt");
            defaultLeftLeg = pivotLegUp_left.Find("Character_Default_LegShorts_L");
            defaultRightLeg = pivotLegUp_right.Find("Character_Default_LegShorts_R");
            defaultPants = view.Find("Character_Default_Shorts");

            if(hairs == null) {
                hairs = pivotHead.Find("KidHairs");
                if(hairs == null) {
                    hairs = pivotHead.Find("BabyHairs");
                }
                maxHairColors = 4;
            } else {
                maxHairColors = 5;
            }
            maxHairs = hairs.childCount / maxHairColors;
        } else {
            // Dogs get zero counts and no hair container, so hair calls return early.
            maxHairColors = 0;
            maxHairs = 0;
        }

        // One index beyond the styled blocks means no beard; beards stays null for dogs, so
        // maxHairColors is non-zero whenever this divides.
        if(beards != null) {
            maxBeards = beards.childCount / maxHairColors + 1;
        } else {
            maxBeards = 0;
        }

        // Colours are 1-based, so with hairNum 0 and colour 1 the first child is selected.
        hairColorNum = 1;

        // May be null; CopyLook, UpdateClothesView and UpdateHairWithHat check for that before
        // use.
        character = GetComponent<Character>();
    }
}
