// The scene "Match-3": the board of gem cells, the end-of-game pop-up, a rocking and pulsing logo and a burst of sparkles.
using UnityEngine;
using static Petogotchi.Example.SceneParts;

namespace Petogotchi.Example
{
	internal static class Match3Objects
	{
		/// <summary>An 8x8 board of cells, row by row from the top, centred on the camera.</summary>
		public static void Build()
		{
			MainCamera(6);
			GameObject board = Add(null, "BoardManager", 0, 0, 0, typeof(Board), typeof(Game1_Manager), typeof(EndGamePopUpManager));
			Board b = board.GetComponent<Board>();
			b.gems = new[] { "GemRed", "GemGreen", "GemBlue", "GemYellow", "GemPurple" };
			b.roundTime = 60;
			for (int i = 0; i < 64; i++)
				Box(Add(board, "Cell" + i, (i % b.columns - 3.5f) * 0.9f, (3.5f - i / b.columns) * 0.9f, 0, typeof(tk2dSprite)), 0.9f, 0.9f);
			PetoJumpObjects.EndGame(board.GetComponent<EndGamePopUpManager>());
			Add(null, "Logo", 0, 4.8f, 0, typeof(tk2dSprite), typeof(ResizingDisplay), typeof(RockMovementDisplay)).GetComponent<RockMovementDisplay>().degree = 11.5f;
			Add(null, "Sparkles", 0, 0, -1, typeof(ParticleSystem), typeof(AutoDestroyShuriken));
		}
	}
}
