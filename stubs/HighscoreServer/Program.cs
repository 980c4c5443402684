// A plain stand-in for the game's score service, written for this project: a small HTTP/1.1
// server on 127.0.0.1 that answers the queries LeaderboardManager sends, keeping names and scores
// in memory only. The game reaches it as an HTTP proxy (http_proxy=http://127.0.0.1:PORT), so the
// fixed address that the client names arrives here unchanged.
//
// Protocol, as the client builds and reads it:
// - GET .../highscore.php?request=R, where R is CryptographyManager.EncryptString(query, PASSW)
//   and query is "action=A&field=value&..." (values are sent as they are, not escaped).
// - The answer body is the UTF-8 byte-order mark followed by EncryptString(text, PASSW). The
//   client treats any text containing "error" as an error.
//
// Usage: HighscoreServer PORT   (prints "listening on PORT", then one line per request)

using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Text;
using System.Threading.Tasks;
using Newtonsoft.Json;

public static class Program
{
    // Must equal LeaderboardManager.PASSW: the client encrypts its queries and decrypts the
    // answers with it.
    const string Password = "YOUR_PASSWORD_HERE";
    const string ServicePath = "/highscore.php";
    const int MaxHeadLength = 64 * 1024;

    static readonly byte[] Bom = { 0xEF, 0xBB, 0xBF };
    static readonly ScoreStore Store = new ScoreStore();

    public static int Main(string[] args)
    {
        int port;
        if (args.Length < 1 || !int.TryParse(args[0], out port) || port < 0 || port > 65535)
        {
            Console.Error.WriteLine("usage: HighscoreServer PORT");
            return 2;
        }

        TcpListener listener = new TcpListener(IPAddress.Loopback, port);
        listener.Start();
        Console.WriteLine("listening on " + ((IPEndPoint)listener.LocalEndpoint).Port);

        while (true)
        {
            TcpClient client = listener.AcceptTcpClient();
            Task.Run(() => Serve(client));
        }
    }

    static void Serve(TcpClient client)
    {
        using (client)
        {
            try
            {
                NetworkStream stream = client.GetStream();
                stream.ReadTimeout = 10000;
                string head = ReadHead(stream);
                if (head == null)
                {
                    return;
                }

                string[] requestLine = head.Substring(0, head.IndexOf("\r\n", StringComparison.Ordinal)).Split(' ');
                if (requestLine.Length != 3 || !requestLine[2].StartsWith("HTTP/", StringComparison.Ordinal))
                {
                    WritePlain(stream, "400 Bad Request", "bad request line");
                    return;
                }
                if (requestLine[0] != "GET")
                {
                    WritePlain(stream, "405 Method Not Allowed", "only GET is served");
                    return;
                }

                string target = OriginForm(requestLine[1]);
                int queryStart = target.IndexOf('?');
                string path = queryStart < 0 ? target : target.Substring(0, queryStart);
                string query = queryStart < 0 ? string.Empty : target.Substring(queryStart + 1);
                if (path != ServicePath)
                {
                    Console.WriteLine("GET " + path + " -> 404");
                    WritePlain(stream, "404 Not Found", "not found");
                    return;
                }

                string answer = Answer(query);
                WriteAnswer(stream, answer);
            }
            catch (IOException)
            {
                // The peer went away or stayed silent; nothing to answer.
            }
            catch (SocketException)
            {
            }
        }
    }

    /// <summary>
    /// Reads up to the blank line that ends the request head; null when the peer closes first.
    /// </summary>
    static string ReadHead(NetworkStream stream)
    {
        List<byte> head = new List<byte>();
        byte[] buffer = new byte[4096];
        while (head.Count < MaxHeadLength)
        {
            int read = stream.Read(buffer, 0, buffer.Length);
            if (read == 0)
            {
                return null;
            }
            head.AddRange(buffer.Take(read));
            string text = Encoding.Latin1.GetString(head.ToArray());
            int end = text.IndexOf("\r\n\r\n", StringComparison.Ordinal);
            if (end >= 0)
            {
                return text.Substring(0, end + 2);
            }
        }
        return null;
    }

    /// <summary>
    /// A proxy request names the absolute URI ("http://host/path?query"); a direct one names only
    /// "/path?query". Both are reduced to the latter.
    /// </summary>
    static string OriginForm(string target)
    {
        int scheme = target.IndexOf("://", StringComparison.Ordinal);
        if (target.StartsWith("/", StringComparison.Ordinal) || scheme < 0)
        {
            return target;
        }
        int pathStart = target.IndexOfAny(new[] { '/', '?' }, scheme + 3);
        if (pathStart < 0)
        {
            return "/";
        }
        return target[pathStart] == '?' ? "/" + target.Substring(pathStart) : target.Substring(pathStart);
    }

