/*
 * Applies and changes the pet's equipment, kept as entities under /Stats/Equipment, and the room
 * decorations, by swapping sprites and colours on scene objects found by name. Each equipment slot
 * holds an IColoredPattern copied from an item, plus a description text naming that item relative
 * to its inventory group. Cycling through owned items walks the matching /Stats/Inventory/ group
 * depth-first. A child with an IStat counts as an item, owned when its Value is above zero, and a
 * child without one counts as a subgroup. SaveEquipment writes a slot, and LoadEquipment reapplies
 * every slot to the scene and then saves Talvovik state. Several static helpers share
 * currentEntityInList as scratch state, so their calls must not interleave.
 */
using System.Collections.Generic;
using Talvovik;
using Talvovik.EntitySystem;
using UnityEngine;

public class EquipmentManager : MonoBehaviour {
    /// <summary>
    /// Root /Stats/Equipment entity, set in Awake. It is static so the one-argument
    /// SetRoomConfiguration can use it without an instance.
    /// </summary>
    static private IEntity equipedEntity;
    /// <summary>
    /// Room node chosen by the last SetRoomConfiguration call. A roomInt outside 0 to 3 reuses it.
    /// </summary>
    static private IEntity roomEntity;
    /// <summary>
    /// Scene object of the last configured room. Its children receive the wall, ground and
    /// decoration sprites.
    /// </summary>
    public static GameObject selectedRoom;
    GameMechanics gameMechanics;
    /// <summary>
    /// Scratch cursor shared by GetNextEquipedEntity, GetPreviousEquipedEntity and
    /// FindLastEquipedEntity. Recursive calls pass state back through it, and each top-level call
    /// of the first two overwrites it.
    /// </summary>
    static private IEntity currentEntityInList;
    TalvovikManager talvovikMgr;
    
    
    /// <summary>
    /// Both roots end with a slash, so a relative path such as Closet/Hats can be appended
    /// directly.
    /// </summary>
    static private string inventoryRoot = "/Stats/Inventory/";
    static private string equipedRoot = "/Stats/Equipment/";
    
    
    /// <summary>
    /// Runs before Start, so the static root is ready when LoadEquipment runs.
    /// </summary>
    void Awake() {
        equipedEntity = EntitySystem.FindEntity("/Stats/Equipment");
    }
    
    // Use this for initialization
    void Start () {
        talvovikMgr = GameObject.Find ("Talvovik").GetComponent<TalvovikManager>();
        gameMechanics = GameObject.Find("GameMechanics").GetComponent<GameMechanics>();
        // Needs talvovikMgr and gameMechanics first, because LoadEquipment saves through talvovikMgr at
        // the end.
        LoadEquipment();
    
    }
    
    void Update() {
    }
    
    public static void SetRoomConfiguration(int roomInt) {
        SetRoomConfiguration(roomInt, equipedEntity);
    }
    
