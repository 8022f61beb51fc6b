// Stand-in for UnityEngine.WaitForEndOfFrame: a coroutine yield that resumes after the frame.
namespace UnityEngine
{
	public sealed class WaitForEndOfFrame : YieldInstruction
	{
	}
}
