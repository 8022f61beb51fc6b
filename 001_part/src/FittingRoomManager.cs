/*
 * Drives the store's fitting room. SetFittingRoom turns a list of path names into two path
 * prefixes, one for the catalogue and one under Items. TryObject resolves the named child under
 * both prefixes and picks a branch by which category names the list contains. That branch swaps
 * sprites, finds or instantiates scene objects, and fills up to three colourable slots and a slide
 * count for ColorManager. NextObject and PreviousObject step through the selected entity's
 * children with wrap-around, skipping those isFittableEntity rejects, and BuyFittedObject clones
 * the tried item with the slider colours and pays for it. All state is static, so SetFittingRoom
 * must run first, and TryObject must run before buying so that currentPosition names the tried
 * child.
 */
using UnityEngine;
using System.Collections;
using Talvovik.EntitySystem;
using Talvovik.Mechanics;
using System.Collections.Generic;

/* 
// * The manager for the fitting room 
// **/

public class FittingRoomManager : MonoBehaviour {
	
		/// <summary>
		/// Catalogue path prefix ending in "/", built from every element of the list given to
		/// SetFittingRoom and passed to EntitySystem.FindEntity.
		/// </summary>
		public static	string  				selectedEntity;
		/// <summary>
		/// Same path as selectedEntity with the first element replaced by "Items"; the tried item's
		/// pattern data is read from here.
		/// </summary>
		public static	string  				selectedEntityItem;

		public static GameObject 			tryingToConnectInstance;

		/// <summary>
		/// Index of the tried item among the children of selectedEntity. TryObject sets it, and
		/// NextObject, PreviousObject and BuyFittedObject read it.
		/// </summary>
		public static	int						currentPosition;
		public 			GameObject 				originalRoom;
		/// <summary>
		/// The GUI's InteractuableComplements object, found again on each TryObject; most branches
		/// deactivate it recursively.
		/// </summary>
		public static 	GameObject 				interactuableObject;
		
		/// <summary>
		/// Slide count handed to ColorManager.SetSlidesCenterColor. It is 0 for IColoredPattern
		/// items and starts at 1 for plain patterns; the Closet branch adds to it and the Wigs
		/// branch resets it.
		/// </summary>
		public static 	int 					numberOfSlides;
		public static   int						numberOfObjects;

		/// <summary>
		/// Refers to the very list passed to SetFittingRoom, so TryObject's Contains checks test
		/// the caller's category names.
		/// </summary>
		public static List<string> 				fittingEntities = new List<string>();
		/// <summary>
		/// Up to three scene objects to colour, reset to null at every TryObject and given to
		/// ColorManager.SettingObjectsForSlides for patterned items.
		/// </summary>
		public static GameObject[] 				coloreableObjects = new GameObject[3];

		/// <summary>
		/// Each use calls GameObject.Find, so they follow a reloaded scene; Scenario, Pet,
		/// GameMechanics, ButtonScriptManager and GUI must exist in the scene.
		/// </summary>
		private static GameObject 				scenarioObject { get { return GameObject.Find("Scenario"); } }
		public static RoomObjectsManager		romgr { get { return GameObject.Find("Scenario").GetComponent<RoomObjectsManager>(); } }
		public static PetogotchiAttributesManager	attrmgr 
												{ get { return GameObject.Find("Pet").GetComponent<PetogotchiAttributesManager>(); } }
		public static EquipmentManager 			equipmgr 
												{ get { return GameObject.Find("Pet").GetComponent<EquipmentManager>(); } }
		
		private static GameMechanics 			gameMechanics 
												{ get { return GameObject.Find("GameMechanics").GetComponent<GameMechanics>(); } }
		
		private static ButtonScriptManager 	bsm 
												{ get { return GameObject.Find("ButtonScriptManager").GetComponent<ButtonScriptManager>(); } }
		
		private static StoreScrollerManager 	ssm 
												{ get { return GameObject.Find("GUI").GetComponent<StoreScrollerManager>(); } }
		