    /// <summary>
    /// Picks the room node and scene object from roomInt: 0 is PlayRoom, 1 Kitchen, 2 Bathroom and
    /// 3 Bedroom. Any other value keeps both from the previous call, so the first call must use 0
    /// to 3. The room's Wall, Ground and Decoration nodes then each give a sprite and a colour for
    /// the child of selectedRoom named by their BasePartObject.
    /// </summary>
    public static void SetRoomConfiguration(int roomInt, IEntity equipmentEntity) {
        if (roomInt == 0) {
            roomEntity = equipmentEntity.FindChild("PlayRoom");
            selectedRoom = ScenarioManager.PlayRoom;
        } else if (roomInt == 1) {
            roomEntity = equipmentEntity.FindChild("Kitchen");
            selectedRoom = ScenarioManager.Kitchen;
        } else if (roomInt == 2) {
            roomEntity = equipmentEntity.FindChild("Bathroom");
            selectedRoom = ScenarioManager.Bathroom;
        } else if (roomInt == 3) {
            roomEntity = equipmentEntity.FindChild("Bedroom");
            selectedRoom = ScenarioManager.Bedroom;
            //Set the clock color on bedroom inited
            if (GameObject.Find("ButtonSleep") != null) {
                GameObject clock = GameObject.Find("ButtonSleep").transform.FindChild("ClockSprite").gameObject;
                ColorManager.ChangeObjectColor(ColorManager.SetColorFromArray(roomEntity.FindChild("AlarmClock").Get<IColoredPattern>().BaseColor), clock);
            }
        }
        
        IEntity wall = roomEntity.FindChild("Wall");
        IEntity ground = roomEntity.FindChild("Ground");
        IEntity decoration = roomEntity.FindChild("Decoration");
        
        // Only the wall sprite name gets the ScenarioSprites/Wall/ prefix; ground and decoration
        // names are passed as stored.
        GameSpritesManager.ChangeObjectSprite("ScenarioSprites/Wall/" + wall.Get<IColoredPattern>().BasePartSprite, selectedRoom.transform.FindChild(wall.Get<IColoredPattern>().BasePartObject).gameObject);
        GameSpritesManager.ChangeObjectSprite(ground.Get<IColoredPattern>().BasePartSprite, selectedRoom.transform.FindChild(ground.Get<IColoredPattern>().BasePartObject).gameObject);
        GameSpritesManager.ChangeObjectSprite(decoration.Get<IColoredPattern>().BasePartSprite, selectedRoom.transform.FindChild(decoration.Get<IColoredPattern>().BasePartObject).gameObject);
        
        
        
        // Colours go onto the same child objects after their sprites have been set.
        ColorManager.ChangeObjectColor(ColorManager.SetColorFromArray(wall.Get<IColoredPattern>().BaseColor), selectedRoom.transform.FindChild(wall.Get<IColoredPattern>().BasePartObject).gameObject);
        ColorManager.ChangeObjectColor(ColorManager.SetColorFromArray(ground.Get<IColoredPattern>().BaseColor), selectedRoom.transform.FindChild(ground.Get<IColoredPattern>().BasePartObject).gameObject);
        ColorManager.ChangeObjectColor(ColorManager.SetColorFromArray(decoration.Get<IColoredPattern>().BaseColor), selectedRoom.transform.FindChild(decoration.Get<IColoredPattern>().BasePartObject).gameObject);
    }
    
    public void LoadEquipment() {
        // Order matters: specials first, then closet items, then body colours. Talvovik state is
        // saved once everything has been applied.
        LoadSpecials(equipedEntity.FindChild("Special"));
        LoadEquipment(equipedEntity.FindChild("Closet"));
        LoadBody(equipedEntity.FindChild("Body"));
        talvovikMgr.Save();
    }
    
    /// <summary>
    /// Recursive. A node carrying an IColoredPattern is a filled slot and is applied; any other
    /// node is treated as a group and each child is loaded in turn. A slot whose pattern was
    /// removed by clearing is therefore descended into rather than applied.
    /// </summary>
    public void LoadEquipment(IEntity equipNode) {
        if (equipNode.Contains<IColoredPattern>()) {
            LoadEquipment(equipNode.Get<IColoredPattern>());
        } else {            
            foreach (IEntity itemEnt in equipNode.Childs) {
                LoadEquipment(itemEnt);
            }
        }
    }
    
    /// <summary>
    /// BodyPattern sets up to three part sprites, then colours every child of the base part's
    /// parent with the base colour. Any other body entry colours the children of its own base part
    /// object.
    /// </summary>
    public void LoadBody(IEntity equipNode) {
        foreach (IEntity ent in equipNode.Childs) {
            if (ent.Name == "BodyPattern") {
                GameSpritesManager.ChangeObjectSprite(ent.Get<IColoredPattern>().BasePartSprite, GameObject.Find(ent.Get<IColoredPattern>().BasePartObject));
                GameSpritesManager.ChangeObjectSprite(ent.Get<IColoredPattern>().SecondaryPartSprite, GameObject.Find(ent.Get<IColoredPattern>().SecondaryPartObject));
                GameSpritesManager.ChangeObjectSprite(ent.Get<IColoredPattern>().TertiaryPartSprite, GameObject.Find(ent.Get<IColoredPattern>().TertiaryPartObject));
                ColorManager.ChangeChildsColor(ColorManager.SetColorFromArray(ent.Get<IColoredPattern>().BaseColor), GameObject.Find(ent.Get<IColoredPattern>().BasePartObject)
                                                 .transform.parent.gameObject);
            } else {
                ColorManager.ChangeChildsColor(ColorManager.SetColorFromArray(ent.Get<IColoredPattern>().BaseColor), GameObject.Find(ent.Get<IColoredPattern>().BasePartObject));
            }
            
        }
        
    }
    
