/*
 * Handles dragging objects whose names contain "Interactuable" onto the pet: food in the kitchen,
 * and the sponge and potions in the bathroom. OnEZDragDrop changes the mood as a drag goes on,
 * opening the mouth on enter, chewing on a drop and closing on exit, and it sets the static flags.
 * Update finishes an eat or potion once no animation is playing, and adds up sponge time toward
 * cleaning. Eating only completes if the mouth is already EATOPEN when the object is dropped,
 * which needs an earlier DragEnter made while no animation was playing. OnTouchPetBehaviour reads
 * the static cleaning and dragging flags to block stroking.
 */
using UnityEngine;
using System;

public class OnDropObjectBehaviour : MonoBehaviour {

    /// <summary>
    /// Set when the sponge leaves the pet; the next mouse release destroys that sponge and makes
    /// the potion current again.
    /// </summary>
    public static bool wasDragged = false;
    public static bool cleaning = false;
	/// <summary>
	/// Set by a successful drop and cleared by Update once the chewing animation has ended;
	/// startedSwallowing does the same for potions.
	/// </summary>
	public static bool startedChewing;
	public static bool startedSwallowing;
	/// <summary>
	/// True from Begin until Dropped, Cancelled or CancelDone.
	/// </summary>
	public static bool dragging;
    private GameObject usedGameObject;
    private PetogotchiAttributesManager attMgr;
    private StateMachinesManager smm;
    /// <summary>
    /// Seconds the sponge has spent over a dirty pet; it is cleared only when cleaning completes.
    /// </summary>
    private float cleaningTime;
    private float timeNeededToClean;
    private RoomObjectsManager roomObjMgr;
    public SoundPlayer splayer;
	
	void Start () {
        cleaning = false;
        cleaningTime = 0;
        timeNeededToClean = 1.5f;
        attMgr = GameObject.Find("Pet").GetComponent<PetogotchiAttributesManager>();
        smm = GameObject.Find("Pet").GetComponent<StateMachinesManager>();
        roomObjMgr = GameObject.Find("Scenario").GetComponent<RoomObjectsManager>();
        startedChewing = false;
		startedSwallowing = false;
	}

    void Update()
    {
        // Waits until no animation is playing, so the food or potion is used only after the
        // chewing animation ends.
        if (!StateMachinesManager.IsAnyAnimationPlaying())
        {
            if (startedChewing)
            {
                // If the room changed while the pet was chewing, nothing is used but the flag is
                // still cleared.
                if (ScenarioManager.GetCurrentRoom() == ScenarioManager.Rooms.Kitchen)
                {
                    roomObjMgr.UseActiveFood();
                }

                if (TutorialBehaviour.tutorialActive){
                    GameObject.Find("Tutorial").GetComponent<TutorialBehaviour>().NextStep();
                }
                
                startedChewing = false;
            }
            else if (startedSwallowing) {
                if (ScenarioManager.GetCurrentRoom() == ScenarioManager.Rooms.Bathroom)
                {
					roomObjMgr.UseActivePotion();
                }
				startedSwallowing = false;
            }
        
        }

        if (wasDragged && Input.GetMouseButtonUp(0))
        {
            // Removes the sponge half a second after release; usedGameObject was set when the
            // sponge left the pet.
            Destroy(usedGameObject, 0.5f);
            roomObjMgr.SetPotionAsCurrent();
            wasDragged = false;
        }
        // Cleaning time adds up only while the sponge is over a dirty pet; DragExit stops it but
        // does not reset it, so short strokes add up to the 1.5 s total.
        if (cleaning && attMgr.dirty) { cleaningTime += Time.deltaTime; }

        // Done only while the pet is dirty; the counter then restarts.
        if (cleaningTime > timeNeededToClean && attMgr.dirty) {
            roomObjMgr.SetCleaningDone();
            cleaningTime = 0f;
        }
    }