	void Start () 
	{
	
	}

	void Update () 
	{
	
	}
	
	/**
	 *  Configures the paths in the entityManager
	 **/
		public static void SetFittingRoom(List<string> kindEntity)
		{
			// Reset first, because the loop below appends to the previous value.
			selectedEntity = string.Empty;
			for(int i = 0; i < kindEntity.Count; i ++) 
			{
				// For example, ["Store","Bedroom","Closet","Clothes"] gives
				// "Store/Bedroom/Closet/Clothes/".
				selectedEntity = selectedEntity + (kindEntity[i]) + "/";
			}
			// The loop starts at 1, so the first element is swapped for "Items": the example above
			// gives "Items/Bedroom/Closet/Clothes/". With a single element only "Items/" remains.
			selectedEntityItem = "Items/"; // The Object in store
			for(int i = 1; i < kindEntity.Count; i ++) 
			{
				selectedEntityItem = selectedEntityItem + (kindEntity[i]) + "/";
			}
			// No copy is made, so writing index 0 also changes the caller's list, and an empty
			// list throws on the index assignment.
			fittingEntities = kindEntity;
			fittingEntities[0] = "Items";
		}

		
	/**
	 *  Changes the object in the fitting room
	 **/
		public static void TryObject(string objectEntity)
		{
			// Changes the GameObject in the Fitting Room
			IEntity entity = EntitySystem.FindEntity(selectedEntity).FindChild(objectEntity);

			// Looked up before branching because the Eyes/Hair, Closet, room and non-Balls
			// PlayRoom branches turn it off.
			interactuableObject= GameObject.Find("GUI").transform.FindChild("InteractuableComplements").gameObject;

			// The Object in store
			IEntity tryingObjectEntity = EntitySystem.FindEntity(selectedEntityItem).FindChild(objectEntity);
			// Actualize the counters
			int actualPosition = 0;
			// Linear scan for the child whose Name equals objectEntity. Its index becomes
			// currentPosition; if no name matches, currentPosition keeps its old value.
			foreach(IEntity child in EntitySystem.FindEntity(selectedEntity).Childs) 
			{
				if(objectEntity == child.Name) 
				{
					tryingObjectEntity = EntitySystem.FindEntity(selectedEntityItem).FindChild(child.Name);
					currentPosition = actualPosition;
				}
				actualPosition ++;
			}
			
			// numberOfObjects holds the child count of the selected entity.
			numberOfObjects = EntitySystem.FindEntity(selectedEntity).childCount;
			ColorManager.COLORINGMETHODS coloringMethodToUse = ColorManager.COLORINGMETHODS.OBJECT;
			// Cleared so that slots a branch leaves unset are not carried over from the previously
			// tried item.
			coloreableObjects[0] = null;
			coloreableObjects[1] = null;
			coloreableObjects[2] = null;

			string body = string.Empty;
			string secondPiece = string.Empty;
			string thirdPiece = string.Empty;
			
			// Left unassigned here; both branches of the pattern check below assign all three
			// arrays before any use.
			byte[] bodyColor;
			byte[] secondColor;
			byte[] thirdColor;
			
			string bodySprite = string.Empty;
			string secondSprite = string.Empty;
			string secondSpriteBack = string.Empty;
			string thirdSprite = string.Empty;

			

			// Checks that if the object to change has a an IColoredPattern component in order to manage the number of gameobjects to color
			if(tryingObjectEntity.Get<IColoredPattern>() != null)
			{
				// A coloured pattern already carries its colours, so no slides are counted; the
				// else branch reads the same fields from IPattern and starts at one slide.
				numberOfSlides = 0;
				
				body      = tryingObjectEntity.Get<IColoredPattern>().BasePartObject;
				bodyColor = tryingObjectEntity.Get<IColoredPattern>().BaseColor;
				bodySprite= tryingObjectEntity.Get<IColoredPattern>().BasePartSprite;
				
				secondPiece = tryingObjectEntity.Get<IColoredPattern>().SecondaryPartObject;
				secondColor = tryingObjectEntity.Get<IColoredPattern>().SecondaryColor;
				secondSprite= tryingObjectEntity.Get<IColoredPattern>().SecondaryPartSprite;
				
				thirdPiece  = tryingObjectEntity.Get<IColoredPattern>().TertiaryPartObject;
				thirdColor  = tryingObjectEntity.Get<IColoredPattern>().TertiaryColor;
				thirdSprite = tryingObjectEntity.Get<IColoredPattern>().TertiaryPartSprite;
			}
			else 
			{
				numberOfSlides = 1;
				
				body      = tryingObjectEntity.Get<IPattern>().BasePartObject;
				bodyColor = tryingObjectEntity.Get<IPattern>().BaseColor;
				bodySprite= tryingObjectEntity.Get<IPattern>().BasePartSprite;
				
				secondPiece = tryingObjectEntity.Get<IPattern>().SecondaryPartObject;
				secondColor = tryingObjectEntity.Get<IPattern>().SecondaryColor;
				secondSprite= tryingObjectEntity.Get<IPattern>().SecondaryPartSprite;
				
				thirdPiece  = tryingObjectEntity.Get<IPattern>().TertiaryPartObject;
				thirdColor  = tryingObjectEntity.Get<IPattern>().TertiaryColor;
				thirdSprite = tryingObjectEntity.Get<IPattern>().TertiaryPartSprite;
			}
			
			// Instantiates the prefab at the scene to color (if needed)
			
			// Effects
			if(fittingEntities.Contains("Special"))
			{
				GameObject effectContainer = GameObject.Find("Effects");
				// Every current effect is removed so that only the new one shows. Object.Destroy
				// is deferred until the end of the frame, so childCount and the GetChild indices
				// stay valid inside the loop.
				int childsToDestroy = effectContainer.transform.childCount;
				if(childsToDestroy > 0){
					for(int i = 0; i < childsToDestroy; i++)
					{
						GameObject.Destroy(effectContainer.transform.GetChild(i).gameObject);	
					}
				}
				
				// The effect prefab is loaded from Resources at "Effects/" followed by the tried
				// item's name.
				GameObject effectObject = Instantiate(Resources.Load("Effects/"+objectEntity) as GameObject) as GameObject;

				effectObject.transform.parent = effectContainer.transform;
				// Centres the effect in its container while keeping its own z, then scales it
				// uniformly.
				effectObject.transform.localPosition = new Vector3(0, 0, effectObject.transform.localPosition.z);
				effectObject.transform.localScale = new Vector3(3.3f, 3.3f, 3.3f);
				Debug.Log("In special number of slides is : " + numberOfSlides);
				ColorManager.ChangeObjectColor(ColorManager.SetColorFromArray(bodyColor), effectObject);
				// The GameObject
				coloreableObjects[0]= effectObject;
				coloringMethodToUse = ColorManager.COLORINGMETHODS.OBJECT;
				//prepareRoom
				ScenarioManager.SetFitRoom(ScenarioManager.Rooms.Bedroom, entity);
				ColorManager.SetSlidesCenterColor(numberOfSlides);
			}
			
			// Eyes and Hair
			else if(fittingEntities.Contains("Eyes") || fittingEntities.Contains("Hair"))
			{
				// The GameObject
				coloreableObjects[0]= GameObject.Find(body);

				//deactivate slides
				interactuableObject.SetActiveRecursively(false);

				// Colours every child of the found object, which matches the CHILDS method
				// recorded for the slide controls.
				ColorManager.ChangeChildsColor(ColorManager.SetColorFromArray(bodyColor), coloreableObjects[0]);
				coloringMethodToUse  = ColorManager.COLORINGMETHODS.CHILDS;		
				ScenarioManager.SetFitRoom(ScenarioManager.Rooms.Bedroom, entity);
				ColorManager.SetSlidesCenterColor(numberOfSlides);
			}
			
			// Body Patterns
			else if(fittingEntities.Contains("BodyPattern"))
			{
				// The GameObject
				coloreableObjects[0] = GameObject.Find(body);
				// Picks the tk2d sprite by name, then replaces slot 0 with the sprite's parent so
				// that colouring reaches all of the parent's children. Slots 1 and 2 keep the
				// found objects themselves.
				coloreableObjects[0].GetComponent<tk2dSprite>().spriteId = coloreableObjects[0].GetComponent<tk2dSprite>().GetSpriteIdByName(bodySprite);
				coloreableObjects[0]= coloreableObjects[0].transform.parent.gameObject;

				coloreableObjects[1] = GameObject.Find(secondPiece);
				coloreableObjects[1].GetComponent<tk2dSprite>().spriteId = coloreableObjects[1].GetComponent<tk2dSprite>().GetSpriteIdByName(secondSprite);
				
				coloreableObjects[2] = GameObject.Find(thirdPiece);
				coloreableObjects[2].GetComponent<tk2dSprite>().spriteId = coloreableObjects[2].GetComponent<tk2dSprite>().GetSpriteIdByName(thirdSprite);

				ColorManager.ChangeChildsColor(ColorManager.SetColorFromArray(bodyColor), coloreableObjects[0]);
				coloringMethodToUse  = ColorManager.COLORINGMETHODS.CHILDS;		
				ScenarioManager.SetFitRoom(ScenarioManager.Rooms.Bedroom, entity);
			}
			
			//CLOTHES AND CLOTHESCLOSET
			else if(fittingEntities.Contains("Closet"))
			{				
				//deactivate slides
				interactuableObject.SetActiveRecursively(false);
				// The GameObject
				coloreableObjects[0]= GameObject.Find(body);
				// Only coloured patterns are tinted here; plain patterns are coloured later
				// through the slides at the end of TryObject.
				GameSpritesManager.ChangeObjectSprite(bodySprite, coloreableObjects[0]);
				if(tryingObjectEntity.Get<IColoredPattern>() != null){
					ColorManager.ChangeObjectColor(ColorManager.SetColorFromArray(bodyColor), coloreableObjects[0]);
				}
					
				// An empty name means the item has no second piece, so slot 1 stays null.
				if(secondPiece != string.Empty)
				{
					coloreableObjects[1]= GameObject.Find(secondPiece);
					GameSpritesManager.ChangeObjectSprite(secondSprite, coloreableObjects[1]);
					// A piece whose sprite is not "Idle" either adds a slide for a plain pattern
					// or is tinted with its own colour. For a plain pattern with both extra pieces
					// non-Idle, numberOfSlides goes from 1 to 3.
					if(secondSprite != "Idle")
					{
						if(tryingObjectEntity.Get<IColoredPattern>() == null)
							numberOfSlides++;
						else
							ColorManager.ChangeObjectColor(ColorManager.SetColorFromArray(secondColor), coloreableObjects[1]);
					}
				}
				
				if(thirdPiece != string.Empty)
				{
					coloreableObjects[2]= GameObject.Find(thirdPiece);
					GameSpritesManager.ChangeObjectSprite(thirdSprite, coloreableObjects[2]);
					if(thirdSprite != "Idle")
					{
						if(tryingObjectEntity.Get<IColoredPattern>() == null)
							numberOfSlides++;
						else
							ColorManager.ChangeObjectColor(ColorManager.SetColorFromArray(thirdColor), coloreableObjects[2]);
					}
				}
				//CLOTHE
				if(fittingEntities.Contains("Clothes"))
				{
					// Receives the name of the slot 0 object found above.
					GameSpritesManager.SetClothesCompatibility(coloreableObjects[0].name);
				}
				//HAT
				if(fittingEntities.Contains("Hats"))
				{
					// Hats and accessories are exclusive here: an entity list containing "Hats"
					// never reaches the accessory check.
					GameSpritesManager.SetHatWigCompatibility();
				}
				//ACCESSORY
				else if(fittingEntities.Contains("LeftAccessories")
				|| fittingEntities.Contains("RightAccessories") 
				|| fittingEntities.Contains("CentralAccessories"))
				{
					GameSpritesManager.SetAccesoriesCompatibility(coloreableObjects[0].name);
				}
				//WIG
				if(fittingEntities.Contains("Wigs"))
				{
					// Wigs override slot 0 with the "Wigs" object and reset to one slide coloured
					// through its children. This comes after the compatibility calls above, which
					// already read slot 0's name.
					coloringMethodToUse  = ColorManager.COLORINGMETHODS.CHILDS;
					coloreableObjects[0] = GameObject.Find("Wigs");
					numberOfSlides = 1;
					GameSpritesManager.SetHatWigCompatibility();
				}
				
				//prepare Room
				ScenarioManager.SetFitRoom(ScenarioManager.Rooms.Bedroom, entity);
			}
			// Bedroom
			else if(fittingEntities.Contains("Bedroom"))
			{	//deactivate slides
				// Room items show the room through ScenarioManager.SetFitRoom and then locate the
				// piece named by the pattern inside that room's object under Scenario.
				interactuableObject.SetActiveRecursively(false);
				ScenarioManager.SetFitRoom(ScenarioManager.Rooms.Bedroom, entity);
				
				//set sleepbutton active
				if(fittingEntities.Contains("AlarmClock"))
				{
					// The alarm clock piece is found under the sleep button instead of the room
					// and is switched on so it is visible.
					coloreableObjects[0]= RoomObjectsManager.sleepButton.transform.FindChild( body ).gameObject;
					coloreableObjects[0].SetActiveRecursively(true);
				}
				else
				{
					coloreableObjects[0]= scenarioObject.transform.FindChild("Bedroom").FindChild( body ).gameObject;
				}
				
				//substitute spritea
				if(fittingEntities.Contains("Wall"))
				{
					// Wall sprites live under a fixed "ScenarioSprites/Wall/" prefix; other items
					// use the sprite name as given.
					GameSpritesManager.ChangeObjectSprite("ScenarioSprites/Wall/" + bodySprite, coloreableObjects[0]);
				}
				else
				{
					GameSpritesManager.ChangeObjectSprite(bodySprite, coloreableObjects[0]);
				}
				//color them
				if(tryingObjectEntity.Get<IPattern>() == null)
				{
					// Reached only when the item has no IPattern; patterned items are coloured
					// through the slides at the end of TryObject.
					ColorManager.ChangeObjectColor(ColorManager.SetColorFromArray(bodyColor), coloreableObjects[0]);
				}
			}
			// Kitchen
			else if(fittingEntities.Contains("Kitchen"))
			{	//deactivate slides
				interactuableObject.SetActiveRecursively(false);
				ScenarioManager.SetFitRoom(ScenarioManager.Rooms.Kitchen, entity);
				coloreableObjects[0]= scenarioObject.transform.FindChild("Kitchen").FindChild( body ).gameObject;
				
				//substitute spritea
				if(fittingEntities.Contains("Wall"))
				{
					GameSpritesManager.ChangeObjectSprite("ScenarioSprites/Wall/"+bodySprite, coloreableObjects[0]);
				}
				else
				{
					GameSpritesManager.ChangeObjectSprite( bodySprite, coloreableObjects[0]);
				}
				
				
				//color them
				if(tryingObjectEntity.Get<IPattern>() == null)
				{
					ColorManager.ChangeObjectColor(ColorManager.SetColorFromArray(bodyColor), coloreableObjects[0]);
				}
			}
			// Bathroom
			else if(fittingEntities.Contains("Bathroom"))
			{
				ScenarioManager.SetFitRoom(ScenarioManager.Rooms.Bathroom, entity);

				//deactivate slides
				interactuableObject.SetActiveRecursively(false);
				if(fittingEntities.Contains("Sponge"))
				{
					// Every room object is deactivated first; for sponges SetSpongeActive follows,
					// dragging is switched off, and the piece is looked up under
					// RoomObjectsManager.currentObject.
					romgr.DeactivateAll();
					romgr.SetSpongeActive();

					//disable dragging for the sponge
				 	RoomObjectsManager.currentObject.GetComponent<UIButton>().isDraggable = false;
					
					coloreableObjects[0]= RoomObjectsManager.currentObject.transform.FindChild( body ).gameObject;

				}
				else
				{
					romgr.DeactivateAll();
					coloreableObjects[0]= scenarioObject.transform.FindChild("Bathroom").FindChild( body ).gameObject;
				}
				
				//substitute spritea
				if(fittingEntities.Contains("Wall"))
				{
					GameSpritesManager.ChangeObjectSprite( "ScenarioSprites/Wall/"+bodySprite, coloreableObjects[0]);
				}
				else
				{
					GameSpritesManager.ChangeObjectSprite( bodySprite, coloreableObjects[0]);
				}
					
				//color them
				if(tryingObjectEntity.Get<IPattern>() == null)
				{
					ColorManager.ChangeObjectColor(ColorManager.SetColorFromArray(bodyColor), coloreableObjects[0]);
				}
			}
			// PlayRoom
			else if(fittingEntities.Contains("PlayRoom"))
			{
				ScenarioManager.SetFitRoom(ScenarioManager.Rooms.PlayRoom, entity);
				// Balls keep the slide controls active and take their piece from
				// RoomObjectsManager.currentObject; other play room items disable the slides and
				// use the PlayRoom object.
				if(!fittingEntities.Contains("Balls"))
				{	//deactivate slides
					interactuableObject.SetActiveRecursively(false);
					coloreableObjects[0]= scenarioObject.transform.FindChild("PlayRoom").FindChild( body ).gameObject;
				}
				else
				{
					coloreableObjects[0]= RoomObjectsManager.currentObject.transform.FindChild( body ).gameObject;
				}
				
				//substitute spritea
				if(fittingEntities.Contains("Wall"))
				{
					GameSpritesManager.ChangeObjectSprite("ScenarioSprites/Wall/"+bodySprite, coloreableObjects[0]);
				}
				else
				{
					GameSpritesManager.ChangeObjectSprite( bodySprite, coloreableObjects[0]);	
				}
					
				//color them
				if(tryingObjectEntity.Get<IPattern>() == null)
				{
					ColorManager.ChangeObjectColor(ColorManager.SetColorFromArray(bodyColor), coloreableObjects[0]);
				}
			}	
			
			if(tryingObjectEntity.Get<IPattern>() != null){	
				// Hands the filled slots and the chosen colouring method to ColorManager, then
				// sets the centre colour from the final slide count.
				ColorManager.SettingObjectsForSlides(coloreableObjects, coloringMethodToUse);
				ColorManager.SetSlidesCenterColor(numberOfSlides);
			}
		}
		