    /// <summary>
    /// Applies one slot: the base part sprite and colour first, then the secondary and tertiary
    /// parts, each only when its object name is not empty. A slot entity named Wigs paints all its
    /// parts with the base colour. Compatibility rules run last, after the new sprites are in
    /// place, and use the base part object's name.
    /// </summary>
    public void LoadEquipment(IColoredPattern coloredPattern) {
        GameObject basePart = GameObject.Find(coloredPattern.BasePartObject);
        GameSpritesManager.ChangeObjectSprite(coloredPattern.BasePartSprite, basePart);
        
        ColorManager.ChangeObjectColor(ColorManager.SetColorFromArray(coloredPattern.BaseColor), basePart);
        
        if (coloredPattern.SecondaryPartObject != string.Empty) {
            GameSpritesManager.ChangeObjectSprite(coloredPattern.SecondaryPartSprite, GameObject.Find(coloredPattern.SecondaryPartObject));
            if (coloredPattern.Entity.Name != "Wigs") {
                ColorManager.ChangeObjectColor(ColorManager.SetColorFromArray(coloredPattern.SecondaryColor), GameObject.Find(coloredPattern.SecondaryPartObject));
            } else {
                ColorManager.ChangeObjectColor(ColorManager.SetColorFromArray(coloredPattern.BaseColor), GameObject.Find(coloredPattern.SecondaryPartObject));
            }
        }
        
        if (coloredPattern.TertiaryPartObject != string.Empty) {
            GameSpritesManager.ChangeObjectSprite(coloredPattern.TertiaryPartSprite, GameObject.Find(coloredPattern.TertiaryPartObject));
            if (coloredPattern.Entity.Name != "Wigs") {
                ColorManager.ChangeObjectColor(ColorManager.SetColorFromArray(coloredPattern.TertiaryColor), GameObject.Find(coloredPattern.TertiaryPartObject));
            } else {
                ColorManager.ChangeObjectColor(ColorManager.SetColorFromArray(coloredPattern.BaseColor), GameObject.Find(coloredPattern.TertiaryPartObject));
            }
        }
        
        
        // Clothes and Wigs must match the slot name exactly, while Hats and CentralAccessories
        // only need to appear within it.
        if (coloredPattern.Entity.Name == "Clothes" || coloredPattern.Entity.Name == "Wigs") {
            GameSpritesManager.SetClothesCompatibility(basePart.name);
        } 
        
        if (coloredPattern.Entity.Name.Contains("Hats")) {
            GameSpritesManager.SetHatWigCompatibility();
        }
        
        if (coloredPattern.Entity.Name.Contains("CentralAccessories")) {
            GameSpritesManager.SetAccesoriesCompatibility(basePart.name);
            // When the equipped accessory's description is CentralAccessories0,
            // HeadAccessoriesSprite is reset to Idle.
            if (coloredPattern.Entity.Get<IDescription>().Text == "CentralAccessories0") {
                GameSpritesManager.ChangeObjectSprite("Idle", GameObject.Find("HeadAccessoriesSprite"));
            }
        }
        
    }
    
    /// <summary>
    /// Replaces whatever is under the scene's Effects object with the effect described by the
    /// Special slot.
    /// </summary>
    public void LoadSpecials(IEntity equipNode) {
        GameObject effectsObject = GameObject.Find("Effects");
        int effectChildCount = effectsObject.transform.childCount;
        
        if (effectChildCount > 0) {
            // Destroy is deferred to the end of the frame, so childCount and the child indices
            // stay stable while this loop runs.
            for (int i = 0; i < effectChildCount; i++) {
                Destroy(effectsObject.transform.GetChild(i).gameObject);
            }
        }
        
        // A null node, one without a description or one whose description was emptied when the
        // slot was cleared means no effect; existing ones are still cleared.
        if (equipNode != null && equipNode.Contains<IDescription>() && equipNode.Get<IDescription>().Text != string.Empty) {
            // The text before the first dash names a prefab under Resources/Effects; with no dash
            // the whole text is used. Example: the text Sparkle-Blue loads Effects/Sparkle.
            char[] dashSeparator = new char[] {'-'};
            string[] effectProperties = equipNode.Get<IDescription>().Text.Split(dashSeparator);
            
            GameObject effect = Instantiate(Resources.Load("Effects/" + effectProperties[0]) as GameObject) as GameObject;
            effect.transform.parent = effectsObject.transform;
            // Centres the effect on Effects while keeping the prefab's own depth, then scales it
            // up 3.3 times.
            effect.transform.localPosition = new Vector3(0, 0, effect.transform.localPosition.z);
            effect.transform.localScale = new Vector3(3.3f, 3.3f, 3.3f);
            
            ColorManager.ChangeObjectColor(ColorManager.SetColorFromArray(equipNode.Get<IColoredPattern>().BaseColor), effect);
        }
    }
    
