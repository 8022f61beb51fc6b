using Talvovik.EntitySystem;
using UnityEngine;
using Xunit;

namespace Petogotchi.Tests
{
	public class StateMachineTests
	{
		public StateMachineTests()
		{
			EntitySystem.Clear();
			Engine.Reset();
		}

		/// <summary>The pet's mouth: its still sprite with MouthAnimationManager, and "MouthAnimatedSprite".</summary>
		static tk2dSprite Mouth()
		{
			tk2dSprite mouth = null;
			Engine.RegisterScene("Mouth", () => {
				new GameObject("MouthAnimatedSprite").AddComponent<tk2dAnimatedSprite>();
				GameObject still = new GameObject("MouthSprite");
				mouth = still.AddComponent<tk2dSprite>();
				still.AddComponent<MouthAnimationManager>();
			});
			Engine.LoadScene(0);
			return mouth;
		}

		[Fact]
		public void MachinesShareTheirStatesAndEachKeepsItsCurrentState()
		{
			tk2dSprite mouth = Mouth();
			MouthStateMachine a = new MouthStateMachine(MouthStateMachine.IdleHappy);
			MouthStateMachine b = new MouthStateMachine(MouthStateMachine.IdleHappy);

			// A transition back to the same state runs.
			mouth.spriteId = 0;
			a.GoesIdleHappy();
			Assert.Same(MouthStateMachine.IdleHappy, a.CurrentState);
			Assert.Equal(mouth.GetSpriteIdByName("MouthHappy"), mouth.spriteId);

			a.GoesMouthOpen();
			Assert.Same(MouthStateMachine.MouthAnimationOpen, a.CurrentState);
			Assert.Same(MouthStateMachine.IdleHappy, b.CurrentState);
			b.GoesIdleSad();
			Assert.Same(MouthStateMachine.IdleSad, b.CurrentState);
			Assert.Same(MouthStateMachine.MouthAnimationOpen, a.CurrentState);

			// The open mouth has no transition for an idle mood: the event is ignored.
			a.GoesIdleHappy();
			Assert.Same(MouthStateMachine.MouthAnimationOpen, a.CurrentState);
			a.GoesMouthChewing();
			Assert.Same(MouthStateMachine.MouthAnimationChewing, a.CurrentState);

			a.Reset();
			Assert.Same(MouthStateMachine.IdleHappy, a.CurrentState);
		}
	}
}
