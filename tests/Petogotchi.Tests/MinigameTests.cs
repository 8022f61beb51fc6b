/*
 * Plays the two minigames and the menu that opens them, using scripted Player input on the scene
 * from SceneTests.Started. The tests check scores, coin payouts, retry and quit, the display
 * effects and the screenshots. Each test clears the entities and seeds Random with 1, so the
 * Match-3 deal and the PetoJump level are the same on every run. InGame opens the games menu and
 * taps a row, 0 for Match-3 and 1 for PetoJump. The Coins property looks the stat up again on
 * every read.
 */
using System.IO;
using Talvovik.EntitySystem;
using Talvovik.Mechanics;
using Petogotchi.Example;
using UnityEngine;
using Xunit;

using static Petogotchi.Tests.SceneTests;

namespace Petogotchi.Tests
{
	public class MinigameTests
	{
		/// <summary>A known deal and level for each test.</summary>
		public MinigameTests()
		{
			EntitySystem.Clear();
			Random.seed = 1;
		}

		static Player InGame(int row)
		{
			Player player = Started();
			player.Execute("press LaunchGamesMenu");
			player.Execute("tap MinigamesScroller " + row);
			// The wait lets the picked level load before the caller looks for its objects.
			player.Wait(0.1f);
			return player;
		}

		static IStat Coins
		{
			get { return EntitySystem.FindEntity("Stats/Attributes/Coins").Get<IStat>(); }
		}

		/// <summary>Taps to play, steers off to one side and plays until the pet falls below the screen.</summary>
		static void PlayUntilOver(Player player)
		{
			player.Execute("touch 320 480");
			player.Execute("tilt 0 -0.8");
			// At most 60 waits of 0.5 s, that is 30 s of game time, until the game-over pop-up
			// appears.
			for (int i = 0; i < 60 && GameObject.Find("PopUpContainer(Clone)") == null; i++)
				player.Wait(0.5f);
			player.Execute("tilt 0 0");
		}

		[Fact]
		public void TheMenuListsBothGamesClosesAndLoadsThePickedOneAfterSaving()
		{
			Player player = Started();
			player.Execute("press LaunchGamesMenu");
			UIScrollList list = GameObject.Find("MinigamesScroller").GetComponent<UIScrollList>();
			Assert.Equal(new object[] { "Match-3", "PetoJump" }, new[] { list.GetItem(0).Data, list.GetItem(1).Data });
			player.Execute("press CloseMinigamesScroller");
			Assert.Null(GameObject.Find("MinigamesScroller"));

			player.Execute("press LaunchGamesMenu");
			// Coins are set just before the launch, so the save checked below must be written when
			// the minigame is launched.
			Coins.Value = 4321;
			player.Execute("tap MinigamesScroller 1");
			player.Wait(0.1f);
			Assert.Equal("PetoJump", Application.loadedLevelName);
			Assert.Contains("4321", PlayerPrefs.GetString(TalvovikManager.SAVE_KEY));
		}