    /// <summary>
    /// With an item, copies its pattern into the matching equipment slot and stores the item's path
    /// below that slot in the slot's description; entityTree is ignored then. With null, clears the
    /// slot found at entityTree instead.
    /// </summary>
    public void SaveEquipment(IEntity objectEntity, string entityTree) {
        if (objectEntity != null) {
            // The item's path segments, with the first Items segment dropped so they line up with
            // the equipment tree.
            IList<string> itemEntityTree = gameMechanics.getEntityPathInList(objectEntity);
            itemEntityTree.Remove("Items");
            
            IEntity currentlyEquiped = GetEquipedObjectFromItemEntity(objectEntity);
            string equipEntityTree = string.Empty;
            IEntity equipEnt = EntitySystem.FindEntity(equipedRoot);
            
            // Segments with a matching equipment child are descended. The rest, apart from the
            // item's own name, are kept as the item's path below the slot. Example: segments
            // Closet, Hats, Summer, Hat3, with slots down to Closet/Hats, give the text
            // Summer/Hat3.
            for (int i = 0; i < itemEntityTree.Count; i++) {
                if (equipEnt.FindChild(itemEntityTree[i]) == null && objectEntity.Name != itemEntityTree[i]) {
                    equipEntityTree += itemEntityTree[i] + "/";
                } else {
                    equipEnt = equipEnt.FindChild(itemEntityTree[i]);
                }
            }
            gameMechanics.CopyColoredPattern(objectEntity, currentlyEquiped);
            
            IDescription itemDesc = null;
            if (currentlyEquiped.Contains<IDescription>()) {
                itemDesc = currentlyEquiped.Get<IDescription>();
            } else {
                // A slot without a description gets a new one, so later lookups by description
                // text find it.
                itemDesc = (IDescription) currentlyEquiped.Add(typeof(IDescription), new Description());
            }
            
            itemDesc.Text = equipEntityTree + objectEntity.Name;
        } else {
            // Clearing empties the description and removes the pattern. LoadSpecials then spawns
            // no effect, and LoadEquipment(IEntity) treats the slot as a group.
            IEntity objectInTree = GetEquipedObject(entityTree);
            objectInTree.Get<IDescription>().Text = string.Empty;
            objectInTree.Remove<IColoredPattern>();
        }
    }
    
    public void SaveEquipment(IEntity objectEntity) {
        SaveEquipment(objectEntity, string.Empty);
    }
    
    /// <summary>
    /// Builds the slot's path below the Equipment node by climbing parents until one is named
    /// Equipment. Example: Equipment/Closet/Hats gives Closet/Hats. Callers append the same
    /// relative path to /Stats/Inventory/ to reach the items that fit the slot.
    /// </summary>
    public static string GetRelativePathFromEquipedObject(IEntity currentlyEquiped) {
        IEntity parentEnt = currentlyEquiped;
        string entityPath = currentlyEquiped.Name;

        
        while (parentEnt.Parent.Name != "Equipment") {
            parentEnt = parentEnt.Parent;
            entityPath = parentEnt.Name + "/" + entityPath;
        }

        
        return entityPath;
    }
    
    public void SetNextEquipedObject(string entityPath) {
        
        IEntity currentlyEquiped = GetEquipedObject(entityPath);
        SetNextEquipedObject(currentlyEquiped);
        
    }
    
