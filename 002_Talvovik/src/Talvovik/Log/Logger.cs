namespace Talvovik.Log
{
	public abstract class Logger
	{
		// Name of the log
		protected string name;

		/// <summary>
		/// Stored as given; a null name is not rejected.
		/// </summary>
		public Logger (string name)
		{
			this.name = name;
		}

		/// <summary>
		/// Static and not readonly, so reassigning it changes the layout for every logger; it
		/// expects two arguments.
		/// </summary>
		protected static string FORMAT = "[{0}] - {1}"; 

		/// <summary>
		/// Write text in the proper format in case the log is for debugging only.
		/// </summary>
		/// <param name="text">Text.</param>
		public abstract void debug (string text);
		
		/// <summary>
		/// Write text in the given format for regular output.
		/// </summary>
		/// <param name="text">Text to write.</param>
		public abstract void info (string text);

		/// <summary>
		/// Write an error in the proper format.
		/// </summary>
		/// <param name="text">Error message.</param>
		public abstract void error (string text);
	}
}
