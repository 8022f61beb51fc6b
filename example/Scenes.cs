// The game's scenes: each method creates the scene's objects, components and Inspector references.
namespace Petogotchi.Example
{
	public static class Scenes
	{
		/// <summary>Build index 0: loads the data, then goes on to MainScene.</summary>
		public static void Loader()
		{
		}

		public static void MainScene()
		{
		}

		public static void PetoJump()
		{
		}

		public static void Match3()
		{
		}
	}
}
