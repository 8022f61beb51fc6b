// Stand-in for UnityEngine.YieldInstruction and Time.time, TEMPORARY until the core branch lands: delete at merge.
namespace UnityEngine
{
	public class YieldInstruction
	{
	}

	public static partial class Time
	{
		public static float time;
	}
}
