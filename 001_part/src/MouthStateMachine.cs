/// <summary>
/// Drives a character's mouth through a fixed table of ten states: three idle expressions and seven
/// animations. The static constructor builds that table once by chaining When calls on the shared
/// State objects. Each handler asks MouthAnimationManager to show a mouth graphic or play an
/// animation, then returns the next state. The public Goes methods feed events into EventHappens
/// from the base StateMachine. States and events are static, so every instance shares one
/// transition table, and the enter and leave report callbacks are empty.
/// </summary>
public class MouthStateMachine : StateMachine<MouthStateMachine>
{
	/// <summary>
	/// The initial state goes straight to the base class and should be one of the static states
	/// below, since only those have transitions registered.
	/// </summary>
	public MouthStateMachine (State initial) : base(initial) {}

	/// <summary>
	/// Empty enter callback given to every State; its parameters run machine, event, then state.
	/// </summary>
	public static void ReportEnter(MouthStateMachine m, Event e, State state)
	{
	}
	
	/// <summary>
	/// Empty leave callback; unlike ReportEnter, its parameters put the state before the event.
	/// </summary>
	public static void ReportLeave(MouthStateMachine m, State state, Event e)
	{
	}
	
	/// <summary>
	/// Idle states, shared by all instances because they are static fields.
	/// </summary>
	public static State IdleHappy = new State("IdleHappy", ReportEnter, ReportLeave);
	public static State IdleSerious = new State("IdleSerious", ReportEnter, ReportLeave);
	public static State IdleSad = new State("IdleSad", ReportEnter, ReportLeave);
	
   /// <summary>
   /// Animation states; which of them can be reached depends on the transitions registered in the
   /// static constructor.
   /// </summary>
   public static State MouthAnimationOpen = new State("MouthAnimationOpen", ReportEnter, ReportLeave);
   public static State MouthAnimationClose = new State("MouthAnimationClose", ReportEnter, ReportLeave);
   public static State MouthAnimationRefusing = new State("MouthAnimationRefusing", ReportEnter, ReportLeave);
   public static State MouthAnimationChewing = new State("MouthAnimationChewing", ReportEnter, ReportLeave);
   public static State MouthAnimationAgree = new State("MouthAnimationAgree", ReportEnter, ReportLeave);
   public static State MouthAnimationHungry = new State("MouthAnimationHungry", ReportEnter, ReportLeave);
   public static State MouthAnimationYawning = new State("MouthAnimationYawning", ReportEnter, ReportLeave);
   
	/// <summary>
	/// Events are private, so outside code raises them only through the Goes methods below, apart
	/// from GoesIdle, which takes any Event.
	/// </summary>
	private static Event eIdleHappy = new Event("IdleHappy");
	private static Event eIdleSerious = new Event("IdleSerious");
	private static Event eIdleSad = new Event("IdleSad");

