/*
 * Runs the room's interactive objects: the bath sponge, the throwable ball, food and potion items,
 * the sleep clock and the clickable poo piles. Each SetXActive method creates the object in the
 * scene and records it in the static currentObject, and most of them call DeactivateAll first to
 * clear whatever was shown before. Update then drives the current object each frame: bubbles for
 * the sponge, and an inertia simulation for a thrown ball whose bounces raise happiness and pay
 * coins. The food and potion methods keep a counter per repeated kind, so the pet turns down the
 * same item offered too many times in a row.
 */
using System;
using UnityEngine;
using Talvovik.EntitySystem;
using Talvovik.Mechanics;

public class RoomObjectsManager : MonoBehaviour 
{
	/// <summary>
	/// Prefab that every SetXActive method and SetPoo instantiates, so the same template is used
	/// for sponge, ball, food, potion and poo.
	/// </summary>
	public GameObject instantiableObject;
	public GameObject bubbles;
 
	/// <summary>
	/// Static, so all instances share it. Update animates whatever this points to, and
	/// DeactivateAll decides from it what to destroy.
	/// </summary>
	public static GameObject currentObject;
	
	/// <summary>
	/// Shared by the ball, food and potion paths. WantToEat, UseActiveFood and their potion
	/// counterparts read whatever the latest SetBallActive, SetFoodActive or SetPotionActive stored
	/// here.
	/// </summary>
	private IEntity equipedEntity;


	/// <summary>
	/// A single accumulator used both as the sponge's bubble timer and as the ball's step timer,
	/// and reset by DeactivateAll.
	/// </summary>
	public float time;
	private GameObject bubble;
	public float randValueX;
	public float randValueScale;
	
	private bool inertia;
	private float speed;
	
	/// <summary>
	/// Seconds between bubbles while the sponge is current; ballTime is the seconds between ball
	/// movement steps.
	/// </summary>
	public float maxtime = 0.225f;
	public float ballTime = 0.025f;
	
	private Vector3 startPosition = new Vector3(0f, 0f, 0f);
	private Vector3 dropPosition = new Vector3(0f, 0f, 0f);
	private Vector3 direction = new Vector3(0f, 0f, 0f);
	private Vector3 previousPosition = new Vector3(0f, 0f, 0f);
	
	private float timer;
	
	public static GameObject sleepButton;
	public static GameObject LightsOff;
	
	/// <summary>
	/// Set when sleep was requested during an animation; Update completes the sleep once no
	/// animation plays.
	/// </summary>
	private bool tryingToSleep;
	
	private static GameObject pooParent;
	private static GameObject DownPanel;   


	private static GameObject thermometer;    

	
	public SoundPlayer splayer;	
	
	private PetogotchiAttributesManager attMgr;
	private GameMechanics gmechanics;	
	private TalvovikManager talvovikMgr;   

	public enum Objects
	{
		SPONGE,
		BALL,
		MP3,
		CLOCK
	}

	public GameObject quantityText;
	public GameObject objectNameText;		
	
	public int foodKindCounter;
	public int potionKindCounter;

	public string lastGivenFood = string.Empty;
	public string lastGivenPotion = string.Empty;

	public int BallCounter;	
	/// <summary>
	/// Resolved from the entity system on every read, and Update reads it every frame.
	/// </summary>
	public IStat BallAcumulatedTimes
	{
		get { return EntitySystem.FindEntity("Actions/Params/BallAcumulatedTimes").Get<IStat>(); }
	}
	
