using UnityEngine;
using System.Collections.Generic;


/*
*This Class will control all the manager of sprite collections that are loaded at the beggining of the game execution
*/
public class GameSpritesManager : MonoBehaviour {
    /*Sprite collection called*/

    public static tk2dSpriteCollectionData accessories;
    /// <summary>
    /// All collections are static and assigned only in Start, so any static method here called
    /// before Start runs sees null collections.
    /// </summary>
    public static tk2dSpriteCollectionData body;
    public static tk2dSpriteCollectionData costumes;
    public static tk2dSpriteCollectionData clothes;
    public static tk2dSpriteCollectionData coatsAndHats;
    public static tk2dSpriteCollectionData complements;
    public static tk2dSpriteCollectionData eyes;
    public static tk2dSpriteCollectionData facial;
    public static tk2dSpriteCollectionData GUiSprites;
    public static tk2dSpriteCollectionData scenario;
    public static tk2dSpriteCollectionData wigs;
    public static tk2dSpriteCollectionData iconsSprites;

    /*When a textured GameObject is needed a prefab copy is needed*/
    private static GameObject instantiableQuad;

    /*References to the grafty new character so we can update it on every aspect*/
    private static tk2dSprite hatBase;
    private static tk2dSprite wigFront;
    private static tk2dSprite hair;
    private static tk2dSprite frontAccessory;
    private static tk2dSprite headAccessory;
    private static tk2dSprite leftAcessory;
    private static tk2dSprite rightAccessory;
    private static tk2dSprite coatBase;
    private static tk2dSprite coatSecondary;
    private static tk2dSprite coatTertiary;
    private static tk2dSprite clothesBase;
    private static tk2dSprite clothesSecondary;
    private static tk2dSprite clothesTertiary;
    /*Variables and objects used in the class */
    private static Dictionary< string, int> av;

    // Use this for initialization
    void Start () {
        
        //Make the game run as smooth as possible
        Application.targetFrameRate = 60;


        // Template for SetTexturedObject: every call instantiates a new copy of this prefab and
        // never reuses an earlier one.
        instantiableQuad = Resources.Load("Meshes/defaultWall") as GameObject;
        //Load all the sprite collection

        /*Weird bug, using asset data from the Editor change the values of the shared materials in incoherent ways*/
        /*Duplicate the sprite collection and effects were fixed, this duplicate shuold be manualy refreshed from the original file each
        time the original file is changed, since sharedMaterial value is lost*/
        accessories = Resources.Load("AccesoriesCollectionD", typeof(tk2dSpriteCollectionData)) as tk2dSpriteCollectionData;
        body = Resources.Load("BodyCollectionD", typeof(tk2dSpriteCollectionData)) as tk2dSpriteCollectionData;
        costumes = Resources.Load("ClCostumesCollectionD", typeof(tk2dSpriteCollectionData)) as tk2dSpriteCollectionData;
        clothes = Resources.Load("ClothesCollectionD", typeof(tk2dSpriteCollectionData)) as tk2dSpriteCollectionData;
        coatsAndHats = Resources.Load("ClCoatsAndHatsCollectionD", typeof(tk2dSpriteCollectionData)) as tk2dSpriteCollectionData;
        complements = Resources.Load("ComplementsCollectionD", typeof(tk2dSpriteCollectionData)) as tk2dSpriteCollectionData;
        eyes = Resources.Load("EyesCollectionD", typeof(tk2dSpriteCollectionData)) as tk2dSpriteCollectionData;
        facial = Resources.Load("FacialFeaturesCollectionD", typeof(tk2dSpriteCollectionData)) as tk2dSpriteCollectionData;
        GUiSprites = Resources.Load("GUISpriteCollectionD", typeof(tk2dSpriteCollectionData)) as tk2dSpriteCollectionData;
        // This loads the same resource as GUiSprites, so the "Icons" key in
        // ChangeObjectCollectionAndSprite resolves to the GUI sprite collection.
        iconsSprites = Resources.Load("GUISpriteCollectionD", typeof(tk2dSpriteCollectionData)) as tk2dSpriteCollectionData;
        scenario = Resources.Load("ScenarioCollectionD", typeof(tk2dSpriteCollectionData)) as tk2dSpriteCollectionData;
        wigs = Resources.Load("WigsCollectionD", typeof(tk2dSpriteCollectionData)) as tk2dSpriteCollectionData;

        //Link every sprite of grafty, since it the main reference character and its sprite must be changed from any of its child part
        hatBase = GameObject.Find("HatSprite").GetComponent<tk2dSprite>();
        // The character parts are found once, by scene object name. If any of these objects is
        // renamed or missing, Find returns null and the GetComponent call throws here.
        wigFront = GameObject.Find("WigFront").GetComponent<tk2dSprite>();
        hair = GameObject.Find("HairSprite").GetComponent<tk2dSprite>();
        headAccessory = GameObject.Find("HeadAccessoriesSprite").GetComponent<tk2dSprite>();
        frontAccessory = GameObject.Find("HairAccessoriesSprite").GetComponent<tk2dSprite>();
        leftAcessory = GameObject.Find("HairLeftAccessoriesSprite").GetComponent<tk2dSprite>();
        rightAccessory = GameObject.Find("HairRightAccessoriesSprite").GetComponent<tk2dSprite>();
        coatBase = GameObject.Find("CoatsSprite").GetComponent<tk2dSprite>();
        coatSecondary = GameObject.Find("CoatsSprite2").GetComponent<tk2dSprite>();
        coatTertiary = GameObject.Find("CoatsSprite3").GetComponent<tk2dSprite>();
        clothesBase = GameObject.Find("ClothesSprite").GetComponent<tk2dSprite>();
        clothesSecondary = GameObject.Find("ClothesSprite2").GetComponent<tk2dSprite>();
        clothesTertiary = GameObject.Find("ClothesSprite3").GetComponent<tk2dSprite>();
    
    }
    