    /// <summary>
    /// Decrypts the request parameter, acts on it and returns the plain answer text.
    /// </summary>
    static string Answer(string query)
    {
        string request = null;
        foreach (string pair in query.Split('&'))
        {
            if (pair.StartsWith("request=", StringComparison.Ordinal))
            {
                request = Uri.UnescapeDataString(pair.Substring("request=".Length));
            }
        }
        if (string.IsNullOrEmpty(request))
        {
            Console.WriteLine("(no request) -> error");
            return "error: no request";
        }

        string plain;
        try
        {
            plain = new CryptographyManager().DecryptString(request, Password);
        }
        catch (Exception e) when (e is CryptographicException || e is FormatException)
        {
            Console.WriteLine("(undecryptable request) -> error");
            return "error: request could not be decrypted";
        }

        // The client joins its fields with '&' and '=' without escaping them.
        Dictionary<string, string> fields = new Dictionary<string, string>();
        foreach (string pair in plain.Split('&'))
        {
            int eq = pair.IndexOf('=');
            if (eq > 0)
            {
                fields[pair.Substring(0, eq)] = pair.Substring(eq + 1);
            }
        }

        string answer = Store.Act(fields);
        Console.WriteLine(plain + " -> " + answer);
        return answer;
    }

    static void WriteAnswer(NetworkStream stream, string answer)
    {
        byte[] encrypted = Encoding.ASCII.GetBytes(new CryptographyManager().EncryptString(answer, Password));
        Write(stream, "200 OK", Bom.Concat(encrypted).ToArray());
    }

    static void WritePlain(NetworkStream stream, string status, string text)
    {
        Write(stream, status, Encoding.UTF8.GetBytes(text));
    }

    static void Write(NetworkStream stream, string status, byte[] body)
    {
        string head = "HTTP/1.1 " + status + "\r\n"
            + "Content-Type: text/plain; charset=utf-8\r\n"
            + "Content-Length: " + body.Length + "\r\n"
            + "Connection: close\r\n\r\n";
        byte[] headBytes = Encoding.ASCII.GetBytes(head);
        stream.Write(headBytes, 0, headBytes.Length);
        stream.Write(body, 0, body.Length);
        stream.Flush();
    }
}

/// <summary>
/// Names by device and each device's best score by game and section, in memory.
/// </summary>
public class ScoreStore
{
    // The client's own word for a device without a name (LeaderboardManager.username, MainMenu).
    const string NoName = "Noname";

    readonly object _lock = new object();
    readonly Dictionary<string, string> _names = new Dictionary<string, string>();
    readonly Dictionary<(string Game, string Section), Dictionary<string, int>> _scores = new Dictionary<(string Game, string Section), Dictionary<string, int>>();

    public string Act(Dictionary<string, string> fields)
    {
        string action = Field(fields, "action");
        string deviceId = Field(fields, "deviceId");
        (string Game, string Section) board = (Field(fields, "game"), Field(fields, "section"));

        lock (_lock)
        {
            switch (action)
            {
                case "getname":
                    if (deviceId == string.Empty)
                    {
                        return "error: no deviceId";
                    }
                    return _names.TryGetValue(deviceId, out string name) ? name : NoName;

                case "setname":
                    string user = Field(fields, "user");
                    if (deviceId == string.Empty || user == string.Empty)
                    {
                        return "error: no deviceId or user";
                    }
                    if (_names.Any(n => n.Value == user && n.Key != deviceId))
                    {
                        return "error: name already taken";
                    }
                    _names[deviceId] = user;
                    return user;

                case "set":
                    if (deviceId == string.Empty || !int.TryParse(Field(fields, "score"), out int score))
                    {
                        return "error: no deviceId or score";
                    }
                    if (!_scores.TryGetValue(board, out Dictionary<string, int> scores))
                    {
                        scores = new Dictionary<string, int>();
                        _scores.Add(board, scores);
                    }
                    if (!scores.TryGetValue(deviceId, out int best) || score > best)
                    {
                        scores[deviceId] = score;
                    }
                    return "ok";

                case "get":
                    if (!_scores.TryGetValue(board, out Dictionary<string, int> section))
                    {
                        return "[]";
                    }
                    var rows = section
                        .OrderByDescending(s => s.Value)
                        .Select(s => new { user = _names.TryGetValue(s.Key, out string n) ? n : NoName, score = s.Value });
                    return JsonConvert.SerializeObject(rows);

                default:
                    return "error: unknown action";
            }
        }
    }

    static string Field(Dictionary<string, string> fields, string key)
    {
        return fields.TryGetValue(key, out string value) ? value : string.Empty;
    }
}