	void Awake()
	{
		// Caches scene objects by name once. Later methods assume each of them exists, so a
		// renamed or missing object fails at first use rather than here.
		attMgr = GameObject.Find("Pet").GetComponent<PetogotchiAttributesManager>();
		time = 0;

		sleepButton = GameObject.Find("ButtonSleep");
		LightsOff = GameObject.Find("LightsOff");
		// Lights start hidden; SetLightsOff is the only other place that toggles them.
		LightsOff.SetActiveRecursively(false);
		
		pooParent = GameObject.Find("Shits");
		
		thermometer = GameObject.Find("FeverSprite"); 
		
		DownPanel = GameObject.Find("DownIteractuablePanelManager");
		
		gmechanics = GameObject.Find("GameMechanics").GetComponent<GameMechanics>();
		
		splayer = GameObject.Find("GUI").GetComponent<SoundPlayer>();	
		
		talvovikMgr = GameObject.Find("Talvovik").GetComponent<TalvovikManager>();   

	}
	
	void Update()
	{
		//interaction dependent methods
		if(currentObject != null && currentObject.name == "InteractuableSponge")
		{
			// Bubbles spawn at most once every maxtime seconds. For example, with 0.225 and 60 fps
			// that is roughly one bubble every 14 frames.
			time += Time.deltaTime;
			
			if(time >= maxtime)
			{
				// Each bubble is shifted sideways by up to 0.12, given a uniform scale between
				// 0.25 and 1, and placed 0.5 lower on z than the sponge.
				randValueX = UnityEngine.Random.Range(-0.12f, 0.12f);
				randValueScale = UnityEngine.Random.Range(0.25f, 1f);
				
				GameObject bubble = (GameObject)Instantiate(bubbles, 
				                                            new Vector3(currentObject.transform.position.x + randValueX, 
				                            						currentObject.transform.position.y, 
				                            						currentObject.transform.position.z - 0.50f), 
				                                           			instantiableObject.transform.rotation);
	
				bubble.transform.localScale = new Vector3(randValueScale, randValueScale, randValueScale);
				
				splayer.PlayOneSound("Burbujas7");
				time = 0;
			}
		}
		
		if(inertia)
		{
	
			// The ball moves in fixed steps of ballTime rather than every frame, so its travel per
			// second does not depend on frame rate as long as frames are shorter than ballTime.
			time += Time.deltaTime;
			
			if(time >= ballTime)
			{
				EyesAnimationManager.look = true; 
				EyesAnimationManager.pointToLookAt = currentObject.transform.position;
				
				// A bounce flips an axis only while the ball is past the edge and still heading
				// outward. This stops a ball that has already overshot from flipping back and
				// forth on every step. Each bounce adds 1 happiness and 1 to BallCounter.
				if((currentObject.transform.localPosition.x > 0.85f && direction.x > 0) || (currentObject.transform.localPosition.x < -0.85f && direction.x < 0))
				{
					direction = new Vector3(-direction.x, direction.y, 0f);
					attMgr.happinessEntity.Get<IStat>().Value++; 
					BallCounter++;
				}
			
				if((currentObject.transform.localPosition.y > 1f && direction.y > 0) || (currentObject.transform.localPosition.y < -1.30f && direction.y < 0)) 
				{
					direction = new Vector3(direction.x, -direction.y, 0f);
					attMgr.happinessEntity.Get<IStat>().Value++;
					BallCounter++;

				}
			
				currentObject.transform.localPosition +=  (direction * speed);
				// Speed decays geometrically by 1/32 per step, so it approaches zero but never
				// reaches it; the ball stops below 0.01. Example: 1.25 becomes about 1.211 after
				// one step and about 0.45 after 32 steps, and stops after about 150 steps.
				speed -= (speed/32);
				time = 0;
			}
			
			// Checked every frame, outside the step gate. Once speed falls to 0.01 the ball stops
			// and the eyes go back to rest.
			if(speed <= 0.01f)
			{
				inertia = false;
				time = 0;
				EyesAnimationManager.look = false; 
				EyesAnimationManager.SetEyesToOriginalPosition();
			}
		}
		 
		// Runs every frame whether or not the ball is moving. Once the bounce count reaches the
		// stored threshold and happiness is under 100, it triggers ActionPlay, pays its coin
		// reward and restarts the count. A threshold of zero or less would pass on every frame
		// while happiness stays under 100.
		if (BallCounter >= BallAcumulatedTimes.Value && attMgr.happinessEntity.Get<IStat>().Value < 100)
		{
			talvovikMgr.doAction("ActionPlay");
			attMgr.GiveExtraCoins(GameMechanics.FindRewardValueByStat(talvovikMgr.entityActions.FindChild("ActionPlay"), "Coins"));   
			BallCounter = 0;  
		}

		//when going to bed animation is done, asabi goes to sleep
		if (tryingToSleep && !StateMachinesManager.IsAnyAnimationPlaying()){			
			attMgr.energyEntity.FindChild("Sleeping").Get<IStat>().Value = 1;
			StateMachinesManager.currentMood = StateMachinesManager.Moods.SLEEP;	
			tryingToSleep = false;
		}
	}
	
