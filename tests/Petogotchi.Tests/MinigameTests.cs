using System.IO;
using Talvovik.EntitySystem;
using Petogotchi.Example;
using UnityEngine;
using Xunit;

namespace Petogotchi.Tests
{
	public class MinigameTests
	{
		static readonly string DataFolder = Path.Combine(Path.GetTempPath(), "petogotchi-minigame-tests");

		public MinigameTests()
		{
			EntitySystem.Clear();
			Application.persistentDataPath = DataFolder;
			PlayerPrefs.DeleteAll();
			Random.seed = 1;
		}

		/// <summary>The start, then the minigame loaded as the minigames menu loads it.</summary>
		static Player Play(string scene)
		{
			Player player = new Player(DataFolder);
			player.Start();
			player.Wait(0.5f);
			Application.LoadLevel(scene);
			player.Wait(0.5f);
			return player;
		}

		static string Text(string path)
		{
			return GameObject.Find(path).GetComponent<tk2dTextMesh>().text;
		}

		[Fact]
		public void APetoJumpGameOverPaysTheCoinsSavesThemAndOpensTheEndPopUp()
		{
			Player player = Play("PetoJump");
			int coins = TalvovikManager.Instance.attributes["Coins"].Value;
			player.Execute("touch 320 480");
			player.Wait(60);

			int won = int.Parse(Text("ScoreText")) / 10;
			Assert.True(won > 0);
			Assert.Equal("+ " + won, Text("PopUpContainer(Clone)/PopUpContentTypeA(Clone)/PriceText"));
			Assert.Equal(coins + won, TalvovikManager.Instance.attributes["Coins"].Value);
			new Player(DataFolder).Start();
			Assert.Equal(coins + won, TalvovikManager.Instance.attributes["Coins"].Value);
		}

		[Fact]
		public void AMatch3RoundDealsABoardWithoutLinesAndRetryDealsANewOne()
		{
			Player player = Play("Match-3");
			Board board = GameObject.Find("BoardManager").GetComponent<Board>();
			int[] first = board.cells;
			GameObject.Find("BoardManager").GetComponent<EndGamePopUpManager>().LaunchEndGamePopUp(120, 12);
			player.Execute("tap ButtonRetry");
			player.Wait(0.1f);
			Assert.Null(GameObject.Find("PopUpContainer(Clone)"));
			Assert.NotEqual(first, board.cells);

			foreach (int[] cells in new[] { first, board.cells })
			{
				Assert.Equal(64, cells.Length);
				for (int i = 0; i < 64; i++)
				{
					Assert.False(i % 8 >= 2 && cells[i - 1] == cells[i] && cells[i - 2] == cells[i]);
					Assert.False(i >= 16 && cells[i - 8] == cells[i] && cells[i - 16] == cells[i]);
				}
			}
			tk2dSprite cell = board.transform.GetChild(63).GetComponent<tk2dSprite>();
			Assert.Equal(cell.GetSpriteIdByName(board.gems[board.cells[63]]), cell.spriteId);
		}
	}
}