			/**
		 * Tries the next object on the array defined, 
		 * It has to check all the objects that are fittable.
		 **/
		public static void NextObject()
		{
			bool isNextFittable = false;
			// When the current item is the last child, the search restarts from index 0.
			if(currentPosition == (EntitySystem.FindEntity(selectedEntity).childCount - 1)) 
			{
				//pick the first
				for(int i = 0; i < EntitySystem.FindEntity(selectedEntity).childCount; i ++) 
				{
					if(isFittableEntity(EntitySystem.FindEntity(selectedEntity).GetChild(i)))
					{
						TryObject(EntitySystem.FindEntity(selectedEntity).GetChild(i).Name);
						break;
					}
				}
			}
			else
			{
				//pick from the current position on
				for(int i=currentPosition+1; i < EntitySystem.FindEntity(selectedEntity).childCount; i ++) 
				{
					// Scans forward from the item after the current one. With 5 children and
					// currentPosition 2, it checks 3 and 4 and then wraps to 0, 1 and 2, so the
					// current item itself can be tried again. If nothing is fittable, no call is
					// made.
					if(isFittableEntity(EntitySystem.FindEntity(selectedEntity).GetChild(i)))
					{
						TryObject(EntitySystem.FindEntity(selectedEntity).GetChild(i).Name);
						isNextFittable = true;
						break;
					}
				}
				//if there are no more fittable items, go back to the start
				if(!isNextFittable)
				{
					for(int i = 0; i < currentPosition+1; i ++) 
					{
						if(isFittableEntity(EntitySystem.FindEntity(selectedEntity).GetChild(i)))
						{
							TryObject(EntitySystem.FindEntity(selectedEntity).GetChild(i).Name);
							break;
						}
					}
				}
			}
		}		
			/**
		 * Tries the previous object on the array defined
		 **/
		public static void PreviousObject()
		{
			
			bool isPreviousFittable = false;
			// From the first child the search wraps to the end and scans downward.
			if(currentPosition == 0)
			{
				//pick the last
				for(int i = (EntitySystem.FindEntity(selectedEntity).childCount - 1); i >= 0  ; i --) 
				{
					if(isFittableEntity(EntitySystem.FindEntity(selectedEntity).GetChild(i)))
					{
						TryObject(EntitySystem.FindEntity(selectedEntity).GetChild(i).Name);
						break;
					}
				}
			}
			else
			{
				for(int i=currentPosition-1; i >= 0; i --)
				{
					// With 5 children and currentPosition 2, it checks 1 and 0, then wraps to 4, 3
					// and 2. TryObject updates currentPosition to the chosen index.
					if(isFittableEntity(EntitySystem.FindEntity(selectedEntity).GetChild(i)))
					{
						TryObject(EntitySystem.FindEntity(selectedEntity).GetChild(i).Name);
						isPreviousFittable = true;
						break;
					}
				}
				//if there are no more fittable items, go back to the end
				if(!isPreviousFittable)
				{
					for(int i = (EntitySystem.FindEntity(selectedEntity).childCount - 1); i > (currentPosition - 1); i--) 
					{
						if(isFittableEntity(EntitySystem.FindEntity(selectedEntity).GetChild(i)))
						{
							TryObject(EntitySystem.FindEntity(selectedEntity).GetChild(i).Name);
							break;
						}
					}
				}
			}	
		}
		
