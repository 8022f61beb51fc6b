using Talvovik.EntitySystem;

namespace Talvovik.Achievement
{
	/// <summary>
	/// Receives the progress (0 to 1) of an achievement's badge.
	/// </summary>
	public interface IAchievementPublisher
	{
		void ReportProgress(IEntity badge, double progress);
	}
}