	public void SetSpongeActive()
	{
		// Any sponge already in the scene is replaced rather than duplicated. DeactivateAll is not
		// called here, so other objects stay.
		if(GameObject.Find("InteractuableSponge") != null)
		{	
			Destroy(GameObject.Find("InteractuableSponge"));
		}
	
		// Spawns at a fixed spot at z -2, and becomes current right away so Update starts making
		// bubbles.
		currentObject = (GameObject)Instantiate(instantiableObject, new Vector3(0f, -0.775f, -2f), instantiableObject.transform.rotation);
		currentObject.name = "InteractuableSponge";

 						
		IEntity sponge = EquipmentManager.GetEquipedObject("Stats/Equipment/Bathroom/Sponge"); 

		if(sponge != null)
			GameSpritesManager.SetSelectableObjectSprites(currentObject, sponge);
	}

	public void SetSpongeAsCurrent()
	{
		if(GameObject.Find("InteractuableSponge") != null)
		{	
			currentObject = GameObject.Find("InteractuableSponge");
		}
	}

	/// <summary>
	/// Sets body dirtiness to 0 and then pays the ActionClean coin reward.
	/// </summary>
	public void SetCleaningDone()
	{
		attMgr.bodyDirtinessEntity.Get<IStat>().Value = 0;
		talvovikMgr.doAction("ActionClean");
		attMgr.GiveExtraCoins(GameMechanics.FindRewardValueByStat(talvovikMgr.entityActions.FindChild("ActionClean"), "Coins"));   
	}	
	
	public void SetBallActive()
	{
		// DeactivateAll runs first, so a new ball also clears lights, texts, potions and any
		// previous current object.
		DeactivateAll();

		currentObject = (GameObject)Instantiate(instantiableObject);
		currentObject.name = "InteractuableBall";
		// Throw physics come from the drag-drop events handled by SetBallPosition.
		currentObject.GetComponent<UIButton>().AddDragDropDelegate(SetBallPosition);
 			
		equipedEntity = EquipmentManager.GetEquipedObject("Stats/Equipment/PlayRoom/Balls"); 

		if(equipedEntity != null)
			GameSpritesManager.SetSelectableObjectSprites(currentObject, equipedEntity);
						
		// The back and forward arrows are shown only when at least two balls are in the inventory,
		// because with one there is nothing to cycle to.
		if(EquipmentManager.CountInventoryItemsOfTheEquipedType("Stats/Equipment/PlayRoom/Balls") < 2)
		{
			DownPanel.transform.FindChild("PlayRoom").FindChild("ButtonBackObject").gameObject.SetActiveRecursively(false);
			DownPanel.transform.FindChild("PlayRoom").FindChild("ButtonForwardObject").gameObject.SetActiveRecursively(false);	
		}
		else
		{
			DownPanel.transform.FindChild("PlayRoom").FindChild("ButtonBackObject").gameObject.SetActiveRecursively(true);
			DownPanel.transform.FindChild("PlayRoom").FindChild("ButtonForwardObject").gameObject.SetActiveRecursively(true);	
		}
	}
	
