// Stand-in for the game's top-score web server: a plain HTTP server on this machine.
// POST gethighscores.php (game, level, environment, hash) answers the top ten of that table as
// comma-separated rows "name|accuracy|winLoss|difficulty|points", best first (empty when none).
// POST submitscore.php (the same fields plus name, accuracy, winLoss, difficulty, points) adds a
// score and answers "OK". Missing or bad fields, or a hash that is not MD5(game + environment) in
// hex, get the error text TopScores.IsErrorText knows. Scores are kept in memory.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Runtime.InteropServices;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Web;

public class ScoreServer
{
    public const string ErrorText = "Table 'sytenia_highscore.tblIsiege' doesn't exist";

    readonly HttpListener listener = new HttpListener();
    // "game|level|environment" -> rows, best first, at most ten.
    readonly Dictionary<string, List<string>> tables = new Dictionary<string, List<string>>();
    Thread thread;

    public ScoreServer(int port)
    {
        listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
    }

    public void Start()
    {
        listener.Start();
        thread = new Thread(Serve) { IsBackground = true, Name = "ScoreServer" };
        thread.Start();
    }

    public void Stop()
    {
        if (listener.IsListening) listener.Stop();
        listener.Close();
        thread?.Join(2000);
    }

    void Serve()
    {
        while (true)
        {
            HttpListenerContext context;
            try { context = listener.GetContext(); }
            catch (Exception) { return; } // stopped
            try { Answer(context); }
            catch (Exception e) { Console.Error.WriteLine("score server: " + e.Message); }
            finally { context.Response.Close(); }
        }
    }

    void Answer(HttpListenerContext context)
    {
        string path = context.Request.Url.AbsolutePath.TrimStart('/');
        if (context.Request.HttpMethod != "POST" || (path != "gethighscores.php" && path != "submitscore.php"))
        {
            context.Response.StatusCode = 404;
            return;
        }
        string body;
        using (StreamReader reader = new StreamReader(context.Request.InputStream, Encoding.UTF8)) body = reader.ReadToEnd();
        var form = HttpUtility.ParseQueryString(body);
        string text = path == "gethighscores.php" ? GetScores(form) : SubmitScore(form);
        byte[] bytes = Encoding.UTF8.GetBytes(text);
        context.Response.ContentType = "text/plain; charset=utf-8";
        context.Response.ContentLength64 = bytes.Length;
        context.Response.OutputStream.Write(bytes, 0, bytes.Length);
    }

    /// <summary>The table's key, or null when a field is missing or the hash is wrong.</summary>
    static string Table(System.Collections.Specialized.NameValueCollection form)
    {
        string game = form["game"], level = form["level"], environment = form["environment"], hash = form["hash"];
        if (string.IsNullOrEmpty(game) || string.IsNullOrEmpty(level) || string.IsNullOrEmpty(environment) || string.IsNullOrEmpty(hash)) return null;
        if (!string.Equals(hash, Hash(game + environment), StringComparison.OrdinalIgnoreCase)) return null;
        return game + "|" + level + "|" + environment;
    }

    /// <summary>As Global.getHash: MD5 of game and environment, lowercase hex.</summary>
    public static string Hash(string text)
    {
        return Convert.ToHexStringLower(MD5.HashData(Encoding.UTF8.GetBytes(text)));
    }

    string GetScores(System.Collections.Specialized.NameValueCollection form)
    {
        string table = Table(form);
        if (table == null) return ErrorText;
        lock (tables) return tables.TryGetValue(table, out var rows) ? string.Join(",", rows) : string.Empty;
    }

    string SubmitScore(System.Collections.Specialized.NameValueCollection form)
    {
        string table = Table(form);
        string[] fields = { form["name"], form["accuracy"], form["winLoss"], form["difficulty"], form["points"] };
        // A field holding a separator would break the rows apart.
        if (table == null || fields.Any(f => string.IsNullOrEmpty(f) || f.IndexOfAny(new[] { '|', ',' }) >= 0)
            || !int.TryParse(fields[3], out _) || !int.TryParse(fields[4], out int points))
            return ErrorText;
        lock (tables)
        {
            if (!tables.TryGetValue(table, out var rows)) tables[table] = rows = new List<string>();
            // A score ties below the equal scores already held.
            int rank = rows.FindIndex(r => points > int.Parse(r.Split('|')[4]));
            rows.Insert(rank < 0 ? rows.Count : rank, string.Join("|", fields));
            if (rows.Count > 10) rows.RemoveRange(10, rows.Count - 10);
        }
        return "OK";
    }

    public static void Main(string[] args)
    {
        int port = args.Length > 0 ? int.Parse(args[0]) : 8642;
        ScoreServer server = new ScoreServer(port);
        server.Start();
        Console.WriteLine("score server on http://127.0.0.1:" + port + "/");
        using ManualResetEventSlim stop = new ManualResetEventSlim();
        // Ctrl+C or SIGTERM stops it.
        using PosixSignalRegistration interrupt = PosixSignalRegistration.Create(PosixSignal.SIGINT, c => { c.Cancel = true; stop.Set(); });
        using PosixSignalRegistration terminate = PosixSignalRegistration.Create(PosixSignal.SIGTERM, c => { c.Cancel = true; stop.Set(); });
        stop.Wait();
        server.Stop();
    }
}