   private static Event eMouthAnimationOpen = new Event("MouthAnimationOpen");
	private static Event eMouthAnimationClose = new Event("MouthAnimationClose");
	private static Event eMouthAnimationRefusing = new Event("MouthAnimationRefusing");
	private static Event eMouthAnimationChewing = new Event("MouthAnimationChewing");
	private static Event eMouthAnimationAgree = new Event("MouthAnimationAgree");
	private static Event eMouthAnimationHungry = new Event("MouthAnimationHungry");
	private static Event eMouthAnimationYawning = new Event("MouthAnimationYawning");
   
	
	/// <summary>
	/// Runs once, before the type is first used, and registers every transition; a state's handlers
	/// come from the When chain called on it.
	/// </summary>
	static MouthStateMachine() 
	{
			
		// Idle states answer every idle event, including their own, which calls ChangeMouth again.
		// They also answer Open, Refusing, Agree, Hungry and Yawning, but not Close or Chewing.
		// ChangeMouth always receives the event, while ChangeMouthAnim receives one only for
		// Hungry.
		IdleHappy.When(eIdleHappy, (m, s, e) => { 
				MouthAnimationManager.ChangeMouth("MouthHappy", eIdleHappy);
				return IdleHappy;
			}).When(eIdleSerious, (m, s, e) => { 
				MouthAnimationManager.ChangeMouth("MouthSerious", eIdleSerious);
				return IdleSerious;
			}).When(eIdleSad, (m, s, e) => {
				MouthAnimationManager.ChangeMouth("MouthSad", eIdleSad);
				return IdleSad;
			}).When(eMouthAnimationOpen, (m,s,e) => {
				MouthAnimationManager.ChangeMouthAnim("MouthOpenEat");
				return MouthAnimationOpen;
			}).When(eMouthAnimationRefusing, (m,s,e) => {
				MouthAnimationManager.ChangeMouthAnim("MouthNo");
				return MouthAnimationRefusing;
			}).When(eMouthAnimationAgree, (m,s,e) => {
				MouthAnimationManager.ChangeMouthAnim("MouthAgree");
				return MouthAnimationAgree;
			}).When(eMouthAnimationHungry, (m,s,e) => {
				MouthAnimationManager.ChangeMouthAnim("MouthHungry", eMouthAnimationHungry);
				return MouthAnimationHungry;
			}).When(eMouthAnimationYawning, (m,s,e) => {
				MouthAnimationManager.ChangeMouthAnim("MouthYawn");
				return MouthAnimationYawning;
			});
			
			
		// Registers the same eight events as IdleHappy, each with the same target state and the
		// same animation call.
		IdleSerious.When(eIdleHappy, (m, s, e) => { 
				MouthAnimationManager.ChangeMouth("MouthHappy", eIdleHappy);
				return IdleHappy;
			}).When(eIdleSerious, (m, s, e) => { 
				MouthAnimationManager.ChangeMouth("MouthSerious", eIdleSerious);
				return IdleSerious;
			}).When(eIdleSad, (m, s, e) => {
				MouthAnimationManager.ChangeMouth("MouthSad", eIdleSad);
				return IdleSad;
			}).When(eMouthAnimationOpen, (m,s,e) => {
				MouthAnimationManager.ChangeMouthAnim("MouthOpenEat");
				return MouthAnimationOpen;
			}).When(eMouthAnimationRefusing, (m,s,e) => {
				MouthAnimationManager.ChangeMouthAnim("MouthNo");
				return MouthAnimationRefusing;
			}).When(eMouthAnimationAgree, (m,s,e) => {
				MouthAnimationManager.ChangeMouthAnim("MouthAgree");
				return MouthAnimationAgree;
			}).When(eMouthAnimationHungry, (m,s,e) => {
				MouthAnimationManager.ChangeMouthAnim("MouthHungry", eMouthAnimationHungry);
				return MouthAnimationHungry;
			}).When(eMouthAnimationYawning, (m,s,e) => {
				MouthAnimationManager.ChangeMouthAnim("MouthYawn");
				return MouthAnimationYawning;
			});

		// IdleSad registers no eIdleSad handler, so it answers seven events where the other two
		// idle states answer eight.
		IdleSad.When(eIdleHappy, (m, s, e) => { 
				MouthAnimationManager.ChangeMouth("MouthHappy", eIdleHappy);
				return IdleHappy;
			}).When(eIdleSerious, (m, s, e) => { 
				MouthAnimationManager.ChangeMouth("MouthSerious", eIdleSerious);
				return IdleSerious;
			}).When(eMouthAnimationOpen, (m,s,e) => {
				MouthAnimationManager.ChangeMouthAnim("MouthOpenEat");
				return MouthAnimationOpen;
			}).When(eMouthAnimationRefusing, (m,s,e) => {
				MouthAnimationManager.ChangeMouthAnim("MouthNo");
				return MouthAnimationRefusing;
			}).When(eMouthAnimationAgree, (m,s,e) => {
				MouthAnimationManager.ChangeMouthAnim("MouthAgree");
				return MouthAnimationAgree;
			}).When(eMouthAnimationHungry, (m,s,e) => {
				MouthAnimationManager.ChangeMouthAnim("MouthHungry", eMouthAnimationHungry);
				return MouthAnimationHungry;
			}).When(eMouthAnimationYawning, (m,s,e) => {
				MouthAnimationManager.ChangeMouthAnim("MouthYawn");
				return MouthAnimationYawning;
			});


		
		// MouthAnimation_Open 
		MouthAnimationOpen.When(eMouthAnimationClose, (m,s,e) => {
			// From the open mouth only Close and Chewing are registered. This is the only way into
			// either state, and any idle expression has to be reached afterwards from one of them.
			MouthAnimationManager.ChangeMouthAnim("MouthClose");
			return MouthAnimationClose;
		}).When(eMouthAnimationChewing, (m,s,e) => {
			MouthAnimationManager.ChangeMouthAnim("MouthChew");
			return MouthAnimationChewing;
		});
		
		
		// MouthAnimation_No
		MouthAnimationRefusing.When(eIdleSad, (m,s,e) => {
				// Refusing leaves only to one of the three idle states or to Hungry.
				MouthAnimationManager.ChangeMouth("MouthSad", eIdleSad);
				return IdleSad;
			}).When(eIdleSerious, (m,s,e) => {
				MouthAnimationManager.ChangeMouth("MouthSerious", eIdleSerious);
				return IdleSerious;
			}).When(eMouthAnimationHungry, (m,s,e) => {
				MouthAnimationManager.ChangeMouthAnim("MouthHungry", eMouthAnimationHungry);
				return MouthAnimationHungry;
			}).When(eIdleHappy, (m,s,e) => {
				MouthAnimationManager.ChangeMouth("MouthHappy", eIdleHappy);
				return IdleHappy;
			});
			
				
		// MouthAnimation_close
		MouthAnimationClose.When(eMouthAnimationHungry, (m,s,e) => {
				// Close accepts the same four exits as Refusing: Hungry and the three idle events.
				MouthAnimationManager.ChangeMouthAnim("MouthHungry", eMouthAnimationHungry);
				return MouthAnimationHungry;
			}) .When(eIdleSad, (m,s,e) => {
				MouthAnimationManager.ChangeMouth("MouthSad", eIdleSad);
				return IdleSad;
			}).When(eIdleSerious, (m,s,e) => {
				MouthAnimationManager.ChangeMouth("MouthSerious", eIdleSerious);
				return IdleSerious;
			}).When(eIdleHappy, (m,s,e) => {
				MouthAnimationManager.ChangeMouth("MouthHappy", eIdleHappy);
				return IdleHappy;
			});
		
		// Chewing
		MouthAnimationChewing.When(eMouthAnimationHungry, (m,s,e) => {
			// Chewing accepts the same four exits: Hungry and the three idle events.
			MouthAnimationManager.ChangeMouthAnim("MouthHungry", eMouthAnimationHungry);
			return MouthAnimationHungry;
		}) .When(eIdleSad, (m,s,e) => {
			MouthAnimationManager.ChangeMouth("MouthSad", eIdleSad);
			return IdleSad;
		}).When(eIdleSerious, (m,s,e) => {
			MouthAnimationManager.ChangeMouth("MouthSerious", eIdleSerious);
			return IdleSerious;
		}).When(eIdleHappy, (m,s,e) => {
			MouthAnimationManager.ChangeMouth("MouthHappy", eIdleHappy);
			return IdleHappy;
		});

        // Agree
        MouthAnimationAgree.When(eIdleSad, (m,s,e) => {
			// Agree has the same four exits: the three idle events and Hungry.
			MouthAnimationManager.ChangeMouth("MouthSad", eIdleSad);
			return IdleSad;
		}).When(eIdleSerious, (m,s,e) => {
			MouthAnimationManager.ChangeMouth("MouthSerious", eIdleSerious);
			return IdleSerious;
			
		}) .When(eMouthAnimationHungry, (m,s,e) => {
			MouthAnimationManager.ChangeMouthAnim("MouthHungry", eMouthAnimationHungry);
			return MouthAnimationHungry;
		})
		.When(eIdleHappy, (m,s,e) => {
			MouthAnimationManager.ChangeMouth("MouthHappy", eIdleHappy);
			return IdleHappy;
		});
		
		// Hungry
        MouthAnimationHungry.When(eIdleSad, (m,s,e) => {
			// Hungry has the widest set of exits: the three idle events plus Agree, Open, Hungry
			// and Yawning. Raising Hungry again calls ChangeMouthAnim again while staying in the
			// same state.
			MouthAnimationManager.ChangeMouth("MouthSad", eIdleSad);
			return IdleSad;
		}).When(eIdleSerious, (m,s,e) => {
			MouthAnimationManager.ChangeMouth("MouthSerious", eIdleSerious);
			return IdleSerious;
			
		}).When(eIdleHappy, (m,s,e) => {
			MouthAnimationManager.ChangeMouth("MouthHappy", eIdleHappy);
			return IdleHappy;
		}).When(eMouthAnimationAgree, (m,s,e) => {
			MouthAnimationManager.ChangeMouthAnim("MouthAgree");
			return MouthAnimationAgree;
		}).When(eMouthAnimationOpen, (m,s,e) => {
			MouthAnimationManager.ChangeMouthAnim("MouthOpenEat");
			return MouthAnimationOpen;
		}) .When(eMouthAnimationHungry, (m,s,e) => {
			MouthAnimationManager.ChangeMouthAnim("MouthHungry", eMouthAnimationHungry);
			return MouthAnimationHungry;
		}).When(eMouthAnimationYawning, (m,s,e) => {
			MouthAnimationManager.ChangeMouthAnim("MouthYawn");
			return MouthAnimationYawning;
		});
		
		// Yawning
		MouthAnimationYawning.When(eMouthAnimationHungry, (m,s,e) => {
			// Yawning has four exits: Hungry and the three idle events.
			MouthAnimationManager.ChangeMouthAnim("MouthHungry", eMouthAnimationHungry);
			return MouthAnimationHungry;
		}) .When(eIdleSad, (m,s,e) => {
			MouthAnimationManager.ChangeMouth("MouthSad", eIdleSad);
			return IdleSad;
		}).When(eIdleSerious, (m,s,e) => {
			MouthAnimationManager.ChangeMouth("MouthSerious", eIdleSerious);
			return IdleSerious;
		}).When(eIdleHappy, (m,s,e) => {
			MouthAnimationManager.ChangeMouth("MouthHappy", eIdleHappy);
			return IdleHappy;
		});
	}