    // Update is called once per frame
    void Update () {
    
    }

    /*Method to set the sprite of any object, pass the new sprite or
    * texture (same name in all assets bundles) and the gameobject to be sprited or textured
     * Check if the object has a 2D Sprite or animated sprite component to change name, or if a default texture must be put on
     */
    public static void ChangeObjectSprite(string changingSpriteName, GameObject spriteObject)
    {
            // The order of checks matters. A static sprite takes priority over an animated one,
            // and only an object with neither gets a texture, loaded from Resources/Textures under
            // the same name.
            if (spriteObject.GetComponent<tk2dSprite>() != null)
            {
                spriteObject.GetComponent<tk2dSprite>().spriteId = spriteObject.GetComponent<tk2dSprite>().GetSpriteIdByName(changingSpriteName);

        }
            else if (spriteObject.GetComponent<tk2dAnimatedSprite>() != null)
            {
                spriteObject.GetComponent<tk2dAnimatedSprite>().clipId = spriteObject.GetComponent<tk2dAnimatedSprite>().GetClipIdByName(changingSpriteName);

            }
            else
            {
                // If no texture has that name, the cast yields null and the material's main
                // texture is cleared.
                spriteObject.renderer.material.mainTexture = Resources.Load("Textures/"+changingSpriteName) as Texture2D;
            }


    }

    /*Weird bug on sprite design setup of grafty new version sprite collection, hats and wig must be compatible so we search the first piece with the tag and see if other must be reset*/
    public static void SetHatWigCompatibility()
    {
        // "Idle" is the empty state of every part. A worn hat clears both wig and hair. Otherwise
        // a worn wig clears hair. With neither worn, the hair goes back to the "Hair" sprite.
        if (hatBase.spriteId != hatBase.GetSpriteIdByName("Idle"))
        {
            if (wigFront.spriteId != wigFront.GetSpriteIdByName("Idle"))
            {

                wigFront.spriteId = wigFront.GetSpriteIdByName("Idle");
            }
            if (hair.spriteId != hair.GetSpriteIdByName("Idle"))
            {
                hair.spriteId = hair.GetSpriteIdByName("Idle");             
            }
        }
        else if (wigFront.spriteId != wigFront.GetSpriteIdByName("Idle"))
        {
            if (hair.spriteId != hair.GetSpriteIdByName("Idle"))
            {
                hair.spriteId = hair.GetSpriteIdByName("Idle");
            }
        }
        else
        {

            hair.spriteId = hair.GetSpriteIdByName("Hair");
        }


    }

