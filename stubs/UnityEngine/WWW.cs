// Stand-in for UnityEngine.WWW and WWWForm: a real HTTP POST made with HttpClient in the background.
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace UnityEngine
{
	public class WWWForm
	{
		private readonly List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();
		private readonly List<Tuple<string, byte[], string, string>> files = new List<Tuple<string, byte[], string, string>>();

		public void AddField(string fieldName, string value)
		{
			fields.Add(new KeyValuePair<string, string>(fieldName, value));
		}

		public void AddField(string fieldName, int i)
		{
			AddField(fieldName, i.ToString());
		}

		public void AddBinaryData(string fieldName, byte[] contents, string fileName, string mimeType)
		{
			files.Add(Tuple.Create(fieldName, contents, fileName, mimeType));
		}

		/// <summary>A url-encoded form, or multipart once binary data is added.</summary>
		internal HttpContent Content()
		{
			if (files.Count == 0)
				return new FormUrlEncodedContent(fields);
			MultipartFormDataContent content = new MultipartFormDataContent();
			foreach (KeyValuePair<string, string> field in fields)
				content.Add(new StringContent(field.Value, Encoding.UTF8), field.Key);
			foreach (Tuple<string, byte[], string, string> file in files)
			{
				ByteArrayContent part = new ByteArrayContent(file.Item2);
				part.Headers.ContentType = MediaTypeHeaderValue.Parse(file.Item4);
				content.Add(part, file.Item1, file.Item3);
			}
			return content;
		}
	}

	/// <summary>Posts the form at once; isDone turns true when the answer (or the failure) is in.</summary>
	public class WWW
	{
		private static readonly HttpClient client = new HttpClient();

		/// <summary>Requests not answered yet.</summary>
		private static int inFlight;

		private volatile bool done;
		private string failure;
		private byte[] body = new byte[0];

		public string url { get; private set; }

		public WWW(string url, WWWForm form)
		{
			this.url = url;
			HttpContent content = form.Content();
			Interlocked.Increment(ref inFlight);
			Task.Run(() => Post(content));
		}

		private async Task Post(HttpContent content)
		{
			try
			{
				using (HttpResponseMessage response = await client.PostAsync(url, content))
				{
					body = await response.Content.ReadAsByteArrayAsync();
					if (!response.IsSuccessStatusCode)
						failure = (int)response.StatusCode + " " + response.ReasonPhrase;
				}
			}
			catch (Exception e)
			{
				failure = e.Message;
			}
			done = true;
			Interlocked.Decrement(ref inFlight);
		}

		/// <summary>While requests are in flight a frame lasts its real time (at most that many seconds), as on a device.</summary>
		internal static void AwaitAnswers(float seconds)
		{
			DateTime end = DateTime.UtcNow.AddSeconds(seconds);
			while (inFlight > 0 && DateTime.UtcNow < end)
				Thread.Sleep(1);
		}

		public bool isDone { get { return done; } }

		/// <summary>Null until done and on success; else the failure or the HTTP status.</summary>
		public string error { get { return done ? failure : null; } }

		public byte[] bytes { get { return done ? body : new byte[0]; } }

		public string text { get { return Encoding.UTF8.GetString(bytes); } }
	}
}