    /// <summary>
    /// Equips the next owned item after the current one in the slot's inventory group, wrapping to
    /// the first owned item. When nothing is owned, the slot is cleared.
    /// </summary>
    public void SetNextEquipedObject(IEntity currentlyEquiped) {
        
        if (currentlyEquiped != null) {
            string entityPath = GetRelativePathFromEquipedObject(currentlyEquiped);
                        
            IEntity inventoryEntity = EntitySystem.FindEntity(inventoryRoot + entityPath);
            
            // The slot's description names the equipped item relative to the inventory group.
            string descriptionEntityName = inventoryEntity.FindChild(currentlyEquiped.Get<IDescription>().Text).Name;
            
            int index = GetEquipedEntityIndex(inventoryEntity, descriptionEntityName, 0);
            
            int ownedCount = CountChildrenOfAType(inventoryEntity);
            
            
            IEntity nextEquipedEntity;
            if (index == (ownedCount - 1)) {
                nextEquipedEntity = GetNextEquipedEntity(inventoryEntity, descriptionEntityName, null);
                if (nextEquipedEntity ==  null) {
                    nextEquipedEntity = FindFirstEquipedEntity(inventoryEntity);
                }
            } else {
                nextEquipedEntity = GetNextEquipedEntity(inventoryEntity, descriptionEntityName, null);
                if(nextEquipedEntity == null) {
                    nextEquipedEntity = FindFirstEquipedEntity(inventoryEntity);
                }
            }
            
            // Climbs to the child of Inventory and prefixes Items/, so the entity handed to
            // SaveEquipment comes from the Items tree. Example: Inventory/Closet/Hats/Hat3 becomes
            // Items/Closet/Hats/Hat3.
            if(nextEquipedEntity != null) {
                    string entityTree = nextEquipedEntity.Name;
                    while (nextEquipedEntity.Parent.Name != "Inventory") {
                        nextEquipedEntity = nextEquipedEntity.Parent;
                        entityTree = nextEquipedEntity.Name + "/" + entityTree;
                    }
                    entityTree = "Items/" + entityTree;
                    SaveEquipment(EntitySystem.FindEntity(entityTree), string.Empty);
            } else {
                SaveEquipment(null, equipedRoot +entityPath);
            }
            
        }
    }
    
    /// <summary>
    /// Flat search over direct children with wrap-around. Example: with five children and
    /// entityIndex 3 it checks 3 and 4, then 0, 1 and 2. It returns the first child whose stat is
    /// above zero, or null.
    /// </summary>
    public static IEntity FindNextEquipableObject(IEntity inventoryEntity, int entityIndex) {
        
        for (int i = entityIndex; i < inventoryEntity.childCount; i++) {
            if (inventoryEntity.GetChild(i).Get<Talvovik.Mechanics.IStat>().Value > 0) {
                return inventoryEntity.GetChild(i);
            }
        }
        
        for (int i = 0; i < entityIndex; i++) {
            if (inventoryEntity.GetChild(i).Get<Talvovik.Mechanics.IStat>().Value > 0) {
                return inventoryEntity.GetChild(i);
            }
        }
        return null;
        
    }
    
    /// <summary>
    /// Depth-first search that returns the first owned item in tree order, or null when the group
    /// owns nothing.
    /// </summary>
    public static IEntity FindFirstEquipedEntity(IEntity parentEntity) {
        foreach (IEntity ent in parentEntity.Childs) {
            if (ent.Get<Talvovik.Mechanics.IStat>() != null) {
                if(ent.Get<Talvovik.Mechanics.IStat>().Value > 0) {
                    return ent;    
                } 
            } else if (ent.childCount > 0) {
                IEntity currentEntity = FindFirstEquipedEntity(ent);
                if(currentEntity != null) {
                    return currentEntity;
                }
            }  
        }
        return null;
    }
    
    /// <summary>
    /// Keeps the last owned match, searching subgroups the same way. The result lives in a static
    /// field, so without a match it returns whatever an earlier search left there.
    /// </summary>
    public static IEntity FindLastEquipedEntity(IEntity parentEntity) {
        foreach (IEntity ent in parentEntity.Childs) {
            if (ent.Get<Talvovik.Mechanics.IStat>() != null) {
                if(ent.Get<Talvovik.Mechanics.IStat>().Value > 0) {
                        currentEntityInList = ent;    
                } 
            } else if (ent.childCount > 0) {
                IEntity currentEntity = FindLastEquipedEntity(ent);
                if(currentEntity != null) {
                    currentEntityInList = currentEntity;
                }
            }
        }
        return currentEntityInList;
    }
    