    /*Check that head accessories and front accessories are not sprite at the same time to reset them*/
    public static void SetAccesoriesCompatibility(string last)
    {
        // This acts only while a front accessory is worn. `last` is the name of the object just
        // changed, and the other member of the pair is reset. If `last` matches neither object,
        // nothing changes.
        if (frontAccessory.spriteId != frontAccessory.GetSpriteIdByName("Idle"))
        {

            if (last == frontAccessory.gameObject.name)
            {
                headAccessory.spriteId = headAccessory.GetSpriteIdByName("Idle");
            }
            else if(last== headAccessory.gameObject.name)
            {
                 frontAccessory.spriteId = frontAccessory.GetSpriteIdByName("Idle");
             }
        }

    }

    /* Coats sprite parts are not compatible with clothes, so when one of them is put on
     * the other one is reset
     */
     public static void SetClothesCompatibility(string last)
    {
        // Clothes and coats exclude each other, and all three layers of the other group are reset
        // together. Coats are reset only when a coat is actually worn. Clothes are reset whenever
        // `last` is the coat object.
        if(clothesBase.spriteId != clothesBase.GetSpriteIdByName("Idle")|| coatBase.spriteId != coatBase.GetSpriteIdByName("Idle"))
        {
            if(last == clothesBase.gameObject.name && coatBase.spriteId != coatBase.GetSpriteIdByName("Idle"))
            {
                coatBase.spriteId = coatBase.GetSpriteIdByName("Idle");
                coatSecondary.spriteId = coatSecondary.GetSpriteIdByName("Idle");
                coatTertiary.spriteId = coatTertiary.GetSpriteIdByName("Idle");
            }
            else if(last== coatBase.gameObject.name)
            {
                clothesBase.spriteId = clothesBase.GetSpriteIdByName("Idle");
                clothesSecondary.spriteId = clothesSecondary.GetSpriteIdByName("Idle");
                clothesTertiary.spriteId = clothesTertiary.GetSpriteIdByName("Idle");
           }
        }
    }

    /* For multicollection characters like grafty, this function check the category of one object and change the sprite collection as well as the sprite itself*/
    public static void ChangeObjectCollectionAndSprite(string collectionName, string changingSpriteName, GameObject spriteObject)
    {

        tk2dSpriteCollectionData collection = null;

        // The keys match the strings returned by GetCollection. An empty or unknown name leaves
        // collection null, and the sprite is not touched.
        switch (collectionName)
        {
            case "Accessories": collection = accessories; break;
            case "Body": collection = body; break;
            case "Costumes": collection = costumes; break;
            case "Clothes": collection = clothes; break;
            case "Coats": collection = coatsAndHats; break;
            case "Complements": collection = complements; break;
            case "Eyes": collection = eyes; break;
            case "Scenario": collection = scenario; break;
            case "Wigs": collection = wigs; break;
            case "Icons": collection = iconsSprites; break;
        }
        // spriteObject must carry a tk2dSprite component.
        if(collection!=null)spriteObject.GetComponent<tk2dSprite>().SwitchCollectionAndSprite(collection, collection.GetSpriteIdByName(changingSpriteName));
        else
        {
            Debug.Log("Failed");

        }
    }

    /*Sometimes is needed to put a texture from resources instead of a sprite, named the same way in all bundles*/
    public static GameObject SetTexturedObject(string texture, GameObject PositioningObject)
    {
        // The copy is placed at the positioning object's world position with the template's
        // rotation, then parented so it moves with that object.
        GameObject textured= (GameObject)Instantiate(instantiableQuad, new Vector3(PositioningObject.transform.position.x, PositioningObject.transform.position.y, PositioningObject.transform.position.z), instantiableQuad.transform.rotation);
        ChangeObjectSprite(texture, textured);
        textured.transform.parent = PositioningObject.transform;
        return textured;
    }

