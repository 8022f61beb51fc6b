/*
 * Plays the pet's care loop in MainScene through scripted Player input: the HUD, rooms, feeding,
 * potions, cleaning and poo, the ball, sleep, petting, tiredness, the options and the back key.
 * Play starts a Player on a save folder, a fresh temporary one unless one is passed. A test that
 * reuses its folder sees its own saved state after a quit and restart. Setting a stat's last
 * update time back before Start makes the game catch up that much time away. Each test clears the
 * entity store first.
 */
using System;
using System.IO;
using Petogotchi.Example;
using Talvovik.EntitySystem;
using Talvovik.Mechanics;
using UnityEngine;
using Xunit;

using static Petogotchi.Tests.SceneTests;

namespace Petogotchi.Tests
{
	public class PetCareTests
	{
		public PetCareTests()
		{
			EntitySystem.Clear();
		}

		/// <summary>A started game in MainScene; the stats' last updates are set back that many hours first.</summary>
		static Player Play(string folder = null, string stat = null, double hoursAway = 0)
		{
			Player p = new Player(folder ?? Directory.CreateTempSubdirectory().FullName);
			// The time is stored as DateTime.ToBinary text under the stat's name plus
			// LastUpdateTime, before Start reads it.
			if (stat != null)
				PlayerPrefs.SetString(stat + "LastUpdateTime", DateTime.Now.AddHours(-hoursAway).ToBinary().ToString());
			p.Start();
			p.Wait(1);
			return p;
		}

		static void Run(Player p, params string[] lines)
		{
			foreach (string line in lines)
				p.Execute(line);
		}

		static PetogotchiAttributesManager Pet() { return GameObject.Find("Pet").GetComponent<PetogotchiAttributesManager>(); }
		static IStat Stat(string name) { return TalvovikManager.Instance.attributes[name]; }
		static IEntity Entity(string path) { return EntitySystem.FindEntity(path); }
		static bool IconIs(string icon, string sprite)
		{
			tk2dSprite s = GameObject.Find(icon).GetComponent<tk2dSprite>();
			return s.spriteId == s.GetSpriteIdByName(sprite);
		}

		[Fact]
		public void TheHudShowsTheStatsAndTimeAwayIsCaughtUpAtTheStart()
		{
			Play();
			Assert.Equal("80", Text("HungerText"));
			Assert.True(IconIs("HungerSprite", "IconHungryGreen"));
			// Three hours without food bring Food from 80 down into the range 1 to 35, and the
			// icon turns red.
			Play(null, "Food", 3);
			Assert.Equal(Stat("Food").Value.ToString(), Text("HungerText"));
			Assert.InRange(Stat("Food").Value, 1, 35);
			Assert.True(IconIs("HungerSprite", "IconHungryRed"));
		}

		[Fact]
		public void RoomsChangeTitleAndObjectAndTheRoomIsRemembered()
		{
			string folder = Directory.CreateTempSubdirectory().FullName;
			Player p = Play(folder);
			// One step back from the starting room is the Bedroom, and one step forward is the
			// Kitchen, where the food object appears.
			Run(p, "press DecreaseRoom", "wait 0.5");
			Assert.Equal("Bedroom", Text("RoomText"));
			Run(p, "press IncreaseRoom", "press IncreaseRoom", "wait 0.5");
			Assert.Equal("Kitchen", Text("RoomText"));
			Assert.NotNull(GameObject.Find("InteractuableFood"));
			Run(p, "quit");
			// The entities are cleared so that the restart rebuilds them from the save in the
			// folder alone.
			EntitySystem.Clear();
			Play(folder);
			Assert.Equal("Kitchen", Text("RoomText"));
		}