		[Fact]
		public void PetoJumpBouncesFollowsTiltAndHeightThenPaysTheCoinsRetriesAndQuits()
		{
			Player player = InGame(1);
			Game1_Player jumper = GameObject.Find("Player").GetComponent<Game1_Player>();
			GameObject breakable = jumper.PlatformList[0], moving = jumper.PlatformList[6];
			breakable.GetComponent<Game1_Platform>().isBreakeable = true;
			moving.GetComponent<MovingPlatform>().enabled = true;
			float movingX = moving.transform.position.x;
			player.Wait(1);
			// Before the first touch, time is stopped and the pet stays at y -1.
			Assert.Equal(0, Time.timeScale);
			Assert.Equal(-1, jumper.transform.position.y);

			int before = Coins.Value;
			player.Execute("touch 320 480");
			// A coin on the pet's way is picked up with its sound.
			GameObject coin = (GameObject)Object.Instantiate(jumper.coinsPrefab, jumper.transform.position + new Vector3(0, -0.6f, 0), Quaternion.identity);
			player.Wait(0.1f);
			// A destroyed Unity object converts to false, so the coin was picked up within 0.1 s.
			Assert.False(coin);
			Assert.Equal(jumper.audioCoin, jumper.GetComponent<AudioSource>().clip);
			player.Wait(0.4f);
			// Platform 0, made breakable above, is inactive half a second into the round.
			Assert.False(breakable.active);
			player.Wait(1.5f);
			Assert.NotEqual(movingX, moving.transform.position.x);
			Assert.True(int.Parse(Text("ScoreText")) > 0);
			float x = jumper.transform.position.x;
			player.Execute("tilt 0 0.5");
			player.Wait(0.3f);
			// A positive second tilt value moves the pet to lower x and flips the sprites to scale
			// -1.
			Assert.True(jumper.transform.position.x < x);
			Assert.Equal(-1, GameObject.Find("Sprites").transform.localScale.x);

			PlayUntilOver(player);
			int score = int.Parse(Text("ScoreText"));
			// The round ends with the pet more than 50 pixels below the bottom of the screen.
			Assert.True(Camera.main.WorldToScreenPoint(jumper.transform.position).y < -50);
			Assert.Equal("Score: " + score, Text("PopUpContentTypeA(Clone)/DescriptionText"));
			// The payout is the coins picked up plus a tenth of the score, rounded down: 3 coins
			// and a score of 57 give 3 + 5 = 8.
			int won = jumper.collectedCoins + score / 10;
			Assert.Equal("+ " + won, Text("PopUpContentTypeA(Clone)/PriceText"));
			Assert.Equal(before + won, Coins.Value);

			player.Execute("press ButtonRetry");
			player.Wait(0.1f);
			Assert.Equal("PetoJump", Application.loadedLevelName);
			Assert.NotSame(jumper, GameObject.Find("Player").GetComponent<Game1_Player>());
			Assert.Equal("Tap to play", Text("TapToPlay(Clone)"));

			PlayUntilOver(player);
			int coins = Coins.Value;
			player.Execute("press ButtonQuit");
			player.Wait(0.5f);
			Assert.Equal("MainScene", Application.loadedLevelName);
			// Quitting pays nothing more, because the second round's payout is already in the
			// coins read above.
			Assert.Equal(coins, Coins.Value);
		}

		/// <summary>Row 3 holds 2 1 1 [0 1] 0 0 2 under columns 3 and 4 of 1 1 and 0 0: swapping Cell27 and Cell28 makes four lines of ten gems.</summary>
		[Fact]
		public void AMatch3SwapClearsItsLinesAndScoresTheRoundEndsInThePopUpRetryDealsAgainAndQuitKeepsTheCoins()
		{
			Player player = InGame(0);
			Board board = GameObject.Find("BoardManager").GetComponent<Board>();
			int coins = Coins.Value;
			// The board holds 8 cells a row, row by row, and each digit indexes a gem.
			board.cells = System.Array.ConvertAll("2342342334210234423103422110100234234234423423422342342334234234".ToCharArray(), c => c - '0');
			int[] dealt = (int[])board.cells.Clone();
			player.Execute("drag Cell0 Cell1");
			// Swapping cells 0 and 1 (values 2 and 3) makes no line, so the board stays as dealt.
			Assert.Equal(dealt, board.cells);
			player.Execute("drag Cell27 Cell28");
			Assert.Equal(new[] { 2, 2, 3, 2, 3, 3, 4, 2 }, board.cells[24..32]);
			tk2dSprite cell = board.transform.GetChild(25).GetComponent<tk2dSprite>();
			// The sprite shown for cell 25 follows its new value, 2.
			Assert.Equal(cell.GetSpriteIdByName(board.gems[2]), cell.spriteId);

			player.Wait(60);
			Assert.Equal("Game over", Text("PopUpContentTypeA(Clone)/TitleText"));
			Assert.Equal("Score: 10", Text("PopUpContentTypeA(Clone)/DescriptionText"));
			Assert.Equal("+ 1", Text("PopUpContentTypeA(Clone)/PriceText"));
			Assert.Equal(coins + 1, Coins.Value);
			player.Execute("press ButtonRetry");
			player.Wait(59);
			Assert.Null(GameObject.Find("PopUpContainer(Clone)"));
			Assert.NotEqual(dealt, board.cells);
			// The new deal has no three equal gems in a line: the first check looks two cells to
			// the left, the second two rows up.
			for (int i = 0; i < 64; i++)
			{
				Assert.False(i % 8 >= 2 && board.cells[i - 1] == board.cells[i] && board.cells[i - 2] == board.cells[i]);
				Assert.False(i >= 16 && board.cells[i - 8] == board.cells[i] && board.cells[i - 16] == board.cells[i]);
			}
			player.Wait(1.5f);
			player.Execute("press ButtonQuit");
			player.Wait(0.5f);
			Assert.Equal("MainScene", Application.loadedLevelName);
			Assert.Equal(coins + 1, Coins.Value);
		}

