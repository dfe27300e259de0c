// Stand-in for UnityEngine.Networking (Unity module): UnityWebRequest and its upload and download handlers,
// doing real HTTP over .NET's HttpClient. SendWebRequest starts the request on a worker; the results are
// taken over on the main thread, in the frame loop, when the returned operation completes. A refused
// connection (or any transport failure) is a network error; a status of 400 or more an HTTP error.
// SetRequestHeader keeps the engine's contract: a null or empty name or value throws ArgumentException.
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace UnityEngine.Networking
{
	public partial class UploadHandler : IDisposable
	{
		internal byte[] m_Data;

		public byte[] data { get { return m_Data; } }
		public string contentType { get; set; }

		public void Dispose()
		{
		}
	}

	public sealed partial class UploadHandlerRaw : UploadHandler
	{
		public UploadHandlerRaw(byte[] data) { m_Data = data; }
	}

	public partial class DownloadHandler : IDisposable
	{
		internal byte[] m_Data;

		public byte[] data { get { return m_Data; } }
		public string text { get { return m_Data == null ? null : Encoding.UTF8.GetString(m_Data); } }

		public void Dispose()
		{
		}
	}

	public sealed partial class DownloadHandlerBuffer : DownloadHandler
	{
	}

	public sealed partial class DownloadHandlerTexture : DownloadHandler
	{
		// The received image, or null when the data is not one.
		public Texture2D texture
		{
			get
			{
				Texture2D t = new Texture2D(2, 2);
				return m_Data != null && t.LoadImage(m_Data) ? t : null;
			}
		}
	}

	public sealed partial class UnityWebRequestAsyncOperation : AsyncOperation
	{
		readonly UnityWebRequest m_Request;

		internal UnityWebRequestAsyncOperation(UnityWebRequest request) { m_Request = request; }

		internal override bool Poll() { return m_Request.TakeResult(); }
	}

	public partial class UnityWebRequest : IDisposable
	{
		static readonly HttpClient s_Client = new HttpClient();

		readonly List<KeyValuePair<string, string>> m_Headers = new List<KeyValuePair<string, string>>();
		CancellationTokenSource m_Cancel;
		Task<Tuple<long, byte[], string>> m_Task;

		public UnityWebRequest(string url) { this.url = url; }

		public static UnityWebRequest Get(string uri)
		{
			return new UnityWebRequest(uri) { downloadHandler = new DownloadHandlerBuffer() };
		}

		public string url { get; set; }
		public string method { get; set; } = "GET";
		public UploadHandler uploadHandler { get; set; }
		public DownloadHandler downloadHandler { get; set; }
		// No effect: the body is always sent whole.
		public bool chunkedTransfer { get; set; }
		public bool isDone { get; private set; }
		public bool isNetworkError { get; private set; }
		public bool isHttpError { get { return responseCode >= 400; } }
		public long responseCode { get; private set; }
		public string error { get; private set; }

		public void SetRequestHeader(string name, string value)
		{
			if (string.IsNullOrEmpty(name))
				throw new ArgumentException("Cannot set a request header with a null or empty name");
			if (string.IsNullOrEmpty(value))
				throw new ArgumentException("Cannot set a request header with a null or empty value");
			m_Headers.RemoveAll(h => string.Equals(h.Key, name, StringComparison.OrdinalIgnoreCase));
			m_Headers.Add(new KeyValuePair<string, string>(name, value));
		}

		public UnityWebRequestAsyncOperation SendWebRequest()
		{
			if (m_Task != null)
				throw new InvalidOperationException("UnityWebRequest has already been sent; its field cannot be altered");
			HttpRequestMessage message = new HttpRequestMessage(new HttpMethod(method), url);
			if (uploadHandler != null && uploadHandler.data != null)
			{
				message.Content = new ByteArrayContent(uploadHandler.data);
				message.Content.Headers.ContentType = MediaTypeHeaderValue.Parse(uploadHandler.contentType ?? "application/octet-stream");
			}
			foreach (KeyValuePair<string, string> header in m_Headers)
			{
				// Content headers go on the body; a request without one has nothing for them to describe.
				if (header.Key.StartsWith("Content-", StringComparison.OrdinalIgnoreCase))
				{
					if (message.Content != null)
					{
						message.Content.Headers.Remove(header.Key);
						message.Content.Headers.TryAddWithoutValidation(header.Key, header.Value);
					}
				}
				else
					message.Headers.TryAddWithoutValidation(header.Key, header.Value);
			}
			m_Cancel = new CancellationTokenSource();
			CancellationToken token = m_Cancel.Token;
			m_Task = Task.Run(() => Send(message, token));
			UnityWebRequestAsyncOperation operation = new UnityWebRequestAsyncOperation(this);
			operation.Begin();
			return operation;
		}

		// On a worker: status, body and transport error.
		static async Task<Tuple<long, byte[], string>> Send(HttpRequestMessage message, CancellationToken token)
		{
			try
			{
				using (message)
				using (HttpResponseMessage response = await s_Client.SendAsync(message, token).ConfigureAwait(false))
				{
					byte[] body = await response.Content.ReadAsByteArrayAsync(token).ConfigureAwait(false);
					string error = (int)response.StatusCode >= 400 ? "HTTP/1.1 " + (int)response.StatusCode + " " + response.ReasonPhrase : null;
					return Tuple.Create((long)response.StatusCode, body, error);
				}
			}
			catch (Exception e)
			{
				return Tuple.Create(0L, (byte[])null, e is OperationCanceledException ? "Request aborted" : "Cannot connect to destination host (" + e.Message + ")");
			}
		}

		// On the main thread, once a frame: true once the results are in.
		internal bool TakeResult()
		{
			if (!m_Task.IsCompleted)
				return false;
			Tuple<long, byte[], string> result = m_Task.Result;
			responseCode = result.Item1;
			error = result.Item3;
			isNetworkError = result.Item1 == 0;
			if (downloadHandler != null)
				downloadHandler.m_Data = result.Item2;
			isDone = true;
			return true;
		}

		public void Dispose()
		{
			if (m_Cancel != null && !isDone)
				m_Cancel.Cancel();
			if (uploadHandler != null)
				uploadHandler.Dispose();
			if (downloadHandler != null)
				downloadHandler.Dispose();
		}
	}
}