		[Fact]
		public void FoodChosenAndDroppedOnThePetIsEatenAndRefusedWhenFull()
		{
			Player p = Play();
			int coins = Stat("Coins").Value;
			Run(p, "press IncreaseRoom", "press SetNextInteractuableFood", "wait 0.5");
			Assert.Equal("Cake", Text("ObjectNameText"));
			// Stepping back from Cake returns to the apple, and dropping it on the pet starts the
			// chewing.
			Run(p, "press SetPreviousInteractuableFood", "wait 0.5", "drag InteractuableFood Pet");
			Assert.Equal("MouthAnimationChewing", StateMachinesManager.mouthsm.CurrentState.Name);
			p.Wait(3);
			Assert.Equal(100, Stat("Food").Value);
			Assert.Equal(coins + 5, Stat("Coins").Value);
			// Eating one apple gives Food 100 and 5 coins, and leaves 2 of the 3 apples.
			Assert.Equal(2, Entity("Stats/Inventory/Kitchen/Food/Apple").Get<IStat>().Value);
			Assert.Equal("x2", Text("QuantityText"));

			Run(p, "drag InteractuableFood Pet");
			// With Food at 100 the pet refuses, and no apple is used.
			Assert.Equal("MouthAnimationRefusing", StateMachinesManager.mouthsm.CurrentState.Name);
			p.Wait(3);
			Assert.Equal(2, Entity("Stats/Inventory/Kitchen/Food/Apple").Get<IStat>().Value);
			Assert.Equal("IdleHappy", StateMachinesManager.mouthsm.CurrentState.Name);
		}

		[Fact]
		public void PotionsDroppedOnThePetRaiseHealthUntilNoneIsLeft()
		{
			Player p = Play();
			Stat("Health").Value = 50;
			Run(p, "press DecreaseRoom", "press DecreaseRoom", "wait 0.5", "drag InteractuablePotion Pet", "wait 3");
			// Each potion gives 30 health: 50 to 80, then 80 to 100, where it stops.
			Assert.Equal(80, Stat("Health").Value);
			Assert.Equal(1, Entity("Stats/Inventory/Bathroom/Potions/Potion1").Get<IStat>().Value);
			Run(p, "drag InteractuablePotion Pet", "wait 3");
			Assert.Equal(100, Stat("Health").Value);
			// Using the last potion removes its inventory entry and the potion object.
			Assert.Null(Entity("Stats/Inventory/Bathroom/Potions/Potion1"));
			Assert.Null(GameObject.Find("InteractuablePotion"));
		}

		[Fact]
		public void PooComesWithTimeTheSpongeCleansThePetForGoodAndTappingThePooPays()
		{
			string folder = Directory.CreateTempSubdirectory().FullName;
			Player p = Play(folder, "Dirtiness", 5);
			// Five hours back on Dirtiness leave one dropping and a dirty pet.
			Assert.Equal(1, Stat("Poo").Value);
			Assert.Equal("Dirty", StateMachinesManager.petsm.CurrentState.Name);
			int coins = Stat("Coins").Value;
			Run(p, "press IncreaseRoom", "press IncreaseRoom", "wait 0.5", "press StartCleaning", "wait 0.5", "drag InteractuableSponge Pet 2", "wait 1");
			Assert.Equal(0, Stat("Dirtiness").Value);
			Assert.Equal(coins + 5, Stat("Coins").Value);
			Assert.Equal("Idle", StateMachinesManager.petsm.CurrentState.Name);

			// A restart brings the dropping back and leaves the cleaned pet clean.
			Run(p, "quit");
			EntitySystem.Clear();
			p = Play(folder);
			Assert.Equal(0, Stat("Dirtiness").Value);
			Assert.Equal("Idle", StateMachinesManager.petsm.CurrentState.Name);
			Run(p, "tap InteractuablePoo", "wait 0.5");
			Assert.Equal(0, Stat("Poo").Value);
			// Tapping the dropping pays 2 more, so the total gain is 5 for cleaning plus 2, which
			// makes 7.
			Assert.Equal(coins + 7, Stat("Coins").Value);
			Assert.Null(GameObject.Find("InteractuablePoo"));

			// Scrubbing the clean pet stores no cleaning for later: dirty again, it stays dirty.
			Run(p, "press StartCleaning", "wait 0.5", "drag InteractuableSponge Pet 2", "wait 1");
			Stat("Dirtiness").Value = 1;
			p.Wait(0.5f);
			Assert.Equal(1, Stat("Dirtiness").Value);
		}

		[Fact]
		public void AThrownBallBouncesForHappinessAndEnoughBouncesPayPlay()
		{
			Player p = Play();
			int coins = Stat("Coins").Value;
			Run(p, "drag InteractuableBall RoomText", "wait 5");
			Assert.Equal(100, Stat("Happiness").Value);
			Assert.Equal(95, Stat("Energy").Value);
			Assert.Equal(coins + 5, Stat("Coins").Value);
			// The ball comes to rest and the eyes stop following it.
			p.Wait(1);
			Assert.False(EyesAnimationManager.look);
		}