		/**
			Returns true if the item should be taken into account when paginating the fitting room
		 **/
		public static bool isFittableEntity(IEntity entity){
			// The entity's path is mapped onto the Stats/Inventory, Items and Store roots through
			// gameMechanics.clonePathTo.
			string pathInEquipment = gameMechanics.clonePathTo(entity, "Stats/Inventory");
			string pathInItems = gameMechanics.clonePathTo(entity, "Items");
			
          	IEntity targetPathInEquipment = EntitySystem.FindEntity(pathInEquipment);
			// An item found in the inventory whose Items entry has IColoredPattern is left out of
			// paging.
			if(targetPathInEquipment != null && EntitySystem.FindEntity(pathInItems).Contains<IColoredPattern>())
			{
				return false;
			}
			
		   	string pathInStore = gameMechanics.clonePathTo(entity, "Store");
			IEntity targetPathInStore = EntitySystem.FindEntity(pathInStore);

		    ICollection<IEntityComponent> requirements = gameMechanics.getRequirements(targetPathInStore);
			bool isLevel = false;
			int level = 0;
			if(requirements.Count > 0)
			{
				foreach(IEntityComponent req in requirements)
				{
					// Only the first requirement component whose Stat contains "Level" counts, and
					// its MinValue becomes the threshold.
					if(req.ComponentType.Contains("Requirement")){
						IRequirement reqq = (IRequirement)req;
						if(reqq.Stat.Contains("Level"))
						{
							isLevel = true;
							level = reqq.MinValue;
							break;
						}
					}
				}
			}
			Debug.Log("Entity"+entity.Name+" is fittable: "+isLevel);
			if(isLevel)
			{
				// For example, MinValue 5 and a pet level of 4 give false, while level 5 gives
				// true. Items without a level requirement reach the final return true.
				if(level <= attrmgr.level)
				{
					return true;
				}else{
					return false;
				}
			}
			return true;
		}
		
