// Stand-in for Unity's WWW and WWWForm: a real HTTP request, done synchronously in the constructor so that runs repeat.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;

namespace UnityEngine {
	public class WWWForm {
		List<Action<MultipartFormDataContent>> parts = new List<Action<MultipartFormDataContent>>();

		public void AddField(string fieldName, string value) { parts.Add(c => c.Add(new StringContent(value ?? ""), fieldName)); }
		public void AddField(string fieldName, int value) { AddField(fieldName, value.ToString()); }
		public void AddBinaryData(string fieldName, byte[] contents, string fileName, string mimeType) {
			parts.Add(c => {
				ByteArrayContent part = new ByteArrayContent(contents);
				part.Headers.ContentType = new MediaTypeHeaderValue(mimeType);
				c.Add(part, fieldName, fileName);
			});
		}
		// A fresh body per request, since a form may be sent again (IOc resends failed calls).
		internal HttpContent Content() {
			MultipartFormDataContent c = new MultipartFormDataContent();
			foreach (Action<MultipartFormDataContent> add in parts) add(c);
			return c;
		}
	}

	public class WWW : IDisposable {
		static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(10) };
		public string url { get; private set; }
		public string text { get; private set; }
		public byte[] bytes { get; private set; }
		public string error { get; private set; }
		public bool isDone { get { return true; } }
		public float progress { get { return 1f; } }
		public float uploadProgress { get { return 1f; } }
		public string data { get { return text; } }

		public WWW(string url) : this(url, null) { }
		// GET, or POST of the form as multipart/form-data; on failure error holds the message and text is "".
		public WWW(string url, WWWForm form) {
			this.url = url;
			text = "";
			bytes = new byte[0];
			try {
				HttpRequestMessage request = new HttpRequestMessage(form == null ? HttpMethod.Get : HttpMethod.Post, Host.RewriteUrl == null ? url : Host.RewriteUrl(url));
				if (form != null) request.Content = form.Content();
				using (HttpResponseMessage response = client.Send(request)) {
					MemoryStream body = new MemoryStream();
					response.Content.ReadAsStream().CopyTo(body);
					if (!response.IsSuccessStatusCode) { error = (int)response.StatusCode + " " + response.ReasonPhrase; return; }
					bytes = body.ToArray();
					text = new StreamReader(new MemoryStream(bytes), Encoding.UTF8, true).ReadToEnd();
				}
			} catch (Exception e) {
				error = e.GetBaseException().Message;
			}
		}

		public Texture2D texture { get { Texture2D t = new Texture2D(2, 2); LoadImageIntoTexture(t); return t; } }
		public void LoadImageIntoTexture(Texture2D tex) {
			tex.LoadImage(bytes);
			tex.name = url;
		}
		public void Dispose() { }
	}
}
