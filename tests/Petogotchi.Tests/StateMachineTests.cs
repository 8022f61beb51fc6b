/*
 * Tests exercise the mouth, eyes, arms and body state machines. The first test uses two bare mouth
 * machines over a hand-built scene; the others use the machines StateMachinesManager drives in a
 * started game. States are shared static objects, compared with Assert.Same, while each machine
 * keeps its own current state. Stat changes and presses switch states at once, and Player.Wait
 * lets animations run out.
 */
using System.IO;
using Talvovik.EntitySystem;
using Petogotchi.Example;
using UnityEngine;
using Xunit;

namespace Petogotchi.Tests
{
	public class StateMachineTests
	{
		readonly string DataFolder = Directory.CreateTempSubdirectory().FullName;

		public StateMachineTests()
		{
			EntitySystem.Clear();
			Engine.Reset();
			Application.persistentDataPath = DataFolder;
		}

		/// <summary>The pet's mouth: its still sprite with MouthAnimationManager, and "MouthAnimatedSprite".</summary>
		static tk2dSprite Mouth()
		{
			// This is set only inside the scene builder, so it comes back non-null only because
			// LoadScene runs that builder before returning.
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
			// This checks that the transition back to IdleHappy set the MouthHappy sprite.
			Assert.Equal(mouth.GetSpriteIdByName("MouthHappy"), mouth.spriteId);

			a.GoesMouthOpen();
			Assert.Same(MouthStateMachine.MouthAnimationOpen, a.CurrentState);
			// b was built with the same start state, but a's transition does not move it, and b's
			// later change leaves a alone.
			Assert.Same(MouthStateMachine.IdleHappy, b.CurrentState);
			b.GoesIdleSad();
			Assert.Same(MouthStateMachine.IdleSad, b.CurrentState);
			Assert.Same(MouthStateMachine.MouthAnimationOpen, a.CurrentState);

			// The open mouth has no transition for an idle mood: the event is ignored.
			a.GoesIdleHappy();
			Assert.Same(MouthStateMachine.MouthAnimationOpen, a.CurrentState);
			a.GoesMouthChewing();
			Assert.Same(MouthStateMachine.MouthAnimationChewing, a.CurrentState);

			// Reset puts a back in IdleHappy, the state it was built with.
			a.Reset();
			Assert.Same(MouthStateMachine.IdleHappy, a.CurrentState);
		}

		[Fact]
		public void ThePetsMoodsAndStatsDriveItsMachines()
		{
			Player player = new Player(DataFolder);
			player.Start();
			player.Wait(1);

			// Full of energy, the pet refuses to sleep; it plays the refusal, then rests again.
			player.Execute("press SetSleepOrWakeUp");
			Assert.Equal(StateMachinesManager.Moods.EATREFUSE, StateMachinesManager.currentMood);
			Assert.Same(MouthStateMachine.MouthAnimationRefusing, StateMachinesManager.mouthsm.CurrentState);
			Assert.True(StateMachinesManager.IsAnyAnimationPlaying());
			// Waiting 2 lets the refusal play out, after which the mouth is back in IdleHappy.
			player.Wait(2);
			Assert.False(StateMachinesManager.IsAnyAnimationPlaying());
			Assert.Same(MouthStateMachine.IdleHappy, StateMachinesManager.mouthsm.CurrentState);

			// With Energy at 50 the same press puts the pet to sleep, with eyes closed and arms
			// asleep. A second press wakes it to HAPPY with eyes and arms idle.
			TalvovikManager.Instance.attributes["Energy"].Value = 50;
			player.Execute("press SetSleepOrWakeUp");
			Assert.Equal(StateMachinesManager.Moods.SLEEP, StateMachinesManager.currentMood);
			Assert.Same(EyesStateMachine.EyesClosed, StateMachinesManager.eyesm.CurrentState);
			Assert.Same(ArmsStateMachine.ArmsSleep, StateMachinesManager.armsm.CurrentState);
			player.Execute("press SetSleepOrWakeUp");
			Assert.Equal(StateMachinesManager.Moods.HAPPY, StateMachinesManager.currentMood);
			Assert.Same(EyesStateMachine.Idle, StateMachinesManager.eyesm.CurrentState);
			Assert.Same(ArmsStateMachine.Idle, StateMachinesManager.armsm.CurrentState);

			// No wait follows these changes: setting the stat value alone moves the body to Dirty.
			// Food at 5 alone moves the mood to HUNGRY and the mouth to its hungry animation.
			TalvovikManager.Instance.attributes["Dirtiness"].Value = 1;
			Assert.Same(BodyStateMachine.Dirty, StateMachinesManager.petsm.CurrentState);
			TalvovikManager.Instance.attributes["Food"].Value = 5;
			Assert.Equal(StateMachinesManager.Moods.HUNGRY, StateMachinesManager.currentMood);
			Assert.Same(MouthStateMachine.MouthAnimationHungry, StateMachinesManager.mouthsm.CurrentState);
		}

		[Fact]
		public void SleepDuringAStrokesReactionLowersTheArmsForTheWholeMoveAndKeepsThemAsleep()
		{
			Player player = new Player(DataFolder);
			player.Start();
			player.Wait(1);
			TalvovikManager.Instance.attributes["Energy"].Value = 50;
			player.Execute("touch Pet 0.5");
			// The loop waits in steps of 0.01, at most 60 of them, until the stroke's reaction
			// reaches its arms-down move. The extra 0.2 puts the test partway into that move.
			for (int i = 0; i < 60 && StateMachinesManager.armsm.CurrentState != ArmsStateMachine.ArmsPositiveReactionDown; i++)
				player.Wait(0.01f);
			player.Wait(0.2f);
			// Setting the Sleeping stat directly in the middle of the move switches the arms to
			// ArmsSleep at once.
			EntitySystem.FindEntity("Stats/Attributes/Energy/Sleeping").Get<Talvovik.Mechanics.IStat>().Value = 1;
			Assert.Same(ArmsStateMachine.ArmsSleep, StateMachinesManager.armsm.CurrentState);

			// Back at rest first, the hands then go down 0.125 a second for the move's whole second.
			for (int i = 0; i < 10 && BodyAnimationManager.returningOriginalPosition; i++)
				player.Wait(0.01f);
			Transform hand = GameObject.Find("LeftHandSprite").transform;
			float rest = hand.position.y;
			// Waiting 2 outlasts the move, so the full drop has happened; the 0.12 to 0.135 range
			// allows for frame steps.
			player.Wait(2);
			Assert.InRange(rest - hand.position.y, 0.12f, 0.135f);
			Assert.Same(ArmsStateMachine.ArmsSleep, StateMachinesManager.armsm.CurrentState);
		}
	}
}