		public static void ExitFittingRoom()
		{
			// Room 0 is shown before the equipment is reloaded onto the pet.
			ScenarioManager.ChangeRoom(0);
			equipmgr.LoadEquipment();
		}
		
		public static void BuyFittedObject()
		{	
			// First It´s necessary to create an entity with the new object with the new changes
			IEntity entity = EntitySystem.FindEntity(selectedEntity).GetChild(currentPosition);
			IEntity entityToClone = EntitySystem.FindEntity(selectedEntityItem).FindChild(entity.Name);
		
			//create and save color
			IEntity clonedPattern= gameMechanics.createColoredPattern(entityToClone, ColorManager.sliderColorByte1 , ColorManager.sliderColorByte2, ColorManager.sliderColorByte3);
	
			// Consumable items are paid for with coins and are checked first, so an entity marked
			// both ways takes this path.
			if(entity.Contains("IConsumable"))
			{
				// On success the clone is saved to the equipment, the pet returns to room 0 with
				// its equipment reloaded, and the special room is closed. When a tutorial is
				// active, it also advances one step.
				if(gameMechanics.doBuy(entity, clonedPattern)) 
				{
					if(fittingEntities.Contains("Clothes")){
						equipmgr.SaveEquipment(clonedPattern, "Stats/Equipment/Bedroom/Closet/Clothes");
					}else {
						equipmgr.SaveEquipment(clonedPattern, string.Empty);
					}

					
					equipmgr.SaveEquipment(clonedPattern, string.Empty);
					ScenarioManager.ChangeRoom(0);
					equipmgr.LoadEquipment();					
					ssm.doQuitSpecialRoom();
					if(TutorialBehaviour.tutorialActive){
					GameObject.Find("Tutorial").GetComponent<TutorialBehaviour>().NextStep();}
				}
				else 
				{
					//to the store
					bsm.OpenAdviceNoCoins();
					
				}
			}
			else if(entity.Contains("IPurchaseable"))
			{
				Debug.Log("Trying to buy stuff");
				Debug.Log("The resulting entity name was" + clonedPattern.Name);
				IEntity copy = null;
				// The pending purchase entity is named by the ProductID and is reused if it
				// already exists.
				if(EntitySystem.FindEntity(entity.Get<IPurchaseable>().ProductID) == null)
				{
					copy= EntitySystem.CreateEntity(entity.Get<IPurchaseable>().ProductID);
				}
				else copy = EntitySystem.FindEntity(entity.Get<IPurchaseable>().ProductID);
				
				// The description stores the path of the source item's parent, so the pending
				// entry records which category the clone belongs to.
				IDescription description = new Description(gameMechanics.getEntityPath(entityToClone.Parent));
				copy.Add<IDescription>(description);
				copy.Atach(clonedPattern);
				// Parked under PendingPurchases before the platform purchase starts.
				EntitySystem.FindEntity("Stats/Attributes/PendingPurchases").Atach(copy);

				// And the last thing is to order a purchase in the platform
				
				if (PurchaseManager.Instance.Purchase(entity.Get<IPurchaseable>().ProductID))
				{
 					AnalyticsManager.Instance.RegisterEvent("business.store.item.selected:productid="+entity.Get<IPurchaseable>().ProductID);
				} 
				else 
				{
					// When Purchase returns false, the clone and the pending entity are detached
					// and removed again. The room is reset on both outcomes.
					copy.Deatach(clonedPattern);
					Talvovik.EntitySystem.EntitySystem.RemoveEntity(clonedPattern);
					Talvovik.EntitySystem.EntitySystem.RemoveEntity(copy);				
				}
				
				ScenarioManager.ChangeRoom(0);
				equipmgr.LoadEquipment();					
				ssm.doQuitSpecialRoom();
			}				
		}
}