    /// <summary>
    /// Counts the owned items visited, in the same depth-first order, before reaching entityName,
    /// threading index through subgroups. Example: owned A, B and C as direct children with
    /// entityName C gives 2. Without a match the result is the starting index plus every owned
    /// item.
    /// </summary>
    public static int GetEquipedEntityIndex(IEntity entity, string entityName, int index) {
        foreach (IEntity ent in entity.Childs) {
                if (ent.Get<Talvovik.Mechanics.IStat>() != null) {
                    if(ent.Get<Talvovik.Mechanics.IStat>().Value > 0) {
                        if (ent.Name == entityName ) {
                            return index;
                        } else {
                            index++;
                        }
                    } 
                 } else if (ent.childCount > 0) {
                    index = GetEquipedEntityIndex(ent, entityName, index);
                 }
         }
        return index;
    }
    
    /// <summary>
    /// The cursor field doubles as a found-marker: once entityName has been passed, the next owned
    /// item is returned. Recursion writes the same static field, so a match at the end of one
    /// subgroup carries over to the first owned item of a later one. Returns null when the match is
    /// the last owned item or is absent. A non-null current returns the first owned item.
    /// </summary>
    public static IEntity GetNextEquipedEntity(IEntity parentEntity, string entityName, IEntity current) {
        currentEntityInList = current;
        foreach (IEntity ent in parentEntity.Childs) {
            if (ent.Get<Talvovik.Mechanics.IStat>() != null) {
                if(ent.Get<Talvovik.Mechanics.IStat>().Value > 0) {
                    if (currentEntityInList != null) {
                        return ent;
                    }    
                    if(ent.Name == entityName) {
                        currentEntityInList = ent;    
                    }  
                } 
                
            }  else if (ent.childCount > 0) {
                IEntity nextEntity = GetNextEquipedEntity(ent, entityName, currentEntityInList);
                if(nextEntity != null) {
                    return nextEntity;
                }
            }
        }
        return null;
    } 
    
    /// <summary>
    /// Keeps the last owned item seen in the cursor and returns it on reaching entityName, crossing
    /// subgroup boundaries through the shared field. Returns null when entityName is the first
    /// owned item or is not found; callers then fall back to the last owned item.
    /// </summary>
    public static IEntity GetPreviousEquipedEntity(IEntity parentEntity, string entityName, IEntity current) {
        currentEntityInList = current;
        foreach (IEntity ent in parentEntity.Childs) {
             if (ent.Get<Talvovik.Mechanics.IStat>() != null) {
                if(ent.Get<Talvovik.Mechanics.IStat>().Value > 0) {
                    if(ent.Name == entityName) {
                            return currentEntityInList;
                    }
                     currentEntityInList = ent;
                } 
            } else if (ent.childCount > 0) {
                IEntity previousEntity = GetPreviousEquipedEntity(ent, entityName, currentEntityInList);
                if(previousEntity != null) {
                    return previousEntity;
                }
            }       
        }
        return null;
    } 
    
    /// <summary>
    /// Returns entity itself when startCounter equals index. Otherwise it counts owned direct
    /// children from startCounter until one lands on index. Subgroups are not descended: one with
    /// at least index children is skipped without counting, and a smaller one advances the counter
    /// by its full child count, owned or not.
    /// </summary>
    public static IEntity GetEntityByIndex(int startCounter, IEntity entity, int index) {
        
        int counter = startCounter;

        if (startCounter == index) {
            return entity;
        }

        foreach (IEntity ent in entity.Childs) {
            if (ent.Get<Talvovik.Mechanics.IStat>() != null) {
                if(ent.Get<Talvovik.Mechanics.IStat>().Value > 0) {
                    if (index == counter) {
                        return ent;
                    }
                    counter = counter + 1;
                } 
            } else if (ent.childCount > 0) {
                if (ent.childCount >= index) {
                    continue;
                }
                counter = counter + ent.childCount;
            }
            
        }
        return null;
    }
    
    /// <summary>
    /// Number of owned items in the whole subtree, using the same item-versus-subgroup rule as the
    /// other walkers.
    /// </summary>
    public static int CountChildrenOfAType(IEntity entity) {
        int ownedCount = 0;
        foreach(IEntity ent in entity.Childs) {
            if (ent.Get<Talvovik.Mechanics.IStat>() != null) {
                if(ent.Get<Talvovik.Mechanics.IStat>().Value > 0) {
                    ownedCount = ownedCount + 1;
                } 
            } else if (ent.childCount > 0) {
                ownedCount = ownedCount + CountChildrenOfAType(ent);
            }
        }
        return ownedCount;
    }
    
