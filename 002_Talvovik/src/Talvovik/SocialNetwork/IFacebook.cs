using System;

namespace Talvovik.SocialNetwork
{
	/// <summary>
	/// Facebook sign-in and graph requests; the answers come later, through the events and callbacks.
	/// </summary>
	public interface IFacebook
	{
		event Action<string> loginErrorEvent;
		event Action loginSuccessEvent;
		void Login();
		bool isSessionValid();
		/// <summary>
		/// callback(error, result): the result is the answer's JSON as dictionaries, null on error.
		/// </summary>
		void GraphRequest(string path, Action<string, object> callback);
	}
}
