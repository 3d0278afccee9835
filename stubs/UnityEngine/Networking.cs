// Stand-in for UnityEngine.Networking, handing on to HttpClient. SendWebRequest carries out the
// exchange before it returns, so the operation that a coroutine yields is already done.
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Text;

namespace UnityEngine.Networking
{
	public class UploadHandler
	{
		internal byte[] data;
	}

	public class UploadHandlerRaw : UploadHandler
	{
		public UploadHandlerRaw(byte[] data)
		{
			this.data = data;
		}
	}

	public class DownloadHandler
	{
		public byte[] data;

		public string text
		{
			get { return Encoding.UTF8.GetString(data ?? new byte[0]); }
		}
	}

	public class DownloadHandlerBuffer : DownloadHandler
	{
	}

	public class UnityWebRequestAsyncOperation : AsyncOperation
	{
	}

	public class UnityWebRequest : IDisposable
	{
		static HttpClient client = new HttpClient();
		string url;
		string method;
		HttpContent form;
		List<KeyValuePair<string, string>> headers = new List<KeyValuePair<string, string>>();
		public UploadHandler uploadHandler;
		public DownloadHandler downloadHandler;
		// Kept; it makes no difference here.
		public bool chunkedTransfer;
		public long responseCode;
		public bool isNetworkError;
		public bool isHttpError;
		public string error;

		public UnityWebRequest(string url, string method)
		{
			this.url = url;
			this.method = method;
		}

		public static UnityWebRequest Get(string uri)
		{
			return new UnityWebRequest(uri, "GET") { downloadHandler = new DownloadHandlerBuffer() };
		}

		// The fields go as a url-encoded form.
		public static UnityWebRequest Post(string uri, WWWForm formData)
		{
			return new UnityWebRequest(uri, "POST") { downloadHandler = new DownloadHandlerBuffer(), form = new FormUrlEncodedContent(formData.fields) };
		}

		public void SetRequestHeader(string name, string value)
		{
			headers.Add(new KeyValuePair<string, string>(name, value));
		}

		/// <summary>
		/// Nothing stops a second call from sending the request again, while Unity refuses to send
		/// one request twice.
		/// </summary>
		public UnityWebRequestAsyncOperation SendWebRequest()
		{
			var request = new HttpRequestMessage(new HttpMethod(method), url);
			request.Content = form ?? (uploadHandler != null ? new ByteArrayContent(uploadHandler.data) : null);
			foreach (KeyValuePair<string, string> h in headers)
			{
				if (!request.Headers.TryAddWithoutValidation(h.Key, h.Value))
				{
					request.Content?.Headers.Remove(h.Key);
					request.Content?.Headers.TryAddWithoutValidation(h.Key, h.Value);
				}
			}
			try
			{
				using (HttpResponseMessage response = client.Send(request))
				{
					responseCode = (long)response.StatusCode;
					isHttpError = responseCode >= 400;
					error = isHttpError ? "HTTP/1.1 " + responseCode + " " + response.ReasonPhrase : null;
					if (downloadHandler != null)
					{
						downloadHandler.data = response.Content.ReadAsByteArrayAsync().Result;
					}
				}
			}
			catch (HttpRequestException e)
			{
				isNetworkError = true;
				error = e.Message;
			}
			return new UnityWebRequestAsyncOperation { isDone = true };
		}

		/// <summary>
		/// Only the form content is released here; Unity's Dispose also disposes the upload and
		/// download handlers.
		/// </summary>
		public void Dispose()
		{
			form?.Dispose();
		}
	}
}
