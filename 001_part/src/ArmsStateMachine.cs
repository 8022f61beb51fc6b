/// <summary>
/// Drives arm gestures as a state machine. Each public Goes method raises one event, and the
/// matching transition, registered in the static constructor, moves the arms through
/// BodyAnimationManager and returns the next state. Multi-step gestures form chains: each move is
/// handed the event that the returned state reacts to next, and GoesToChainedEvent raises such an
/// event. Refuse and positive reaction take two steps and yawn takes five, each ending with eIdle
/// back to Idle, while sleep hands on null and ends no chain. States and events are static, so all
/// instances share them.
/// </summary>
public class ArmsStateMachine : StateMachine<ArmsStateMachine> {
    #region "Constructors" (1)
    public ArmsStateMachine (State initial)
        : base(initial)
    {
    }
    #endregion
    #region "States" (11)
    /// <summary>
    /// These fields stay null until the static constructor assigns them.
    /// </summary>
    public static State Idle;
    public static State ArmsRefuseUp;
    public static State ArmsRefuseDown;
    public static State ArmsSleep;
    public static State ArmsPositiveReactionUp;
    public static State ArmsPositiveReactionDown;
    public static State ArmsYawnUp;
    public static State ArmsYawnScratchLeft1;
    public static State ArmsYawnScratchRight1;
    public static State ArmsYawnScratchLeft2;
    public static State ArmsYawnScratchRight2;
    #endregion
    #region "Events" (11)
    /// <summary>
    /// Each event carries the same name as the state it leads into, apart from eIdle, which leads
    /// back to Idle.
    /// </summary>
    static Event eIdle = new Event("Idle");
    static Event eArmsRefuseUp = new Event("ArmsRefuseUp");
    static Event eArmsRefuseDown = new Event("ArmsRefuseDown");
    static Event eArmsSleep = new Event("ArmsSleep");
    static Event eArmsPositiveReactionUp = new Event("ArmsPositiveReactionUp");
    static Event eArmsPositiveReactionDown = new Event("ArmsPositiveReactionDown");
    static Event eArmsYawnUp = new Event("ArmsYawnUp");
    static Event eArmsYawnScratchLeft1 = new Event("ArmsYawnScratchLeft1");
    static Event eArmsYawnScratchRight1 = new Event("ArmsYawnScratchRight1");
    static Event eArmsYawnScratchLeft2 = new Event("ArmsYawnScratchLeft2");
    static Event eArmsYawnScratchRight2 = new Event("ArmsYawnScratchRight2");
    #endregion
    #region "Initialize" (1)
    /// <summary>
    /// The states must be created before any When call, since each transition is registered on a
    /// State object. The lambdas read the state fields only when they run.
    /// </summary>
    static ArmsStateMachine() 
    {
        // States
        Idle = new State("Idle", ReportEnter, ReportLeave);
        ArmsRefuseUp = new State("ArmsRefuseUp", ReportEnter, ReportLeave);
        ArmsRefuseDown = new State("ArmsRefuseDown", ReportEnter, ReportLeave);
        ArmsSleep = new State("ArmsSleep", ReportEnter, ReportLeave);
        ArmsPositiveReactionUp = new State("ArmsPositiveReactionUp", ReportEnter, ReportLeave);
        ArmsPositiveReactionDown = new State("ArmsPositiveReactionDown", ReportEnter, ReportLeave);
        ArmsYawnUp = new State("ArmsYawnUp", ReportEnter, ReportLeave);
        ArmsYawnScratchLeft1 = new State("ArmsYawnScratchLeft1", ReportEnter, ReportLeave);
        ArmsYawnScratchRight1 = new State("ArmsYawnScratchRight1", ReportEnter, ReportLeave);
        ArmsYawnScratchLeft2 = new State("ArmsYawnScratchLeft2", ReportEnter, ReportLeave);
        ArmsYawnScratchRight2 = new State("ArmsYawnScratchRight2", ReportEnter, ReportLeave);

        // Transistions
        Idle.When(eArmsRefuseUp, (m, s, e) => {
            // Every gesture out of Idle first resets the arms to default, so the move starts from
            // the same pose.
            BodyAnimationManager.SetArmsToDefaultPosition();
            // eArmsRefuseDown is handed to the move, and it is the only event ArmsRefuseUp
            // registers a transition for, which continues the refuse chain.
            BodyAnimationManager.MoveHands(-0.1f, 0.6f, 0.45f, eArmsRefuseDown);
            return ArmsRefuseUp;
        });
        Idle.When(eArmsPositiveReactionUp, (m, s, e) => {
            BodyAnimationManager.SetArmsToDefaultPosition();
            BodyAnimationManager.MoveHands(0.45f, 1.35f, 0.45f, eArmsPositiveReactionDown);
            return ArmsPositiveReactionUp;
        });
        Idle.When(eArmsYawnUp, (m, s, e) => {
            BodyAnimationManager.SetArmsToDefaultPosition();
            // This starts the yawn with a one-hand move and hands on eArmsYawnScratchLeft1, the
            // event ArmsYawnUp reacts to.
            BodyAnimationManager.MoveOneHand(0, 0.35f, 0.6f, 0.45f, eArmsYawnScratchLeft1);
            return ArmsYawnUp;
        });
        Idle.When(eArmsSleep, (m, s, e) => {
            BodyAnimationManager.SetArmsToDefaultPosition();
            // Passing null hands on no follow-up event, so ArmsSleep holds until a Goes method
            // raises something.
            BodyAnimationManager.MoveHands(0f, -0.125f, 1f, null);
            return ArmsSleep;
        });
 

        ArmsRefuseUp.When(eArmsRefuseDown, (m, s, e) => {
            // Handing on eIdle lets ArmsRefuseDown return to Idle once this second step is
            // reached.
            BodyAnimationManager.MoveHands(0.1f, -1.55f, 0.25f, eIdle);
            return ArmsRefuseDown;
        });
 
        ArmsRefuseDown.When(eIdle, (m, s, e) => {
            BodyAnimationManager.SetArmsToDefaultPosition();
            return Idle;
        });

        // From ArmsSleep, positive reaction and yawn repeat the same setup as from Idle. No refuse
        // transition is registered here.
        ArmsSleep.When(eArmsPositiveReactionUp, (m, s, e) => {
            BodyAnimationManager.SetArmsToDefaultPosition();
            BodyAnimationManager.MoveHands(0.45f, 1.35f, 0.45f, eArmsPositiveReactionDown);
            return ArmsPositiveReactionUp;
        });
        ArmsSleep.When(eArmsYawnUp, (m, s, e) => {
            BodyAnimationManager.SetArmsToDefaultPosition();
            BodyAnimationManager.MoveOneHand(0, 0.35f, 0.6f, 0.45f, eArmsYawnScratchLeft1);
            return ArmsYawnUp;
        });

        // Leaving sleep for Idle resets the arms to default.
        ArmsSleep.When(eIdle, (m, s, e) => {
            BodyAnimationManager.SetArmsToDefaultPosition();
            return Idle;
        });

        ArmsPositiveReactionUp.When(eArmsPositiveReactionDown, (m, s, e) => {
            BodyAnimationManager.MoveHands(-0.25f, -1.35f, 0.395f, eIdle);
            return ArmsPositiveReactionDown;
        });

        // Besides the chained eIdle, ArmsPositiveReactionDown also accepts eArmsSleep and starts
        // the same sleep pose as Idle does.
        ArmsPositiveReactionDown.When(eArmsSleep, (m, s, e) => {
            BodyAnimationManager.SetArmsToDefaultPosition();
            BodyAnimationManager.MoveHands(0f, -0.125f, 1f, null);
            return ArmsSleep;
        });

        ArmsPositiveReactionDown.When(eIdle, (m, s, e) => {
            BodyAnimationManager.SetArmsToDefaultPosition();
            return Idle;
        });

        // The yawn chain runs Left1, Right1, Left2, Right2. Each step alternates the sign of the
        // second argument, 0.35 and -0.35, and hands on the event for the next step.
        ArmsYawnUp.When(eArmsYawnScratchLeft1, (m, s, e) => {
            BodyAnimationManager.MoveOneHand(0, -0.35f, 0f, 0.35f, eArmsYawnScratchRight1);
            return ArmsYawnScratchLeft1;
        });

        ArmsYawnScratchLeft1.When(eArmsYawnScratchRight1, (m, s, e) => {
            BodyAnimationManager.MoveOneHand(0, 0.35f, 0f, 0.35f, eArmsYawnScratchLeft2);
            return ArmsYawnScratchRight1;
        });

        ArmsYawnScratchRight1.When(eArmsYawnScratchLeft2, (m, s, e) => {
            BodyAnimationManager.MoveOneHand(0, -0.35f, 0f, 0.35f, eArmsYawnScratchRight2);
            return ArmsYawnScratchLeft2;
        });

        ArmsYawnScratchLeft2.When(eArmsYawnScratchRight2, (m, s, e) => {
            // The last scratch hands on eIdle, so ArmsYawnScratchRight2 closes the chain back to
            // Idle.
            BodyAnimationManager.MoveOneHand(0, 0.35f, 0f, 0.35f, eIdle);
            return ArmsYawnScratchRight2;
        });

        // Like the positive reaction, the final yawn state also accepts eArmsSleep.
        ArmsYawnScratchRight2.When(eArmsSleep, (m, s, e) => {
            BodyAnimationManager.SetArmsToDefaultPosition();
            BodyAnimationManager.MoveHands(0f, -0.125f, 1f, null);
            return ArmsSleep;
        });

        ArmsYawnScratchRight2.When(eIdle, (m, s, e) => {
            BodyAnimationManager.SetArmsToDefaultPosition();
            return Idle;
        });
    }
    #endregion
    #region "Reporting" (2)
    /// <summary>
    /// ReportEnter and ReportLeave are empty hooks given to every state. Enter takes the event
    /// before the state, and leave takes the state before the event.
    /// </summary>
    public static void ReportEnter(ArmsStateMachine m, Event e, State state) 
    {
    }
    public static void ReportLeave(ArmsStateMachine m, State state, Event e) 
    {
    }
    #endregion
    #region Actions

    /// <summary>
    /// The Goes methods only raise the first event of a gesture. The later steps depend on the
    /// chained events handed to BodyAnimationManager.
    /// </summary>
    public void GoesIdle()
    {
        EventHappens(eIdle);
    }

    public void GoesArmsRefuse()
    {
        EventHappens(eArmsRefuseUp);
    }

    public void GoesArmsPositiveReaction()
    {
        EventHappens(eArmsPositiveReactionUp);
    }

    public void GoesArmsSleep()
    {
        EventHappens(eArmsSleep);
    }

    public void GoesArmsYawn()
    {
        EventHappens(eArmsYawnUp);
    }

    /// <summary>
    /// This raises any event it is given, such as the follow-up events passed to MoveHands and
    /// MoveOneHand.
    /// </summary>
    public void GoesToChainedEvent(Event chainedEvent)
    {
        EventHappens(chainedEvent);
    }
    #endregion
}