	/// <summary>
	/// Works out a throw from the drag. Begin records the start, Update samples the position, and
	/// the release events (CancelDone or Dropped) set direction and starting speed and switch
	/// inertia on for Update.
	/// </summary>
	private void SetBallPosition(EZDragDropParams parms)
	{
			
		if(parms.evt == EZDragDropEvent.Begin)
		{
			timer = 0;
			startPosition = parms.dragObj.transform.localPosition;
			previousPosition = startPosition;
		}
		
		if(parms.evt == EZDragDropEvent.CancelDone)
		{		
			dropPosition = parms.dragObj.transform.localPosition;
			
			// Subtracting (0,0,-1) adds 1 to the ball's local z.
			parms.dragObj.transform.localPosition -= new Vector3(0f, 0f, -1f);

			parms.dragObj.DropHandled = true;
			
			// Release by cancel starts faster (1.25) than a normal drop (0.75).
			speed = 1.25f;
			// The direction is the last sampled movement, not a unit vector, so a faster flick
			// gives a longer vector. For example, previous (0.2,0.1) and drop (0.3,0.15) give
			// (0.1,0.05), and the first step at speed 1.25 moves (0.125,0.0625).
			direction = dropPosition - previousPosition;
			direction = new Vector3(direction.x, direction.y, 0f);
			
			inertia = true;
		}
		
		if(parms.evt == EZDragDropEvent.Update)
		{
			timer += Time.deltaTime;
			
			// Samples only when the ball moved and more than 0.01 s has passed. previousPosition
			// trails one sample behind, so at release it reflects the most recent motion and not
			// the drag's origin.
			if(startPosition != parms.dragObj.transform.localPosition && timer > 0.01f)
			{
				previousPosition = startPosition;
				startPosition = parms.dragObj.transform.localPosition;
				timer = 0;
			}
		}
			
		if(parms.evt == EZDragDropEvent.Dropped)
		{
			parms.dragObj.DropHandled = true;
			
			dropPosition = parms.dragObj.transform.localPosition;
			
			speed = 0.75f;
			direction = dropPosition - previousPosition;
			direction = new Vector3(direction.x, direction.y, 0f);

			inertia = true;
		}
	}
		
	public void SetFoodActive()
	{
		// Clears the scene, then rebuilds the food object. UseActiveFood calls this to refresh the
		// display after eating.
		DeactivateAll();
		
		if(GameObject.Find("InteractuableFood") != null)
		{	
			Destroy(GameObject.Find("InteractuableFood"));
		}
		currentObject = (GameObject)Instantiate(instantiableObject);
		currentObject.name = "InteractuableFood";

		equipedEntity = EquipmentManager.GetEquipedObject("/Stats/Equipment/Kitchen/Food");  

		if(equipedEntity != null)
		{
			// An equipped entity with empty description text means nothing of that kind is
			// selected, so the placeholder object is discarded. The inventory lookup below expects
			// a child named by that text, so food must exist for the display code.
			if (equipedEntity.Get<IDescription>().Text != string.Empty)
			{
				IEntity food = EntitySystem.FindEntity("/Stats/Inventory/Kitchen/Food").FindChild(equipedEntity.Get<IDescription>().Text);
				
				GameSpritesManager.SetSelectableObjectSprites(currentObject, equipedEntity);  

				// The name label is translated from the inventory entity's Name, while the potion
				// path translates the equipped description text.
				objectNameText.GetComponent<tk2dTextMesh>().text = TextManager.GetTranslatedText(food.Name);
				objectNameText.GetComponent<tk2dTextMesh>().Commit();
				objectNameText.transform.FindChild("Background").gameObject.SetActiveRecursively(true);
				
				// The quantity is shown as, for example, "x3" only when more than one is held; a
				// single item leaves the label blank.
				if(food.Get<IStat>().Value > 1){
					quantityText.GetComponent<tk2dTextMesh>().text = "x" + food.Get<IStat>().Value;
					quantityText.GetComponent<tk2dTextMesh>().Commit();
				}
				else
				{
					quantityText.GetComponent<tk2dTextMesh>().text = string.Empty;
					quantityText.GetComponent<tk2dTextMesh>().Commit();
				}
			}
			else
			{
				Destroy(currentObject);
			}
		}
		else
		{
			Destroy(currentObject);
		}


		// Arrow buttons follow the same rule of two or more items as the ball.
		if(EquipmentManager.CountInventoryItemsOfTheEquipedType("/Stats/Equipment/Kitchen/Food") < 2)
		{
			DownPanel.transform.FindChild("Kitchen").FindChild("ButtonBackObject").gameObject.SetActiveRecursively(false);
			DownPanel.transform.FindChild("Kitchen").FindChild("ButtonForwardObject").gameObject.SetActiveRecursively(false);
		}
		else
		{
			DownPanel.transform.FindChild("Kitchen").FindChild("ButtonBackObject").gameObject.SetActiveRecursively(true);
			DownPanel.transform.FindChild("Kitchen").FindChild("ButtonForwardObject").gameObject.SetActiveRecursively(true);
		}
	}	
	
