namespace Talvovik.Leaderboard
{
	/// <summary>
	/// Receives a score for a leaderboard.
	/// </summary>
	public interface ILeaderBoardPublisher
	{
		void ReportScore(string board, long score);
	}
}