		[Fact]
		public void TheDisplayEffectsMoveFadeAndRemoveWhereTheScenesUseThem()
		{
			Player player = Started();
			Transform hand = GameObject.Find("LeftHandSprite").transform;
			float x = hand.position.x, y = hand.position.y;
			player.Wait(0.5f);
			Assert.NotEqual(y, hand.position.y);
			EntitySystem.FindEntity("Stats/Attributes/Food").Get<IStat>().Value = 5;
			player.Wait(0.5f);
			// A Food value of 5 turns on trembling, which moves the hand sideways.
			Assert.True(hand.GetComponent<TremblingDisplay>().enabled);
			Assert.NotEqual(x, hand.position.x);

			Coins.Value += 10;
			player.Wait(0.1f);
			tk2dTextMesh gain = GameObject.Find("CoinsImproval(Clone)").GetComponent<tk2dTextMesh>();
			Assert.Equal("+10", gain.text);
			player.Wait(0.5f);
			// Half a second in, the +10 label has begun to fade, and 2 s later it is removed.
			Assert.True(gain.color.a < 1);
			player.Wait(2);
			Assert.Null(GameObject.Find("CoinsImproval(Clone)"));

			player.Execute("press LaunchTutorial");
			Transform arrow = GameObject.Find("Tutorial/Arrow").transform;
			y = arrow.position.y;
			player.Wait(0.2f);
			Assert.NotEqual(y, arrow.position.y);

			player = InGame(1);
			player.Execute("touch 320 480");
			player.Wait(3);
			Transform coin = GameObject.Find("Coin(Clone)").transform;
			Quaternion spin = coin.rotation;
			player.Wait(0.2f);
			Assert.NotEqual(spin, coin.rotation);

			player = InGame(0);
			Transform logo = GameObject.Find("Logo").transform;
			player.Wait(1.5f);
			Assert.True(logo.localScale.x < 1);
			// The logo rocks its degrees a second: about 1.6 s of them since its start.
			float degree = logo.GetComponent<RockMovementDisplay>().degree;
			// For a turn about z, z = sin(θ/2) and w = cos(θ/2), so 2·atan2(z, w) gives θ, here
			// converted to degrees.
			Assert.InRange(2 * System.Math.Atan2(logo.rotation.z, logo.rotation.w) * Mathf.Rad2Deg, degree * 1.5f, degree * 1.7f);
			Assert.NotNull(GameObject.Find("Sparkles"));
			player.Wait(4);
			Assert.Null(GameObject.Find("Sparkles"));
		}

		[Fact]
		public void TheScreenshotsArePngsOfTheAskedSizeInTheDataFolder()
		{
			Player player = Started();
			GameObject camera = GameObject.Find("ScreenShotCamera");
			camera.GetComponent<ScreenshotManager>().TakeHiResShot();
			player.Wait(0.1f);
			// Taking the shot switches the screenshot camera off, so it is switched back on before
			// the next shot.
			Assert.False(camera.active);
			string[] files = Directory.GetFiles(Application.persistentDataPath, "screen_640x640_*.png");
			// The hi-res shot is 640 pixels wide and 960 high.
			Assert.Equal(new[] { 640, 960 }, PngSize(files[0]));

			camera.SetActiveRecursively(true);
			camera.GetComponent<ScreenshotManager>().TakeLowResShot();
			player.Wait(0.1f);
			files = Directory.GetFiles(Application.persistentDataPath, "screen_640x640_*.png");
			// The file pattern matches both shots, so the check looks for any file that is 64 by
			// 64.
			Assert.Contains(files, f => PngSize(f)[0] == 64 && PngSize(f)[1] == 64);
		}

		static int[] PngSize(string file)
		{
			// Width and height are the big-endian words at bytes 16 and 20, after the 8-byte
			// signature and the 4-byte length and 4-byte type of IHDR.
			byte[] b = File.ReadAllBytes(file);
			return new[] { b[16] << 24 | b[17] << 16 | b[18] << 8 | b[19], b[20] << 24 | b[21] << 16 | b[22] << 8 | b[23] };
		}
	}
}
