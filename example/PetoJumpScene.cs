// The scene "PetoJump": the jumping pet, its pool of platforms, the score labels and the end-of-game pop-up.
using System;
using System.Collections.Generic;
using UnityEngine;
using static Petogotchi.Example.SceneParts;

namespace Petogotchi.Example
{
	internal static class PetoJumpObjects
	{
		/// <summary>The camera shows x -4..4, y -6..6 on a 2:3 screen; platforms wait one above another from y -3.</summary>
		public static void Build()
		{
			GameObject cam = MainCamera(6);
			Add(null, "Background", 0, 0, 5, typeof(tk2dSprite));
			Text(cam, "ScoreText", -3, 5.5f, "0");
			Text(cam, "CoinsText", 3, 5.5f, "0");

			GameObject player = Add(null, "Player", 0, -1, 0, typeof(AudioSource), typeof(Game1_Player));
			Add(player, "Sprites", 0, 0, 0, typeof(tk2dSprite));
			Game1_Player jumper = player.GetComponent<Game1_Player>();
			jumper.ray = Add(player, "Ray", 0, -0.5f, 0);
			jumper.cameraGo = cam;
			jumper.spawnPosition = Add(cam, "SpawnPosition", 0, 7, 10).transform;
			jumper.spawnDistance = 1.5f;
			jumper.moveSpeed = 10;
			jumper.jumpSpeed = 10;
			jumper.gravity = 15;
			jumper.audioJump = new AudioClip { name = "Jump", length = 0.3f };
			jumper.audioDead = new AudioClip { name = "Dead", length = 1 };
			jumper.audioCoin = new AudioClip { name = "Coin", length = 0.3f };
			jumper.tapToPlay = Prefab("TapToPlay", new[] { typeof(tk2dTextMesh) });
			jumper.coinsPrefab = Prefab("Coin", new[] { typeof(tk2dSprite), typeof(SpiningCoin) });
			jumper.PlatformList = new List<GameObject>();
			for (int i = 0; i < 10; i++)
			{
				GameObject platform = Add(null, "Platform", ((i + 1) % 3 - 1) * 1.5f, -3 + 1.5f * i, 1, typeof(Game1_Platform), typeof(MovingPlatform));
				platform.tag = "Platform";
				platform.AddComponent<BoxCollider>().size = new Vector3(3, 0.2f, 3);
				platform.GetComponent<MovingPlatform>().enabled = false;
				Parts(platform, "BorderSprite", "BorderSpriteL", "CenterSprite", "DetailSprite");
				jumper.PlatformList.Add(platform);
			}

			GameObject manager = Add(null, "MiniGameManager", 0, 0, 0, typeof(Game1_Manager), typeof(EndGamePopUpManager));
			EndGame(manager.GetComponent<EndGamePopUpManager>());
		}

		/// <summary>The end-of-game pop-up's frame and content, with the children its code fills in.</summary>
		public static void EndGame(EndGamePopUpManager endGame)
		{
			PopUp(endGame, "popUpContainer", "popUpContetTypeA", Prefab("PopUpContentTypeA", new Type[0], "TitleText", "PriceText", "DescriptionText", "RetryText", "ButtonRetry",
				"QuitText", "ButtonQuit"));
		}
	}
}