    /// <summary>
    /// Owned items available to the slot at entityPath, or 0 when GetEquipedObject finds no slot
    /// there.
    /// </summary>
    public static int CountInventoryItemsOfTheEquipedType(string entityPath) {
        IEntity currentlyEquiped = GetEquipedObject(entityPath);
        if (currentlyEquiped != null) {
            string entityParentPath = GetRelativePathFromEquipedObject(currentlyEquiped);           
            IEntity inventoryEntity = EntitySystem.FindEntity(inventoryRoot + entityParentPath);
            return CountChildrenOfAType(inventoryEntity);
        } else {
         return 0;
        }
    }
    
    /// <summary>
    /// Mirror of SetNextEquipedObject that equips the previous owned item, wrapping from the first
    /// to the last.
    /// </summary>
    public void SetPreviousEquipedObject(string entityPath) {
        
        IEntity currentlyEquiped = GetEquipedObject(entityPath);
        
        if (currentlyEquiped != null) {
            string entityParentPath = GetRelativePathFromEquipedObject(currentlyEquiped);
                        
            IEntity inventoryEntity = EntitySystem.FindEntity(inventoryRoot + entityParentPath);
                    
            string entityDescription = inventoryEntity.FindChild(currentlyEquiped.Get<IDescription>().Text).Name;
            
            int index = GetEquipedEntityIndex(inventoryEntity, entityDescription, 0);
            
            int ownedCount = CountChildrenOfAType(inventoryEntity);
            
            string entityTree;
            
            IEntity previousEquipedEntity;
            
            // Index 0 means the equipped item comes first in order, so the last owned item is
            // used.
            if (index == 0) {
                previousEquipedEntity = FindLastEquipedEntity(inventoryEntity);
            } else {
                previousEquipedEntity = GetPreviousEquipedEntity(inventoryEntity, entityDescription, null);
                if (previousEquipedEntity == null) {
                    previousEquipedEntity = FindLastEquipedEntity(inventoryEntity);
                }
            }
            entityTree = previousEquipedEntity.Name;
            while (previousEquipedEntity.Parent.Name != "Inventory") {
                previousEquipedEntity = previousEquipedEntity.Parent;
                entityTree = previousEquipedEntity.Name + "/" + entityTree;    
            }
            entityTree = "Items/" + entityTree;
            
            SaveEquipment(EntitySystem.FindEntity(entityTree), string.Empty);
        }
    }
        
    /// <summary>
    /// Descends the equipment tree along the item's path segments while matching children exist and
    /// returns the deepest match, or the Equipment root when none match. Example: segments Closet,
    /// Hats, Summer, Hat3, with Equipment/Closet/Hats present, return the Hats slot.
    /// </summary>
    public IEntity GetEquipedObjectFromItemEntity(IEntity objectEntity) {
        IList<string> itemEntityTree = gameMechanics.getEntityPathInList(objectEntity);
        itemEntityTree.Remove("Items");
        
        IEntity equipEnt = EntitySystem.FindEntity(equipedRoot);
        
        for (int i = 0; i < itemEntityTree.Count; i++) {
            if (equipEnt.FindChild(itemEntityTree[i]) != null) {
                equipEnt = equipEnt.FindChild(itemEntityTree[i]);
            } else {
                break;
            }
        }
        
        return equipEnt;
    }
    
    /// <summary>
    /// An entity that already has a pattern is the slot. Otherwise the first entity from
    /// FindChild&lt;IColoredPattern&gt; is used, or null when there is none. A slot cleared by
    /// SaveEquipment has lost its pattern, so it is no longer returned directly.
    /// </summary>
    public static IEntity GetEquipedObject(string entityPath) {
        IEntity objectInTree = EntitySystem.FindEntity(entityPath);
        
        if (objectInTree.Get<IColoredPattern>() == null) {
            ICollection<IEntity> coloredPatternEnt = objectInTree.FindChild<IColoredPattern>();
            if (coloredPatternEnt != null) {
                IEnumerator<IEntity> entIt = coloredPatternEnt.GetEnumerator();
                if (entIt.MoveNext()) {
                    return entIt.Current;
                } else {
                    return null;
                }
            } else {
                return null;
            }
            
        }
        
        return objectInTree;
    }
    
}
