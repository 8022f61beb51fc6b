using UnityEngine;

/// <summary>
/// On "Pet": holds the pet's state machines and turns moods and the pet's stats into their events.
/// </summary>
public class StateMachinesManager : MonoBehaviour {

	public enum Moods {HAPPY, SERIOUS, SAD, HUNGRY, TIRED, SLEEP, EATREFUSE, TOUCHED, EATOPEN, EATCLOSE, EATCHEWING, CLOSEDEYESHAPPY};

	// Built with the class, so the animation managers find them in their Awake whatever the order.
	public static MouthStateMachine mouthsm = new MouthStateMachine(MouthStateMachine.IdleHappy);
	public static EyesStateMachine eyesm = new EyesStateMachine(EyesStateMachine.Idle);
	public static ArmsStateMachine armsm = new ArmsStateMachine(ArmsStateMachine.Idle);
	public static BodyStateMachine petsm = new BodyStateMachine(BodyStateMachine.Idle);
	public static Moods currentMood;

	private PetogotchiAttributesManager attMgr;

	void Awake() {
		// A loaded scene's pet starts at rest, whatever state the machines were left in.
		mouthsm.Reset();
		eyesm.Reset();
		armsm.Reset();
		petsm.Reset();
		attMgr = GetComponent<PetogotchiAttributesManager>();
		attMgr.onDirtyBodyChange += OnDirtyBodyChange;
		attMgr.onSleepChange += delegate(bool sleeping) { CalculateCurrentState(); };
		// A stat change does not cut short an animation that is playing.
		attMgr.onFoodChange += delegate(int food) { if (!IsAnyAnimationPlaying()) CalculateCurrentState(); };
		attMgr.onEnergyChange += delegate(int energy) { if (!IsAnyAnimationPlaying()) CalculateCurrentState(); };
		attMgr.onHappinessChange += delegate(int happiness) { if (!IsAnyAnimationPlaying()) CalculateCurrentState(); };
		// The droppings on the floor follow the Poo stat (SetShits only adds, and dirties the body).
		attMgr.onDirtinessChange += delegate(int poo) { GameObject.Find("Scenario").GetComponent<RoomObjectsManager>().SetShits(poo); };
	}

	void Start() {
		// The saved droppings come back with the saved body dirt as it is (SetShits dirties it for a new one).
		for (int i = 0; i < attMgr.dirtiness; i++) {
			GameObject.Find("Scenario").GetComponent<RoomObjectsManager>().SetPoo();
		}
		OnDirtyBodyChange(attMgr.dirty);
		CalculateCurrentState();
	}

	public static bool IsAnyAnimationPlaying() {
		return MouthAnimationManager.IsAnimationPlaying() || EyesAnimationManager.IsAnimationPlaying();
	}

	/// <summary>
	/// The mood the stats give: asleep, else hungry, tired, sad or serious below the limits, else happy.
	/// </summary>
	public void CalculateCurrentState() {
		Moods mood = Moods.HAPPY;
		if (attMgr.sleep) {
			mood = Moods.SLEEP;
		} else if (attMgr.food < 15) {
			mood = Moods.HUNGRY;
		} else if (attMgr.energy < 15) {
			mood = Moods.TIRED;
		} else if (attMgr.happiness < 15) {
			mood = Moods.SAD;
		} else if (attMgr.happiness < 50) {
			mood = Moods.SERIOUS;
		}
		MoodChange(mood);
	}

	public void OnDirtyBodyChange(bool dirty) {
		if (dirty) {
			petsm.GoesDirty();
		} else {
			petsm.GoesIdle();
		}
	}

	public static void MoodChange(Moods mood) {
		currentMood = mood;
		switch (mood) {
		case Moods.HAPPY:
			mouthsm.GoesIdleHappy();
			eyesm.GoesIdle();
			armsm.GoesIdle();
			break;
		case Moods.SERIOUS:
			mouthsm.GoesIdleSerious();
			eyesm.GoesIdle();
			armsm.GoesIdle();
			break;
		case Moods.SAD:
			mouthsm.GoesIdleSad();
			eyesm.GoesIdle();
			armsm.GoesIdle();
			break;
		case Moods.HUNGRY:
			mouthsm.GoesMouthHungry();
			eyesm.GoesIdle();
			armsm.GoesIdle();
			break;
		case Moods.TIRED:
			mouthsm.GoesMouthYawning();
			eyesm.GoesEyesTired();
			armsm.GoesArmsYawn();
			break;
		case Moods.SLEEP:
			mouthsm.GoesIdleSerious();
			eyesm.GoesEyesClosed();
			armsm.GoesArmsSleep();
			break;
		case Moods.EATREFUSE:
			mouthsm.GoesMouthRefusing();
			armsm.GoesArmsRefuse();
			break;
		case Moods.TOUCHED:
			mouthsm.GoesMouthAgreeing();
			eyesm.PlaysWink();
			armsm.GoesArmsPositiveReaction();
			break;
		case Moods.EATOPEN:
			mouthsm.GoesMouthOpen();
			break;
		case Moods.EATCLOSE:
			mouthsm.GoesMouthClosed();
			break;
		case Moods.EATCHEWING:
			mouthsm.GoesMouthChewing();
			break;
		case Moods.CLOSEDEYESHAPPY:
			eyesm.GoesEyesClosedHappy();
			break;
		}
	}
}