        void OnEZDragDrop(EZDragDropParams parms)
        {
            // Only objects whose names contain "Interactuable" are handled; all other drag events
            // are ignored.
            if (parms.dragObj.name.Contains("Interactuable"))
            {
                switch (parms.evt)
                {
                    case (EZDragDropEvent.Begin):
                        // A new drag starts with cleaning off; in the bathroom the sponge or
                        // potion being dragged becomes the current object.
                        cleaning = false;
					dragging = true;
                        if (ScenarioManager.GetCurrentRoom() == ScenarioManager.Rooms.Bathroom)
                        {
                            if (parms.dragObj.name.Contains("Sponge"))
                            {
                                roomObjMgr.SetSpongeAsCurrent();
                            }
                            else if (parms.dragObj.name.Contains("Potion"))
                            {
                                roomObjMgr.SetPotionAsCurrent();
                            }
                        }
                        break;

                    case (EZDragDropEvent.Update):
						dragging = true;
                        break;

                // CUANDO ALGO ENCIMA
                    case (EZDragDropEvent.DragEnter):
                        // Food opens the mouth only while food is under 100 and the pet wants to
                        // eat; if an animation is playing, the mouth stays closed and a later drop
                        // is neither eaten nor refused.
                        if (ScenarioManager.GetCurrentRoom() == ScenarioManager.Rooms.Kitchen && parms.dragObj.name.Contains("Food") && attMgr.food < 100 && roomObjMgr.WantToEat())
                        {
                            if (!StateMachinesManager.IsAnyAnimationPlaying())
                            {
                                StateMachinesManager.MoodChange(StateMachinesManager.Moods.EATOPEN);
                            }
                        }
                        else if (ScenarioManager.GetCurrentRoom() == ScenarioManager.Rooms.Bathroom && parms.dragObj.name.Contains("Sponge"))
                        {
                            // Turns on the cleaning timer in Update; usedGameObject is kept so the
                            // sponge can be destroyed later.
                            cleaning = true;
                            usedGameObject = parms.dragObj.gameObject;
                            if (!StateMachinesManager.IsAnyAnimationPlaying())
                            {
                                StateMachinesManager.MoodChange(StateMachinesManager.Moods.CLOSEDEYESHAPPY);
                            }
                        }
                        else if (ScenarioManager.GetCurrentRoom() == ScenarioManager.Rooms.Bathroom && parms.dragObj.name.Contains("Potion") && roomObjMgr.WantToHavePotion() && !StateMachinesManager.IsAnyAnimationPlaying())
                        {
                            StateMachinesManager.MoodChange(StateMachinesManager.Moods.EATOPEN);
                        }
                        break;

                    case (EZDragDropEvent.DragExit):
                        // In the kitchen, leaving the pet closes an open mouth.
                        if (ScenarioManager.GetCurrentRoom() == ScenarioManager.Rooms.Kitchen)
                        {
							if(StateMachinesManager.currentMood == StateMachinesManager.Moods.EATOPEN)
							{
                            	StateMachinesManager.MoodChange(StateMachinesManager.Moods.EATCLOSE);
							}
                        }
                        else if (ScenarioManager.GetCurrentRoom() == ScenarioManager.Rooms.Bathroom && parms.dragObj.name.Contains("Sponge"))
                        {
                            // The sponge leaving the pet stops cleaning without clearing
                            // cleaningTime, and the pet's state is recalculated.
                            cleaning = false;
                            smm.CalculateCurrentState();
                            usedGameObject = parms.dragObj.gameObject;
                            wasDragged = true;
                        }
						// Runs in every room, so a potion leaving the pet in the bathroom also
						// closes an open mouth.
						if(StateMachinesManager.currentMood == StateMachinesManager.Moods.EATOPEN)
						{
                    		StateMachinesManager.MoodChange(StateMachinesManager.Moods.EATCLOSE);
						}
                        break;

                // CUANDO SE SUELTA
                    case (EZDragDropEvent.Dropped):
                        // Stores the drop point as the display position and stops the object
                        // trembling.
                        PetogotchiAttributesDisplay.displayingPosition = parms.dragObj.gameObject.transform.position;
                        parms.dragObj.gameObject.GetComponent<TremblingDisplay>().enabled = false;
                        if (ScenarioManager.GetCurrentRoom() == ScenarioManager.Rooms.Kitchen)
                        {
                            // Example: with food at 100, the pet refuses, but only when no
                            // animation is playing; otherwise nothing happens and DropHandled
                            // stays unset.
                            if (attMgr.food < 100 && roomObjMgr.WantToEat())
                            {
                                if (StateMachinesManager.currentMood == StateMachinesManager.Moods.EATOPEN)
                                {
                                    // Only this branch, and the matching potion branch, set
                                    // DropHandled and destroy the object so it is eaten.
                                    parms.dragObj.DropHandled = true;
                                    StateMachinesManager.MoodChange(StateMachinesManager.Moods.EATCHEWING);
                                    startedChewing = true;
                                    Destroy(parms.dragObj.gameObject);
                                }
                            }
                            else if (!StateMachinesManager.IsAnyAnimationPlaying())
                            {
								StateMachinesManager.MoodChange(StateMachinesManager.Moods.EATREFUSE);
                            }
                        }
                        else if (ScenarioManager.GetCurrentRoom() == ScenarioManager.Rooms.Bathroom && parms.dragObj.name.Contains("Sponge"))
                        {
                            // Dropping the sponge stops cleaning and destroys the sponge after
                            // 0.01 s.
                            cleaning = false;
                            parms.dragObj.DropHandled = true;
                            Destroy(parms.dragObj.gameObject, 0.01f);
                            smm.CalculateCurrentState();
                        }
                        else if (ScenarioManager.GetCurrentRoom() == ScenarioManager.Rooms.Bathroom && parms.dragObj.name.Contains("Potion"))
                        {
                            if (roomObjMgr.WantToHavePotion())
                            {
                                if (StateMachinesManager.currentMood == StateMachinesManager.Moods.EATOPEN)
                                {
                                    parms.dragObj.DropHandled = true;
                                    StateMachinesManager.MoodChange(StateMachinesManager.Moods.EATCHEWING);
                                    startedSwallowing = true;
                                    Destroy(parms.dragObj.gameObject);
                                }
                            }
                            else if (!StateMachinesManager.IsAnyAnimationPlaying())
                            {
                                StateMachinesManager.MoodChange(StateMachinesManager.Moods.EATREFUSE);
                            }
                        }
                        else if (StateMachinesManager.currentMood == StateMachinesManager.Moods.EATOPEN)
                        {
                            StateMachinesManager.MoodChange(StateMachinesManager.Moods.EATCLOSE);
                        }
					dragging = false;
                        break;

                    case (EZDragDropEvent.Cancelled):
                        parms.dragObj.gameObject.GetComponent<TremblingDisplay>().enabled = false;
                        // A cancelled sponge drag removes the sponge and makes the potion current
                        // again.
                        if (ScenarioManager.GetCurrentRoom() == ScenarioManager.Rooms.Bathroom && parms.dragObj.name.Contains("Sponge"))
                        {
                            cleaning = false;
                            parms.dragObj.DropHandled = true;
                            Destroy(parms.dragObj.gameObject, 0.01f);
                            roomObjMgr.SetPotionAsCurrent();
                            smm.CalculateCurrentState();
                        }
						if(StateMachinesManager.currentMood == StateMachinesManager.Moods.EATOPEN)
						{
                    		StateMachinesManager.MoodChange(StateMachinesManager.Moods.EATCLOSE);
						}
						dragging = false;
                        break;

                    case (EZDragDropEvent.CancelDone):
					// Clears both flags, whatever the room or object.
					dragging = false;
                    cleaning = false;
                        break;
                }

            }
        }
}