    /*Checks the items category for multicollection paint*/
    public static string GetCollection(string parentType)
    {

        // The checks run in order and the first match wins. For example, "HairAccessories" yields
        // "Accessories", not "Body". The result is empty when nothing matches, and callers treat
        // that as a single-collection item.
        string collection = string.Empty;

        if(parentType.Contains("Accessories") || parentType.Contains("Glasses") || parentType.Contains("Wings") )
        {
            collection = "Accessories";
        }
        else if (parentType.Contains("Body") || parentType.Contains("Hair"))
        {
            collection = "Body";
        }
        else if (parentType.Contains("Eyes"))
        {
            collection = "Eyes";
        }
        else if (parentType.Contains("Ground") || parentType.Contains("Decoration") )
        {
            collection = "Scenario";
        }
        else if (parentType.Contains("Wigs"))
        {
            collection = "Wigs";
        }
        else if (parentType.Contains("Costumes"))
        {
            collection = "Costumes";
        }
        else if (parentType.Contains("Hats") || parentType.Contains("Coats"))
        {
            collection = "Coats";
        }
        else if (parentType.Contains("Shirts") || parentType.Contains("Suits") || parentType.Contains("Dresses"))
        {
            collection = "Clothes";
        }

        return collection;
    }

    /* By grouping all the elements and components of a scroll view object, we can call this function and setup sprites and colors, depending 
     * on the item asset bundle data sprites to be used and The colors setup by the pattern of the item pulled from up
     */
    public static void SetSelectableObjectSprites(GameObject content, Talvovik.EntitySystem.IEntity itemEntity)
    {

        GameObject base_, secondary, tertiary,background=null;
        // content must have these three children, or .gameObject throws.
        base_ = content.transform.FindChild("SelectableObjectBaseSprite").gameObject;
        secondary = content.transform.FindChild("SelectableObjectContentSprite").gameObject;
        tertiary = content.transform.FindChild("SelectableObjectDecorationSprite").gameObject;
        string parentPath;


        parentPath = GameObject.Find("GameMechanics").GetComponent<GameMechanics>().getEntityPath(itemEntity);
        
        // The room background is chosen from the entity path. Anything that is not Kitchen,
        // PlayRoom or Bedroom gets the lab background.
        if (content.transform.FindChild("IconObjectBase") != null)
        {
            background = content.transform.FindChild("IconObjectBase").gameObject;

            if(parentPath.Contains("Kitchen"))
            {

                ChangeObjectSprite("BgKitchenIcon", background);
            }else if (parentPath.Contains("PlayRoom"))
            {

                ChangeObjectSprite("BgGamesIcon", background);
            }
            else if (parentPath.Contains("Bedroom"))
            {

                ChangeObjectSprite("BgRoomIcon", background);
            }
            else
            {

                ChangeObjectSprite("BgLabIcon", background);
            }
        }
        /* We need to separate nomenclatura by "-" in multicollection characters asset threatment not to lose data*/
        char[] delimiter = { '-' };
        // "Eyes-Blue" splits into nameBuff[0] = "Eyes". A name without '-' leaves the whole name
        // in nameBuff[0].
        string[] nameBuff = itemEntity.Name.Split(delimiter);

        // An id greater than 0 is taken to mean the item has its own sprite in the background's
        // collection. That icon is shown, and the three layer sprites are blanked to "Idle".
        if (background!=null && background.GetComponent<tk2dSprite>().GetSpriteIdByName(itemEntity.Name) > 0)
        {
            ChangeObjectSprite(itemEntity.Name, background);
            ChangeObjectSprite("Idle", base_);
            ChangeObjectSprite("Idle", secondary);
            ChangeObjectSprite("Idle", tertiary);
        }
        else
        {
            // Type B shop and inventory entries outside the Closet path show a single icon named
            // by the first name part, not the layered character sprite.
            if (content.name == "InventoryScrollItemTypeB(Clone)" || content.name == "ShopScrollItemTypeB(Clone)")
            {
                /* Icons for items must be them only, not the character sprite in full size (patterns and others)*/
                if (background.GetComponent<tk2dSprite>().GetSpriteIdByName(nameBuff[0])>0 && !parentPath.Contains("Closet"))
                {
                    if (nameBuff[0].Contains("Eyes"))
                    {
                        ChangeObjectSprite("Wall1", background);
                    }
                    else
                    {
                        ChangeObjectSprite(nameBuff[0], background);
                    }
                    if (content.name == "InventoryScrollItemTypeB(Clone)")
                    {
                        // Only inventory entries are tinted with the item's base colour, so shop
                        // icons keep their default colour.
                        ColorManager.ChangeObjectColor(ColorManager.SetColorFromArray((itemEntity.Get<IColoredPattern>() ?? itemEntity.Get<IPattern>()).BaseColor), background);
                    }
                    ChangeObjectSprite("Idle", base_);
                    ChangeObjectSprite("Idle", secondary);
                    ChangeObjectSprite("Idle", tertiary);
                    return;

                }

            }
            // The collection is derived from the parent entity name, not from the item name.
            string collection = GetCollection(itemEntity.Parent.Name);


            // Wall and Colors items get an extra textured quad under base_. When no collection
            // matches, their layer sprites are then blanked further down.
            if (itemEntity.Parent.Name.Contains("Wall"))
            {
                GameObject svWallTextureDeco;

                if (itemEntity.Get<IColoredPattern>() != null)
                {
                    svWallTextureDeco = SetTexturedObject("ScenarioSprites/Wall/" + itemEntity.Get<IColoredPattern>().BasePartSprite, base_);
                    ColorManager.ChangeObjectColor(ColorManager.SetColorFromArray(itemEntity.Get<IColoredPattern>().BaseColor),svWallTextureDeco);
                }
                else
                {
                    svWallTextureDeco = SetTexturedObject("ScenarioSprites/Wall/" + itemEntity.Get<IPattern>().BasePartSprite, base_);
                }
            }
            else if (itemEntity.Parent.Name.Contains("Colors"))
            {
                if (itemEntity.Get<IColoredPattern>() != null)
                {
                    SetTexturedObject("GUI/Sprites/Palettes/" + itemEntity.Get<IColoredPattern>().BasePartSprite, base_);
                    
                }
                else
                {
                    SetTexturedObject("GUI/Sprites/Palettes/" + itemEntity.Get<IPattern>().BasePartSprite, base_);
                }
            }
            if (collection != string.Empty)
            {
                if (itemEntity.Get<IColoredPattern>() != null)
                {
                    // Multi-collection items switch each layer to that collection and then pick
                    // the sprite by name.
                    ChangeObjectCollectionAndSprite(collection, itemEntity.Get<IColoredPattern>().BasePartSprite, base_);
                    ChangeObjectCollectionAndSprite(collection, itemEntity.Get<IColoredPattern>().SecondaryPartSprite, secondary);
                    ChangeObjectCollectionAndSprite(collection, itemEntity.Get<IColoredPattern>().TertiaryPartSprite, tertiary);
                }
                else
                {
                    ChangeObjectCollectionAndSprite(collection, itemEntity.Get<IPattern>().BasePartSprite, base_);
                    ChangeObjectCollectionAndSprite(collection, itemEntity.Get<IPattern>().SecondaryPartSprite, secondary);
                    ChangeObjectCollectionAndSprite(collection, itemEntity.Get<IPattern>().TertiaryPartSprite, tertiary);
                }
                if (!itemEntity.Parent.Name.Contains("Ground") && !itemEntity.Parent.Name.Contains("Decoration"))
                {
                    // Each call divides the current scale, so running this again on the same
                    // content shrinks it further: 1 becomes 1/3, then 1/9. Ground and Decoration
                    // use a factor of 1/4.
                    base_.transform.localScale = base_.transform.localScale / 3;
                    secondary.transform.localScale = secondary.transform.localScale / 3;
                    tertiary.transform.localScale = tertiary.transform.localScale / 3;

                }
                else
                {
                    base_.transform.localScale = base_.transform.localScale / 4;
                    secondary.transform.localScale = secondary.transform.localScale / 4;
                    tertiary.transform.localScale = tertiary.transform.localScale / 4;

                }
            
            }
            else if(itemEntity.Parent.Name.Contains("Wall") || itemEntity.Parent.Name.Contains("Colors"))
            {
                // The textured quad is the visible image, so the layered sprites are hidden.
                ChangeObjectSprite("Idle", base_);
                ChangeObjectSprite("Idle", secondary);
                ChangeObjectSprite("Idle", tertiary);

            }
            else
            {
                // Single-collection items look up sprite names within each object's current
                // collection.
                if (itemEntity.Get<IColoredPattern>() != null)
                {
                    ChangeObjectSprite(itemEntity.Get<IColoredPattern>().BasePartSprite, base_);
                    ChangeObjectSprite(itemEntity.Get<IColoredPattern>().SecondaryPartSprite, secondary);
                    ChangeObjectSprite(itemEntity.Get<IColoredPattern>().TertiaryPartSprite, tertiary);
                }
                else
                {

                    ChangeObjectSprite(itemEntity.Get<IPattern>().BasePartSprite, base_);
                    ChangeObjectSprite(itemEntity.Get<IPattern>().SecondaryPartSprite, secondary);
                    ChangeObjectSprite(itemEntity.Get<IPattern>().TertiaryPartSprite, tertiary);

                }
   
            }

            
            // Body and Wigs parts take the base colour on all three layers, so the piece shows one
            // hue.
            if (itemEntity.Parent.Name.Contains("Body") || itemEntity.Parent.Name.Contains("Wigs"))
            {
                if (itemEntity.Get<IColoredPattern>() != null)
                {
                    ColorManager.ChangeObjectColor(ColorManager.SetColorFromArray(itemEntity.Get<IColoredPattern>().BaseColor), base_);
                    ColorManager.ChangeObjectColor(ColorManager.SetColorFromArray(itemEntity.Get<IColoredPattern>().BaseColor), secondary);
                    ColorManager.ChangeObjectColor(ColorManager.SetColorFromArray(itemEntity.Get<IColoredPattern>().BaseColor), tertiary);
                }
                else
                {

                    ColorManager.ChangeObjectColor(ColorManager.SetColorFromArray(itemEntity.Get<IPattern>().BaseColor), base_);
                    ColorManager.ChangeObjectColor(ColorManager.SetColorFromArray(itemEntity.Get<IPattern>().BaseColor), secondary);
                    ColorManager.ChangeObjectColor(ColorManager.SetColorFromArray(itemEntity.Get<IPattern>().BaseColor), tertiary);

                }
                if (itemEntity.Parent.Name.Contains("Wigs"))
                {
                    // The z offsets are -0.1, +0.075 and +0.025, which change the draw depth of
                    // the wig layers. They add to the current position, so a repeated call shifts
                    // the layers again.
                    base_.transform.localPosition -= Vector3.forward * 0.1f;
                    secondary.transform.localPosition += Vector3.forward * 0.075f;
                    tertiary.transform.localPosition += Vector3.forward * 0.025f;

                }

            }
            else
            {
                if (itemEntity.Get<IColoredPattern>() != null)
                {
                    // Other items colour each layer with its own pattern colour.
                    ColorManager.ChangeObjectColor(ColorManager.SetColorFromArray(itemEntity.Get<IColoredPattern>().BaseColor), base_);
                    ColorManager.ChangeObjectColor(ColorManager.SetColorFromArray(itemEntity.Get<IColoredPattern>().SecondaryColor), secondary);
                    ColorManager.ChangeObjectColor(ColorManager.SetColorFromArray(itemEntity.Get<IColoredPattern>().TertiaryColor), tertiary);
                }
                else
                {

                    ColorManager.ChangeObjectColor(ColorManager.SetColorFromArray(itemEntity.Get<IPattern>().BaseColor), base_);
                    ColorManager.ChangeObjectColor(ColorManager.SetColorFromArray(itemEntity.Get<IPattern>().SecondaryColor), secondary);
                    ColorManager.ChangeObjectColor(ColorManager.SetColorFromArray(itemEntity.Get<IPattern>().TertiaryColor), tertiary);
                }
            }
        }
    }
}
