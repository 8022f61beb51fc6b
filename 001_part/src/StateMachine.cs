using System.Collections.Generic;

/// <summary>
/// Base of the pet's state machines. States, events and transitions are statics of each machine
/// class, shared by all its instances; only the current state belongs to an instance.
/// </summary>
public class StateMachine<T> where T : StateMachine<T>
{
	public delegate void EnterHandler(T m, Event e, State s);
	public delegate void LeaveHandler(T m, State s, Event e);
	public delegate State Transition(T m, State s, Event e);

	public class Event
	{
		public string Name { get; private set; }

		public Event(string name)
		{
			Name = name;
		}
	}

	public class State
	{
		public string Name { get; private set; }
		internal EnterHandler enter;
		internal LeaveHandler leave;
		internal Dictionary<Event, Transition> transitions = new Dictionary<Event, Transition>();

		public State(string name, EnterHandler enter, LeaveHandler leave)
		{
			Name = name;
			this.enter = enter;
			this.leave = leave;
		}

		/// <summary>
		/// Registers what the event does in this state; returns this state so calls can be chained.
		/// </summary>
		public State When(Event e, Transition transition)
		{
			transitions[e] = transition;
			return this;
		}
	}

	private State initial;

	public State CurrentState { get; private set; }

	public StateMachine(State initial)
	{
		this.initial = initial;
		CurrentState = initial;
	}

	public void Reset()
	{
		CurrentState = initial;
	}

	/// <summary>
	/// Runs the current state's transition for the event, a transition back to the same state too;
	/// an event the current state has no transition for is ignored.
	/// </summary>
	protected void EventHappens(Event e)
	{
		Transition transition;
		if (!CurrentState.transitions.TryGetValue(e, out transition))
		{
			return;
		}
		State from = CurrentState;
		from.leave((T)this, from, e);
		CurrentState = transition((T)this, from, e);
		CurrentState.enter((T)this, e, CurrentState);
	}
}
