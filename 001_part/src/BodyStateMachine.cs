/// <summary>
/// Tracks whether the body is dirty using two states. Every transition sets BodyAnimationManager's
/// dirtiness to match the state it returns: true for Dirty and false for Idle. GoesDirty and
/// GoesIdle each raise one of the two events.
/// </summary>
public class BodyStateMachine : StateMachine<BodyStateMachine> {
    #region "Constructors" (1)
    public BodyStateMachine (State initial)
        : base(initial)
    {
    }
    #endregion
    #region "States" (2)
    public static State Idle;
    public static State Dirty;
    #endregion
    #region "Events" (2)
    static Event eIdle = new Event("Idle");
    static Event eDirty = new Event("Dirty");
    #endregion
    #region "Initialize" (1)
    static BodyStateMachine() 
    {
        // States
        Idle = new State("Idle", ReportEnter, ReportLeave);
        Dirty = new State("Dirty", ReportEnter, ReportLeave);


        // Transistions
        Idle.When(eIdle, (m, s, e) => {
            // Idle also reacts to eIdle, staying in Idle and clearing dirtiness again.
            BodyAnimationManager.SetDirtiness(false);
            return Idle;
        });
        Idle.When(eDirty, (m, s, e) => {
            BodyAnimationManager.SetDirtiness(true);
            return Dirty;
        });

        // Dirty registers only eIdle, so raising eDirty again has no transition here.
        Dirty.When(eIdle, (m, s, e) => {
            BodyAnimationManager.SetDirtiness(false);
            return Idle;
        });
    }
    #endregion
    #region "Reporting" (2)
    /// <summary>
    /// Empty hooks passed to both states. Enter and leave take the event and state in opposite
    /// order.
    /// </summary>
    public static void ReportEnter(BodyStateMachine m, Event e, State state) 
    {
    }
    public static void ReportLeave(BodyStateMachine m, State state, Event e) 
    {
    }
    #endregion
    #region Actions

    public void GoesIdle()
    {
        EventHappens(eIdle);
    }

	public void GoesDirty()
	{
		EventHappens(eDirty);
	}

    #endregion
}
