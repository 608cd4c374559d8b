// Stand-in for the game server scripts' form input ($_GET/$_POST): the fields of one client request, read from its query and its urlencoded or multipart body.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Net;
using System.Text;

/// <summary>
/// The fields keep their order for the log; a name sent twice reads as its last value.
/// </summary>
public class Request
{
	public readonly string Protocol;
	public readonly List<KeyValuePair<string, string>> Fields = new List<KeyValuePair<string, string>>();

	public Request(string protocol)
	{
		Protocol = protocol;
	}

	public string this[string name]
	{
		get
		{
			for (int i = Fields.Count - 1; i >= 0; i--)
			{
				if (Fields[i].Key == name)
					return Fields[i].Value;
			}
			return null;
		}
	}

	public bool Has(string name)
	{
		return this[name] != null;
	}

	public string Str(string name, string fallback)
	{
		string value = this[name];
		return value != null ? value : fallback;
	}

	public int Int(string name, int fallback)
	{
		int value;
		if (int.TryParse(this[name], NumberStyles.Integer, CultureInfo.InvariantCulture, out value))
			return value;
		return fallback;
	}

	public void Add(string name, string value)
	{
		Fields.Add(new KeyValuePair<string, string>(name, value));
	}

	public static Request Read(string protocol, HttpListenerRequest http)
	{
		Request req = new Request(protocol);
		string query = http.Url.Query;
		if (query.StartsWith("?"))
			req.AddUrlEncoded(query.Substring(1));

		if (!http.HasEntityBody)
			return req;

		byte[] body;
		using (MemoryStream buffer = new MemoryStream())
		{
			http.InputStream.CopyTo(buffer);
			body = buffer.ToArray();
		}

		string contentType = http.ContentType ?? string.Empty;
		if (contentType.StartsWith("multipart/form-data", StringComparison.OrdinalIgnoreCase))
			req.AddMultipart(body, Boundary(contentType));
		else
			req.AddUrlEncoded(Encoding.UTF8.GetString(body));
		return req;
	}

	void AddUrlEncoded(string text)
	{
		foreach (string pair in text.Split('&'))
		{
			if (pair.Length == 0)
				continue;
			int eq = pair.IndexOf('=');
			string name = eq < 0 ? pair : pair.Substring(0, eq);
			string value = eq < 0 ? string.Empty : pair.Substring(eq + 1);
			// Names are kept exactly as decoded, so a name with a dot, a space or brackets stays a
			// plain field here, whereas PHP turns dots and spaces in $_GET and $_POST names into
			// underscores and makes a name ending in [] an array.
			Add(WebUtility.UrlDecode(name), WebUtility.UrlDecode(value));
		}
	}

	static string Boundary(string contentType)
	{
		foreach (string part in contentType.Split(';'))
		{
			string p = part.Trim();
			if (p.StartsWith("boundary=", StringComparison.OrdinalIgnoreCase))
				return p.Substring("boundary=".Length).Trim('"');
		}
		return null;
	}

	/// <summary>
	/// Each part is "--boundary" CRLF, its headers, an empty line, then its bytes up to CRLF before
	/// the next delimiter. A part with a file name is logged by its size only.
	/// </summary>
	void AddMultipart(byte[] body, string boundary)
	{
		if (string.IsNullOrEmpty(boundary))
			return;
		byte[] delimiter = Encoding.ASCII.GetBytes("--" + boundary);
		byte[] headerEnd = Encoding.ASCII.GetBytes("\r\n\r\n");

		int start = IndexOf(body, delimiter, 0);
		while (start >= 0)
		{
			int partStart = start + delimiter.Length;
			if (partStart + 1 < body.Length && body[partStart] == '-' && body[partStart + 1] == '-')
				break;
			int next = IndexOf(body, delimiter, partStart);
			if (next < 0)
				break;

			int headersAt = partStart + 2;
			int headersEnd = IndexOf(body, headerEnd, headersAt);
			if (headersEnd >= 0 && headersEnd < next)
			{
				string headers = Encoding.UTF8.GetString(body, headersAt, headersEnd - headersAt);
				int dataAt = headersEnd + headerEnd.Length;
				int dataLength = Math.Max(0, next - 2 - dataAt);
				string name = DispositionValue(headers, "name");
				if (name != null)
				{
					// A file part becomes a field holding only its size, so Has finds it under its
					// name; PHP leaves file uploads out of $_POST and puts them in $_FILES
					// instead.
					if (DispositionValue(headers, "filename") != null)
						Add(name, "<" + dataLength + " bytes>");
					else
						Add(name, Encoding.UTF8.GetString(body, dataAt, dataLength));
				}
			}
			start = next;
		}
	}

	static string DispositionValue(string headers, string key)
	{
		foreach (string line in headers.Split(new string[] { "\r\n" }, StringSplitOptions.None))
		{
			if (!line.StartsWith("Content-Disposition:", StringComparison.OrdinalIgnoreCase))
				continue;
			foreach (string part in line.Substring(line.IndexOf(':') + 1).Split(';'))
			{
				string p = part.Trim();
				if (p.StartsWith(key + "=", StringComparison.OrdinalIgnoreCase))
					return p.Substring(key.Length + 1).Trim('"');
			}
		}
		return null;
	}

	static int IndexOf(byte[] data, byte[] pattern, int from)
	{
		for (int i = from; i <= data.Length - pattern.Length; i++)
		{
			int j = 0;
			while (j < pattern.Length && data[i + j] == pattern[j])
				j++;
			if (j == pattern.Length)
				return i;
		}
		return -1;
	}

	/// <summary>
	/// One line: name=value pairs, long values cut and line breaks shown as \n.
	/// </summary>
	public string Describe()
	{
		StringBuilder line = new StringBuilder();
		foreach (KeyValuePair<string, string> field in Fields)
		{
			string value = field.Value.Replace("\r", "\\r").Replace("\n", "\\n");
			if (value.Length > 80)
				value = value.Substring(0, 80) + "...";
			if (line.Length > 0)
				line.Append(' ');
			line.Append(field.Key).Append('=').Append(value);
		}
		return line.ToString();
	}
}