	// Methods
	
	public void GoesIdleSad ()
	{
		// eIdleSad is registered on every state except MouthAnimationOpen and IdleSad itself.
		EventHappens (eIdleSad);
	}
	
	/// <summary>
	/// eIdleHappy is registered on every state except MouthAnimationOpen.
	/// </summary>
	public void GoesIdleHappy ()
	{
		EventHappens (eIdleHappy);
	}
	
	/// <summary>
	/// eIdleSerious is registered on every state except MouthAnimationOpen.
	/// </summary>
	public void GoesIdleSerious ()
	{
		EventHappens (eIdleSerious);
	}
	
	public void GoesIdle (Event ev)
	{
		// Passes on the caller's Event as given, instead of one of this class's private events.
		EventHappens (ev);
	}
	
	/// <summary>
	/// Close is registered only on MouthAnimationOpen.
	/// </summary>
	public void GoesMouthClosed ()
	{
		EventHappens (eMouthAnimationClose);
	}
	
	/// <summary>
	/// Open is registered on the three idle states and on Hungry.
	/// </summary>
	public void GoesMouthOpen ()
	{
		EventHappens (eMouthAnimationOpen);
	}
	
	/// <summary>
	/// Chewing, like Close, is registered only on MouthAnimationOpen.
	/// </summary>
	public void GoesMouthChewing ()
	{
		EventHappens (eMouthAnimationChewing);
	}
	
	/// <summary>
	/// Refusing is registered only on the three idle states.
	/// </summary>
	public void GoesMouthRefusing ()
	{
		EventHappens (eMouthAnimationRefusing);
	}
	
	/// <summary>
	/// Agree is registered on the three idle states and on Hungry.
	/// </summary>
	public void GoesMouthAgreeing ()
	{
		EventHappens (eMouthAnimationAgree);
	}
	
	/// <summary>
	/// Hungry is registered on every state except MouthAnimationOpen.
	/// </summary>
	public void GoesMouthHungry ()
	{
		EventHappens (eMouthAnimationHungry);
	}
	
	/// <summary>
	/// Yawning is registered on the three idle states and on Hungry.
	/// </summary>
	public void GoesMouthYawning ()
	{
		EventHappens (eMouthAnimationYawning);
	}
}