		[Fact]
		public void EnergyRecoversWhileAsleepAndPaysSleep()
		{
			Player p = Play();
			Stat("Energy").Value = 40;
			Run(p, "press DecreaseRoom", "wait 0.5");
			Run(p, "press SetSleepOrWakeUp", "wait 0.5", "pause");
			// While the pet is asleep, the Sleeping stat under Energy is 1 and the button offers
			// WakeUp.
			Assert.Equal(1, Entity("Stats/Attributes/Energy/Sleeping").Get<IStat>().Value);
			Assert.Equal("WakeUp", GameObject.Find("ButtonSleep").GetComponent<UIStateToggleBtn>().StateName);
			// An hour is set back while the game is paused, so resuming catches up one hour of
			// sleep: Energy goes from 40 to 90, plus 5 coins.
			PlayerPrefs.SetString("EnergyLastUpdateTime", DateTime.Now.AddHours(-1).ToBinary().ToString());
			int coins = Stat("Coins").Value;
			Run(p, "resume", "wait 0.5");
			Assert.Equal(90, Stat("Energy").Value);
			Assert.Equal(coins + 5, Stat("Coins").Value);
			Run(p, "press SetSleepOrWakeUp", "wait 0.5");
			Assert.False(Pet().sleep);
		}

		[Fact]
		public void HoldingATouchOnThePetRaisesHappiness()
		{
			Player p = Play();
			// Holding the touch for 0.5 s makes the mouth agree, and after 2 s Happiness has gone
			// from 80 to 81.
			Run(p, "touch Pet 0.5");
			Assert.Equal("MouthAnimationAgree", StateMachinesManager.mouthsm.CurrentState.Name);
			Run(p, "wait 2");
			Assert.Equal(81, Stat("Happiness").Value);
		}

		[Fact]
		public void ATiredPetYawns()
		{
			Play();
			Stat("Energy").Value = 10;
			// No wait is needed: setting Energy to 10 switches the mouth, eyes and arms to the
			// tired states at once.
			Assert.Equal("MouthAnimationYawning", StateMachinesManager.mouthsm.CurrentState.Name);
			Assert.Equal("EyesTired", StateMachinesManager.eyesm.CurrentState.Name);
			Assert.Equal("ArmsYawnUp", StateMachinesManager.armsm.CurrentState.Name);
		}

		[Fact]
		public void OptionsTurnSoundAndNotificationsOffAndPauseSchedulesNotifications()
		{
			TextWriter console = Console.Out;
			StringWriter log = new StringWriter();
			Player p = Play();
			Run(p, "press EnableOrDisableSound", "press EnableOrDisableNotifications");
			Assert.Equal(0, Stat("SoundEnabled").Value);
			Assert.Equal(0, Stat("NotificationEnabled").Value);
			Assert.Equal(0f, SoundPlayer.AudioVolume);
			// Console output is captured only around pause, where the scheduled notifications are
			// written; finally restores the real writer even if pause throws.
			Console.SetOut(log);
			try
			{
				Run(p, "pause");
			}
			finally
			{
				Console.SetOut(console);
			}
			Assert.Contains("Your pet is hungry: Peto:63086400:hunger", log.ToString());
			Run(p, "resume", "press EnableOrDisableSound");
			Assert.Equal(1, Stat("SoundEnabled").Value);
			// Turning sound back on sets the volume back to 1.
			Assert.Equal(1f, SoundPlayer.AudioVolume);
		}

		[Fact]
		public void TheBackKeyClosesThePopUpThenAsksToQuit()
		{
			Player p = Play();
			// A pop-up is open at the start, and the first Escape closes it instead of asking to
			// quit.
			Assert.NotNull(GameObject.Find("PopUpContainer(Clone)"));
			Run(p, "key Escape", "wait 0.5");
			Assert.Null(GameObject.Find("PopUpContainer(Clone)"));
			Run(p, "key Escape", "wait 0.5");
			Assert.Equal("Do you want to quit?", Text("DialogContentTypeA(Clone)/TitleText"));
			Run(p, "press ButtonYes", "wait 0.5");
			Assert.True(Engine.hasQuit);
		}
	}
}
