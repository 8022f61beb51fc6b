// Stand-in for UnityEngine.Time until the engine core's Time lands (temporary: delete at merge).
namespace UnityEngine
{
	internal static class Time
	{
		public static float time;
	}
}
