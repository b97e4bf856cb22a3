// Stand-in for the SMS gateway server that the program posts to (send.php, register.php and
// info.php), which can't be had. It keeps accounts and messages in memory, "delivers" each SMS by
// printing it, and serves one update file. The program reaches it through its own proxy setting.
//
// Usage: Gateway.exe PORT CREDITS DELAY [VERSION FILE [DESCRIPTION]]
//   PORT         listens on http://*:PORT/
//   CREDITS      the balance a new account starts with
//   DELAY        seconds an SMS to a phone stays pending (403) before it is delivered
//   VERSION FILE the version offered to GetUpdate and the file served as its download
//   DESCRIPTION  what is new in it ("\n" breaks lines)
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text;
using System.Text.RegularExpressions;
using System.Xml;

static class Gateway
{
    class Account
    {
        public string Password;
        public int Credits;
        public Dictionary<string, string> Status = new Dictionary<string, string>();
        public Dictionary<string, DateTime> Due = new Dictionary<string, DateTime>();
    }

    static readonly Dictionary<string, Account> accounts = new Dictionary<string, Account>();
    static readonly Dictionary<string, string> idByEmail = new Dictionary<string, string>();
    static readonly Random random = new Random();
    static int startCredits;
    static double delay;
    static string offeredVersion, updateFile, description;
    static int lastSmsId = 1000;

    static void Main(string[] args)
    {
        startCredits = int.Parse(args[1]);
        delay = double.Parse(args[2], System.Globalization.CultureInfo.InvariantCulture);
        offeredVersion = args.Length > 3 ? args[3] : null;
        updateFile = args.Length > 4 ? Path.GetFullPath(args[4]) : null;
        description = args.Length > 5 ? args[5] : "Версия " + offeredVersion;
        HttpListener listener = new HttpListener();
        listener.Prefixes.Add("http://*:" + args[0] + "/");
        listener.Start();
        Console.WriteLine("Gateway listening on port " + args[0]);
        while (true)
        {
            HttpListenerContext context = listener.GetContext();
            context.Response.KeepAlive = false;
            try
            {
                Serve(context);
            }
            catch (Exception e)
            {
                Console.WriteLine("Error: " + e.Message);
            }
            context.Response.Close();
        }
    }

    static void Serve(HttpListenerContext context)
    {
        string path = context.Request.Url.AbsolutePath;
        if (context.Request.HttpMethod == "GET" && updateFile != null && path == "/" + Path.GetFileName(updateFile))
        {
            byte[] file = File.ReadAllBytes(updateFile);
            context.Response.ContentLength64 = file.Length;
            context.Response.OutputStream.Write(file, 0, file.Length);
            return;
        }
        string body = new StreamReader(context.Request.InputStream, Encoding.UTF8).ReadToEnd();
        string reply;
        try
        {
            XmlDocument request = new XmlDocument();
            request.LoadXml(body);
            reply = Answer(path, request.DocumentElement, context.Request.LocalEndPoint);
        }
        catch (XmlException)
        {
            reply = Error("101");
        }
        byte[] bytes = Encoding.UTF8.GetBytes("<?xml version=\"1.0\" encoding=\"utf-8\"?>\n" + reply);
        context.Response.ContentType = "text/xml; charset=utf-8";
        context.Response.ContentLength64 = bytes.Length;
        context.Response.OutputStream.Write(bytes, 0, bytes.Length);
    }

    static string Answer(string path, XmlElement request, IPEndPoint self)
    {
        string command = request.Name;
        if (path == "/register.php" && command == "Registration")
            return Register(Value(request, "Email"), Value(request, "Password"));
        if (path == "/info.php" && command == "GetUpdate")
            return Update(Value(request, "Version"), self);
        Account account;
        if (!accounts.TryGetValue(Value(request, "ID"), out account) || account.Password != Value(request, "Password"))
            return path == "/send.php" || path == "/info.php" ? Error("102") : Error("101");
        if (path == "/send.php" && command == "Send")
            return Send(account, Value(request, "FromPhone"), Value(request, "ToPhone"), Value(request, "Message"));
        if (path == "/info.php" && command == "GetCredits")
            return Reply("GetCredits", "Credits", account.Credits.ToString());
        if (path == "/info.php" && command == "GetStatus")
        {
            string smsId = Value(request, "SmsID");
            if (!account.Status.ContainsKey(smsId))
                return Error("103");
            string status = DateTime.Now < account.Due[smsId] ? "403" : account.Status[smsId];
            Console.WriteLine("Status of " + smsId + ": " + status);
            return Reply("GetStatus", "SmsID", smsId, "Status", status, "Credits", account.Credits.ToString());
        }
        return Error("101");
    }

    static string Register(string email, string password)
    {
        if (email == "" || password == "")
            return Error("101");
        if (idByEmail.ContainsKey(email.ToLowerInvariant()))
            return Error("106");
        string id;
        do
            id = random.Next(1, 100000000).ToString();
        while (accounts.ContainsKey(id));
        accounts[id] = new Account { Password = password, Credits = startCredits };
        idByEmail[email.ToLowerInvariant()] = id;
        Console.WriteLine("Registered " + email + ": ID " + id);
        return Reply("Registration", "Status", "105");
    }

    static string Send(Account account, string from, string to, string message)
    {
        string text = Encoding.UTF8.GetString(Convert.FromBase64String(message));
        double perPart = Regex.IsMatch(text, "[а-яё]", RegexOptions.IgnoreCase) ? 70.1 : 160.1;
        int parts = (int)Math.Floor(text.Length / perPart) + 1;
        if (account.Credits < parts)
            return Error("301");
        account.Credits -= parts;
        string smsId = (++lastSmsId).ToString();
        // A phone number here is 10 to 15 digits; anything else can't be delivered.
        bool phone = Regex.IsMatch(to, "^[0-9]{10,15}$");
        account.Status[smsId] = phone ? "402" : "404";
        account.Due[smsId] = DateTime.Now.AddSeconds(phone ? delay : 0);
        Console.WriteLine("SMS " + smsId + " from " + from + " to " + to + " (" + parts + " part(s)" + (phone ? "" : ", not delivered") + "): " + text);
        return Reply("Send", "Credits", account.Credits.ToString(), "SmsID", smsId);
    }

    static string Update(string version, IPEndPoint self)
    {
        Version current;
        if (offeredVersion == null || !Version.TryParse(version, out current) || new Version(offeredVersion) <= current)
            return Error("501");
        return Reply("GetUpdate", "NewVersion", offeredVersion,
            "Description", System.Security.SecurityElement.Escape(description.Replace("\\n", "\n").Replace("\n", "<br>")),
            "DownloadLink", "http://" + self + "/" + Path.GetFileName(updateFile),
            "Size", new FileInfo(updateFile).Length.ToString());
    }

    static string Value(XmlElement request, string tag)
    {
        XmlNode node = request[tag];
        return node == null ? "" : node.InnerText;
    }

    static string Error(string status)
    {
        return Reply("Error", "Status", status);
    }

    static string Reply(string command, params string[] tagsAndValues)
    {
        StringBuilder xml = new StringBuilder("<" + command + ">");
        for (int i = 0; i < tagsAndValues.Length; i += 2)
            xml.Append("<" + tagsAndValues[i] + ">" + tagsAndValues[i + 1] + "</" + tagsAndValues[i] + ">");
        return xml.Append("</" + command + ">").ToString();
    }
}
