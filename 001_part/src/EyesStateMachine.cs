/*
 * Drives a character's eye animations through a small state machine in which each state has a
 * matching event. The static constructor builds the events and wires each state's transitions with
 * When. Each handler receives the machine, the current state and the event, plays an animation
 * through EyesAnimationManager.ChangeEyefoldsAnim and returns the next state. The public Goes and
 * Plays methods are the entry points, and each fires one event through EventHappens.
 */
using JsonFx.Json;
using UnityEngine;

public class EyesStateMachine : StateMachine<EyesStateMachine> {
/// <summary>
/// Takes the starting state from the caller; any of the static State fields below can serve.
/// </summary>
public EyesStateMachine(StateMachine<EyesStateMachine>.State initial) : base(initial) { }

/// <summary>
/// States are static and shared by every EyesStateMachine instance, so the transitions wired onto
/// them in the static constructor apply to all machines. Static field initializers run before the
/// static constructor body, so these states already exist when When is called on them.
/// </summary>
public static  StateMachine<EyesStateMachine>.State  Idle = new StateMachine<EyesStateMachine>.State ("Idle", ReportEnter, ReportLeave);
public static  StateMachine<EyesStateMachine>.State  EyesClosed = new StateMachine<EyesStateMachine>.State ("EyesClosed", ReportEnter, ReportLeave);
public static  StateMachine<EyesStateMachine>.State  EyesTired = new StateMachine<EyesStateMachine>.State ("EyesTired", ReportEnter, ReportLeave);
public static  StateMachine<EyesStateMachine>.State  EyesSleepy = new StateMachine<EyesStateMachine>.State ("EyesSleepy", ReportEnter, ReportLeave);
public static  StateMachine<EyesStateMachine>.State  EyesClosedHappy = new StateMachine<EyesStateMachine>.State ("EyesClosedHappy", ReportEnter, ReportLeave);
public static  StateMachine<EyesStateMachine>.State  EyesAnimationAgree = new StateMachine<EyesStateMachine>.State ("EyesAnimationAgree", ReportEnter, ReportLeave);
public static  StateMachine<EyesStateMachine>.State  EyesAnimationWink = new StateMachine<EyesStateMachine>.State ("EyesAnimationWink", ReportEnter, ReportLeave);
static EyesStateMachine() {
// The event fields have no initializers, so they must be created here before the When calls below;
// otherwise those calls would register null events.
eIdle = new Event ("Idle");
eEyesClosed = new Event ("EyesClosed");
eEyesTired = new Event ("EyesTired");
eEyesSleepy = new Event ("EyesSleepy");
eEyesClosedHappy = new Event ("EyesClosedHappy");
eEyesAnimationAgree = new Event ("EyesAnimationAgree");
eEyesAnimationWink = new Event ("EyesAnimationWink");
// From Idle, the closed, tired and happy-closed events move to their matching state.
Idle
		.When (eEyesClosed, (m, s, e) => {
EyesAnimationManager.ChangeEyefoldsAnim ("Sleep",2);
			return EyesClosed;
		})
		.When (eEyesTired, (m, s, e) => {
EyesAnimationManager.ChangeEyefoldsAnim ("EyesTired",2);
			return EyesTired;
		})
		.When (eEyesClosedHappy, (m, s, e) => {
EyesAnimationManager.ChangeEyefoldsAnim ("EyesClosedHappy",2);
			return EyesClosedHappy;
		})
		.When (eEyesAnimationWink, (m, s, e) => {
// Wink and agree only play an animation and then return Idle, so the machine stays where it was.
EyesAnimationManager.ChangeEyefoldsAnim ("Wink",2);
			return Idle;
		})
		.When (eEyesAnimationAgree, (m, s, e) => {
EyesAnimationManager.ChangeEyefoldsAnim ("EyesAgree",2);
			return Idle;
		})
;
// EyesClosed has handlers only for idle and tired: the eyes either reopen to Idle or go straight
// to EyesTired.
EyesClosed
		.When (eIdle, (m, s, e) => {
EyesAnimationManager.ChangeEyefoldsAnim ("Idle",2);
			return Idle;
		})
		.When (eEyesTired, (m, s, e) => {
EyesAnimationManager.ChangeEyefoldsAnim ("EyesTired",2);
			return EyesTired;
		})
;
// EyesTired answers its own event, so asking for tired again replays the EyesTired animation.
// Agree and sleepy also return EyesTired, so they play over tired eyes without leaving that state.
// No transition of this machine ever enters EyesSleepy.
EyesTired
		.When (eEyesAnimationAgree, (m, s, e) => {
EyesAnimationManager.ChangeEyefoldsAnim ("EyesAgree",eEyesTired);
			return EyesTired;
		})
		.When (eIdle, (m, s, e) => {
EyesAnimationManager.ChangeEyefoldsAnim ("Idle",2);
			return Idle;
		})
		.When (eEyesClosedHappy, (m, s, e) => {
EyesAnimationManager.ChangeEyefoldsAnim ("EyesClosedHappy",eEyesTired);
			return EyesClosedHappy;
		})
		.When (eEyesTired, (m, s, e) => {
EyesAnimationManager.ChangeEyefoldsAnim ("EyesTired",2);
			return EyesTired;
		})
		.When (eEyesSleepy, (m, s, e) => {
EyesAnimationManager.ChangeEyefoldsAnim ("EyesSleepy",eEyesTired);
			return EyesTired;
		})
		.When (eEyesClosed, (m, s, e) => {
EyesAnimationManager.ChangeEyefoldsAnim ("Sleep",2);
			return EyesClosed;
		})
;
// EyesClosedHappy can reopen to Idle, replay its own animation, or move to EyesTired; it has no
// handler for the closed event.
EyesClosedHappy
		.When (eIdle, (m, s, e) => {
EyesAnimationManager.ChangeEyefoldsAnim ("Idle",2);
			return Idle;
		})
		.When (eEyesClosedHappy, (m, s, e) => {
EyesAnimationManager.ChangeEyefoldsAnim ("EyesClosedHappy",2);
			return EyesClosedHappy;
		})
		.When (eEyesTired, (m, s, e) => {
EyesAnimationManager.ChangeEyefoldsAnim ("EyesTired",2);
			return EyesTired;
		})
;
}

private static  StateMachine<EyesStateMachine>.Event eIdle;
private static  StateMachine<EyesStateMachine>.Event eEyesClosed;
private static  StateMachine<EyesStateMachine>.Event eEyesTired;
private static  StateMachine<EyesStateMachine>.Event eEyesSleepy;
private static  StateMachine<EyesStateMachine>.Event eEyesClosedHappy;
private static  StateMachine<EyesStateMachine>.Event eEyesAnimationAgree;
private static  StateMachine<EyesStateMachine>.Event eEyesAnimationWink;
/// <summary>
/// Both hooks are empty. Enter takes the event before the state, while leave takes the state before
/// the event.
/// </summary>
public static void ReportEnter(EyesStateMachine m, StateMachine<EyesStateMachine>.Event e, StateMachine<EyesStateMachine>.State state) {}
public static void ReportLeave(EyesStateMachine m, StateMachine<EyesStateMachine>.State state, StateMachine<EyesStateMachine>.Event e) {}

/// <summary>
/// Whether a wrapper changes state depends on the current state's handlers. For example, PlaysWink
/// while in Idle plays Wink and leaves the machine in Idle, and PlaysSleepy is only handled while
/// in EyesTired.
/// </summary>
public void  GoesIdle () {  EventHappens (eIdle); }
/// <summary>
/// Fires whatever event it is given, so a caller holding an event can raise it without a named
/// wrapper.
/// </summary>
public void  GoesBase (StateMachine<EyesStateMachine>.Event eve) {  EventHappens (eve); }
public void  GoesEyesClosed () {  EventHappens (eEyesClosed); }
public void  GoesEyesClosedHappy () {  EventHappens (eEyesClosedHappy); }
public void  GoesEyesTired () {  EventHappens (eEyesTired); }
public void  PlaysWink () {  EventHappens (eEyesAnimationWink); }
public void  PlaysAgree () {  EventHappens (eEyesAnimationAgree); }
public void  PlaysSleepy () {  EventHappens (eEyesSleepy); }
}