	/// <summary>
	/// Refuses only when the offered food is the same kind as the last one and has already been
	/// given more than twice in a row. Starting from an empty lastGivenFood, the first offer of any
	/// named food is accepted.
	/// </summary>
	public bool WantToEat()
	{
		if( lastGivenFood != equipedEntity.Get<IDescription>().Text)
			return true;

		if (foodKindCounter > 2)
			return false;
		
		return true;  
		
	}
	
	public void UseActiveFood()
	{
		// The streak is counted before consumption. A new kind restarts it at 1, and the same kind
		// adds one, so the third identical feeding brings the counter to 3 and the next WantToEat
		// returns false.
		if (lastGivenFood != equipedEntity.Get<IDescription>().Text)
		{
			foodKindCounter = 1;	
			lastGivenFood = equipedEntity.Get<IDescription>().Text;
		}
		else
		{
			foodKindCounter += 1;
		}

		var food = gmechanics.ConsumeObject(equipedEntity);

		if (food != null)
		{
			// The action and its coin reward are chosen by the consumed item's parent name, so a
			// parent named X uses "ActionFeedX". If ConsumeObject returns null, nothing is paid.
			talvovikMgr.doAction("ActionFeed" + food.Parent.Name);
			attMgr.GiveExtraCoins(GameMechanics.FindRewardValueByStat(talvovikMgr.entityActions.FindChild("ActionFeed" + food.Parent.Name), "Coins"));
		}

		SetFoodActive();
	}
	
	public void SetLightsOff(bool turnoff)
	{
		LightsOff.SetActiveRecursively(turnoff);
	}	
	
	/// <summary>
	/// Brings the sleep button and lights into line with attMgr.sleep. The first two checks toggle
	/// a button whose state disagrees with the sleep flag. The final if/else then sets the clock
	/// sprite and lights on its own: lights go off only when the state is "WakeUp" and the pet
	/// sleeps, and otherwise they stay on.
	/// </summary>
	public void SetClockActive()
	{
		DeactivateAll();
		
		if(sleepButton.GetComponent<UIStateToggleBtn>().StateName == "GoToSleep" && attMgr.sleep)
		{
			sleepButton.GetComponent<UIStateToggleBtn>().ToggleState();
			
			sleepButton.transform.FindChild("ClockSprite").gameObject.SetActiveRecursively(true);
			SetLightsOff(true);
		}
		
		if(sleepButton.GetComponent<UIStateToggleBtn>().StateName == "WakeUp" && !attMgr.sleep)
		{
			sleepButton.GetComponent<UIStateToggleBtn>().ToggleState();
			
			sleepButton.transform.FindChild("ClockSprite").gameObject.SetActiveRecursively(false);
			SetLightsOff(false);
		}
		
		if(sleepButton.GetComponent<UIStateToggleBtn>().StateName == "WakeUp" && attMgr.sleep)
		{	
			sleepButton.transform.FindChild("ClockSprite").gameObject.SetActiveRecursively(true);
			SetLightsOff(true);
		}
		else
		{
			sleepButton.transform.FindChild("ClockSprite").gameObject.SetActiveRecursively(false);
			SetLightsOff(false);
		}
	}	
	
