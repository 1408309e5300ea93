// Stand-in for UnityEngine.WWW (Unity 4.x API): a real HTTP GET on a background task.
using System;
using System.Net.Http;
using System.Threading.Tasks;

namespace UnityEngine
{
	public sealed class WWW
	{
		/// <summary>
		/// Requests fail with an error after 30 seconds; Unity's WWW has no timeout of its own.
		/// </summary>
		private static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(30) };

		public string text { get; private set; } = "";
		public string error { get; private set; }
		private volatile bool done;
		public bool isDone { get { return done; } }

		public WWW(string url)
		{
			Task.Run(async () => {
				try {
					using HttpResponseMessage response = await client.GetAsync(url);
					text = await response.Content.ReadAsStringAsync();
					if (!response.IsSuccessStatusCode) error = (int)response.StatusCode + " " + response.ReasonPhrase;
				}
				catch (Exception e) {
					error = e.Message;
				}
				done = true;
			});
		}
	}
}
