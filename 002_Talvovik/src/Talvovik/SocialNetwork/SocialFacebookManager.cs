/*
 * Wraps FacebookSignIn behind IFacebook through one shared instance. Login turns the SDK's single
 * callback (an error string, or null on success) into loginErrorEvent or loginSuccessEvent. The
 * events are read only when that callback runs, and an event with no handlers is dropped without
 * notice. GraphRequest parses the JSON with JsonFx and passes null data when none comes back.
 */
using System;
using JsonFx.Json;

namespace Talvovik.SocialNetwork
{
	/// <summary>
	/// Facebook through the platform's sign-in SDK.
	/// </summary>
	public class SocialFacebookManager : IFacebook
	{
		public static readonly IFacebook instance = new SocialFacebookManager();

		public event Action<string> loginErrorEvent;
		public event Action loginSuccessEvent;

		public void Login()
		{
			FacebookSignIn.Login(delegate(string err) {
				if (err != null && loginErrorEvent != null)
					loginErrorEvent(err);
				else if (err == null && loginSuccessEvent != null)
					loginSuccessEvent();
			});
		}

		public bool isSessionValid()
		{
			return FacebookSignIn.IsLoggedIn;
		}

		public void GraphRequest(string path, Action<string, object> callback)
		{
			FacebookSignIn.GraphRequest(path, delegate(string err, string json) {
				callback(err, json == null ? null : JsonReader.Deserialize(json));
			});
		}
	}
}