	public void SendToSleepOrWakeUp()
	{		
		//if asabi is sleeping, wake up
		if(attMgr.sleep){
			// Waking only clears the Sleeping stat and restores the lights; the button state is
			// left as it is.
			attMgr.energyEntity.FindChild("Sleeping").Get<IStat>().Value = 0;
						
			sleepButton.transform.FindChild("ClockSprite").gameObject.SetActiveRecursively(false);
			SetLightsOff(false);	
		}
		//if asabi is not tired but wants to sleep, then sadly tells no
		else if(attMgr.energyEntity.Get<IStat>().Value > 95 && !attMgr.sleep)
		{ 
			if (!StateMachinesManager.IsAnyAnimationPlaying())
			{
				StateMachinesManager.MoodChange(StateMachinesManager.Moods.EATREFUSE);
			}
			sleepButton.GetComponent<UIStateToggleBtn>().ToggleState();
		}
		else
		{ 	
			//if asabi isnt playing the "going to bed" animation, then go directly to sleep	
			if(!StateMachinesManager.IsAnyAnimationPlaying())
			{
				// With no animation running, sleep starts at once by setting the Sleeping stat to
				// 1.
				attMgr.energyEntity.FindChild("Sleeping").Get<IStat>().Value = 1;
				
				sleepButton.transform.FindChild("ClockSprite").gameObject.SetActiveRecursively(true);
				SetLightsOff(true);
			}
			else //if asabi is playing another animation, then we turn the lights off
			{
				sleepButton.transform.FindChild("ClockSprite").gameObject.SetActiveRecursively(true);
				SetLightsOff(true);	
				tryingToSleep = true;		
				
				// go to sleep will be performed after current animation is finished  
			}			
			
			
		}
	}	
	
	public void SetPotionActive()
	{
		DeactivateAll();
		
		if(GameObject.Find("InteractuablePotion") != null)
		{	
			Destroy(GameObject.Find("InteractuablePotion"));
		}
	
		// Built in a local first, so an existing sponge can stay current while a potion is on
		// screen.
		GameObject potionObject = (GameObject)Instantiate(instantiableObject);
		potionObject.name = "InteractuablePotion";

		equipedEntity = EquipmentManager.GetEquipedObject("Stats/Equipment/Bathroom/Potions");

		if(equipedEntity != null)
		{
			if (equipedEntity.Get<IDescription>().Text != string.Empty)
			{
				GameSpritesManager.SetSelectableObjectSprites(potionObject, equipedEntity);	
				IEntity potion = EntitySystem.FindEntity("Stats/Inventory/Bathroom/Potions").FindChild(equipedEntity.Get<IDescription>().Text);

				// Unlike food, the label is translated from the equipped description text.
				objectNameText.GetComponent<tk2dTextMesh>().text = TextManager.GetTranslatedText(equipedEntity.Get<IDescription>().Text);
				objectNameText.GetComponent<tk2dTextMesh>().Commit();
				objectNameText.transform.FindChild("Background").gameObject.SetActiveRecursively(true);

				if(potion.Get<IStat>().Value > 1){
					quantityText.GetComponent<tk2dTextMesh>().text = "x" + potion.Get<IStat>().Value;
					quantityText.GetComponent<tk2dTextMesh>().Commit();
				}
				else
				{
					quantityText.GetComponent<tk2dTextMesh>().text = string.Empty;
					quantityText.GetComponent<tk2dTextMesh>().Commit();
				}			

				//si no hay esponja activa
				if(GameObject.Find("InteractuableSponge") == null)
				{	
					currentObject = potionObject;
				}
			}
			else
			{
				Destroy(potionObject);
			}
		}
		else
		{
			Destroy(potionObject);
		}



		if(EquipmentManager.CountInventoryItemsOfTheEquipedType("Stats/Equipment/Bathroom/Potions") < 2)
		{
			DownPanel.transform.FindChild("Bathroom").FindChild("ButtonBackObject").gameObject.SetActiveRecursively(false);
			DownPanel.transform.FindChild("Bathroom").FindChild("ButtonForwardObject").gameObject.SetActiveRecursively(false);
		}
		else
		{
			DownPanel.transform.FindChild("Bathroom").FindChild("ButtonBackObject").gameObject.SetActiveRecursively(true);
			DownPanel.transform.FindChild("Bathroom").FindChild("ButtonForwardObject").gameObject.SetActiveRecursively(true);
		}
	}
	
