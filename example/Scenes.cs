// The game's scenes: each method creates the scene's objects, components and Inspector references.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Petogotchi.Example
{
	public static class Scenes
	{
		/// <summary>Build index 0: loads the data, then goes on to MainScene.</summary>
		public static void Loader()
		{
			TalvovikManager talvovik = Talvovik().GetComponent<TalvovikManager>();
			// NetClient's Inspector reference to Talvovik holds only in Talvovik's own scene; it is kept from here on.
			NetClient net = new GameObject("NetClient").AddComponent<RequestManager>().gameObject.AddComponent<NetClient>();
			net.talvovik = talvovik;
			// The Inspector's server address, else the code's default.
			net.serverURL = Environment.GetEnvironmentVariable("PETOGOTCHI_SERVER_URL") ?? net.serverURL;
			new GameObject("VersionUpdater").AddComponent<VersionUpdater>().Version = "1.0";
			AdvertisementManager ads = new GameObject("AdvertisementManager").AddComponent<AdvertisementManager>();
			ads.chartBoostLocations = new List<string> { "SocialScroller", "LikersScroller", "ViewOtherPlayerPetogotchi", "MiniGamesScroller", "LoadingMiniGamesList" };
			new GameObject("LoadNextLevel").AddComponent<LoadNextLevel>();
			if (GameObject.Find("PurchaseManager") == null)
			{
				GameObject purchases = new GameObject("PurchaseManager");
				purchases.AddComponent<PurchasesHandler>();
				UnityEngine.Object.DontDestroyOnLoad(purchases);
			}
		}

		/// <summary>
		/// "Talvovik", kept across scenes: TalvovikManager with the game's data files, and
		/// FixesBetweenVersionsManager. VersionUpdater and LoadNextLevel sit on objects of their own,
		/// so a reloaded loader scene's duplicates go without taking the new manager with them.
		/// </summary>
		public static GameObject Talvovik()
		{
			GameObject talvovik = new GameObject("Talvovik");
			TalvovikManager manager = talvovik.AddComponent<TalvovikManager>();
			manager.configFiles = Array.ConvertAll(new string[] { "Stats", "Actions", "Rewards", "Texts", "Items", "Store", "PurchaseableItems", "Tutorial" },
				name => new TalvovikAsset { configFile = (TextAsset)Resources.Load("Data/" + name) });
			manager.componentDescriptors = new ComponentDescriptor[] {
				Descriptor("IStat", "BaseStat"), Descriptor("IRequirement", "BaseRequirement"), Descriptor("IReward", "BaseReward"),
				Descriptor("IConsumable", "BaseConsumable"), Descriptor("IDescription", "Description"), Descriptor("IPattern", "Pattern"),
				Descriptor("IColoredPattern", "ColoredPattern"), Descriptor("IPurchaseable", "Purchaseable"), Descriptor("IStepInfo", "StepInfo"),
				Descriptor("AchievementData", "AchievementData") };
			manager.achievementAsset = new AchievementAsset { configFile = (TextAsset)Resources.Load("Data/Achievements"), rootEntity = "Achievements", baseStatEntity = "Stats/Attributes" };
			talvovik.AddComponent<FixesBetweenVersionsManager>();
			return talvovik;
		}

		private static ComponentDescriptor Descriptor(string interfaceName, string implementationName)
		{
			return new ComponentDescriptor { interfaceName = interfaceName, implementationName = implementationName };
		}

		public static void MainScene()
		{
			MainSceneObjects.Build();
		}

		public static void PetoJump()
		{
			PetoJumpObjects.Build();
		}

		public static void Match3()
		{
			Match3Objects.Build();
		}
	}
}