	/// <summary>
	/// Same repeat rule as WantToEat, using the potion streak.
	/// </summary>
	public bool WantToHavePotion()
	{
		if( lastGivenPotion != equipedEntity.Get<IDescription>().Text)
			return true;
		
		if (potionKindCounter > 2)
			return false;

		return true;  
	}

	public void UseActivePotion()
	{

		if (lastGivenPotion != equipedEntity.Get<IDescription>().Text)
		{
			potionKindCounter = 1;
			lastGivenPotion = equipedEntity.Get<IDescription>().Text;
		}
		else
		{
			potionKindCounter += 1;
		}


		var potion = gmechanics.ConsumeObject(equipedEntity);

		if (potion != null)
		{
			// Every potion uses the single ActionFeedPotion action and reward, regardless of its
			// parent.
			talvovikMgr.doAction("ActionFeedPotion");   
			attMgr.GiveExtraCoins(GameMechanics.FindRewardValueByStat(talvovikMgr.entityActions.FindChild("ActionFeedPotion"), "Coins"));   
		}

		// Rebuilds the potion object so the quantity or the next equipped potion is shown.
		SetPotionActive();
	}
	
	public void SetPotionAsCurrent()
	{
		// Stops the current sound, removes any sponge and makes the potion current, so Update no
		// longer spawns bubbles.
		splayer.StopSound();
		if(GameObject.Find("InteractuableSponge") != null)
		{	
			Destroy(GameObject.Find("InteractuableSponge"));
		}

		if(GameObject.Find("InteractuablePotion") != null)
		{	
			currentObject = GameObject.Find("InteractuablePotion");
		}
	}
	
	public void SetThermometer(bool equiped){
		
		if(equiped)
		{		
			GameSpritesManager.ChangeObjectSprite("ComplementsFever", thermometer);
		}
		else
		{
			GameSpritesManager.ChangeObjectSprite("Idle", thermometer); //it ought to be without decoration, just the sprite itself.
		}
		
	}

	/// <summary>
	/// Only adds poo and never removes it. For example, with 2 existing children and snumber 5,
	/// body dirtiness is set to 1 and 3 new piles are spawned; with snumber 2 or less, nothing
	/// happens.
	/// </summary>
	public void SetShits(int snumber)
	{
		if(snumber > pooParent.transform.childCount)
		{
			attMgr.bodyDirtinessEntity.Get<IStat>().Value = 1; 
			snumber -= (pooParent.transform.childCount);
			   
			for(int i = 0; i < snumber; i++)
			{
				SetPoo();
			}
		}
	}

	public void SetPoo()
	{
		// Each pile lands at a random x between -0.6 and 0.8 and at y between -0.85 and -0.8, on a
		// fixed z.
		var randValueX = UnityEngine.Random.Range(-0.6f, 0.8f);
		var randValueY = UnityEngine.Random.Range(-0.8f, -0.85f);
		
		
		GameObject poo = (GameObject)Instantiate(instantiableObject, 
		                                            new Vector3(randValueX, randValueY, -1.9f), 
		                                            instantiableObject.transform.rotation);
		poo.name = "InteractuablePoo";
		// Parenting under the poo root is what makes SetShits count existing piles through
		// childCount.
		poo.transform.parent = pooParent.transform;
		
		// Piles cannot be dragged; clicking one runs BtnClickDel.
		poo.GetComponent<UIButton>().isDraggable = false;					
		poo.GetComponent<UIButton>().SetValueChangedDelegate(BtnClickDel);
		
		GameObject selectableObjectBase = poo.transform.FindChild("SelectableObjectBaseSprite").gameObject;
		GameObject selectableObjectContent = poo.transform.FindChild("SelectableObjectContentSprite").gameObject;			
		GameObject selectableObjectDecoration = poo.transform.FindChild("SelectableObjectDecorationSprite").gameObject;

		selectableObjectBase.GetComponent<tk2dSprite>().spriteId = 
			selectableObjectBase.GetComponent<tk2dSprite>().GetSpriteIdByName("Shit");
		
		selectableObjectBase.GetComponent<tk2dSprite>().color = ColorManager.SetColorFromList(0);           
		
		
		selectableObjectContent.GetComponent<tk2dSprite>().spriteId = 
			selectableObjectContent.GetComponent<tk2dSprite>().GetSpriteIdByName("Idle");
		
		selectableObjectDecoration.GetComponent<tk2dSprite>().spriteId = 
			selectableObjectDecoration.GetComponent<tk2dSprite>().GetSpriteIdByName("Idle");
		
	}

	void BtnClickDel(IUIObject btn)
	{
		// Records the click position before paying the ActionCleanPoo reward, then removes the
		// pile and lowers dirtiness by 1.
		PetogotchiAttributesDisplay.displayingPosition = btn.gameObject.transform.position;
		talvovikMgr.doAction("ActionCleanPoo");
		attMgr.GiveExtraCoins(GameMechanics.FindRewardValueByStat(talvovikMgr.entityActions.FindChild("ActionCleanPoo"), "Coins"));   
		
		// Unity's Destroy takes effect at the end of the frame, so the pile still counts as a
		// child until then.
		Destroy(btn.gameObject);
		attMgr.dirtinessEntity.Get<IStat>().Value -= 1;
	}

	/// <summary>
	/// Resets shared interaction state: it stops the ball, zeroes the timer, turns the lights back
	/// on and re-centres the eyes.
	/// </summary>
	public void DeactivateAll()
	{	
		inertia = false;
		time = 0;

		SetLightsOff(false);
		
		EyesAnimationManager.look = false; 
		EyesAnimationManager.SetEyesToOriginalPosition();
		
		if(currentObject != null)
		{
			// Outside the bathroom, both the current object and any sponge are removed. Inside it,
			// a current sponge is kept and any other current object is destroyed.
			if(ScenarioManager.GetCurrentRoom() != ScenarioManager.Rooms.Bathroom)
			{
				Destroy(currentObject);

				if(GameObject.Find("InteractuableSponge") != null)
				{
					Destroy(GameObject.Find("InteractuableSponge"));
				}				
			}
			else if(GameObject.Find("InteractuableSponge") != currentObject)
			{
				Destroy(currentObject);
			}
		}
		
		// Any potion is always destroyed, even in the bathroom, so SetPotionActive can rebuild it
		// cleanly.
		if(GameObject.Find("InteractuablePotion") != null)
		{
			Destroy(GameObject.Find("InteractuablePotion"));
		}	
		
		// Clears the name and quantity labels and hides the name background, so a room with
		// nothing equipped shows no stale text.
		objectNameText.GetComponent<tk2dTextMesh>().text = string.Empty;
		objectNameText.GetComponent<tk2dTextMesh>().Commit();
		objectNameText.transform.FindChild("Background").gameObject.SetActiveRecursively(false);
		quantityText.GetComponent<tk2dTextMesh>().text = string.Empty;
		quantityText.GetComponent<tk2dTextMesh>().Commit();	
	
		
	}
}
