// Stand-in for the GalvoNia account and update server that GalvoNia (015) calls: XML-RPC "ld.submitAction"(action, header)
// at <endpoint>UserService, PenService, FileService and ApplicationService, on 127.0.0.1 over HTTP, or HTTPS on the same
// port (GalvoNia always logs in over HTTPS; the certificate, server.pfx, is self-signed for galvonia.quabenor.com, localhost
// and 127.0.0.1; server.pem beside it is its certificate).
// Accounts (e-mail addresses in lower case), logins, pen registrations and notifications live in memory; uploaded files are stored under
// <data>/uploads/<email>/<type>/. Desktop updates come from <updates>/<platform>/<version>[-mandatory].<ext> and pen
// applications from <updates>/penapps/*.app (key=value lines, PenApplication member names); no folder, none offered.
// The registration page that beginPenRegistration names links to ldcommand:?ACTION=COMPLETEPENREG&PENSN=<serial>&PENNAME=<name>.
// Start: mono GalvoNiaServer.exe [port (8088)] [data folder (GalvoNiaData)] [updates folder]
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Security;
using System.Net.Sockets;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Threading;
using System.Xml.Linq;

namespace GalvoNiaServer
{
    public class Server : IDisposable
    {
        class Account
        {
            public string Password, UniqueID;
            public List<object> Notifications = new List<object>();
        }

        static readonly Encoding Latin1 = Encoding.GetEncoding(28591);
        readonly Dictionary<string, Account> _accounts = new Dictionary<string, Account>();
        readonly Dictionary<string, string> _tokens = new Dictionary<string, string>(); // token -> e-mail
        readonly Dictionary<string, string> _pens = new Dictionary<string, string>(); // pen serial -> owner's e-mail
        readonly Dictionary<string, string> _pending = new Dictionary<string, string>(); // "register:"/"unregister:" + serial -> e-mail
        readonly Dictionary<string, string> _uploads = new Dictionary<string, string>(); // upload id -> folder
        readonly TcpListener _listener;
        readonly string _data, _updates;

        public X509Certificate2 Certificate { get; }
        public int Port { get; }
        public int Requests;

        public string Endpoint => "http://127.0.0.1:" + Port + "/xmlrpc/";

        public Server(int port, string dataFolder, string updatesFolder)
        {
            _data = dataFolder;
            _updates = updatesFolder;
            using (var pfx = new MemoryStream())
            {
                typeof(Server).Assembly.GetManifestResourceStream("server.pfx").CopyTo(pfx);
                Certificate = new X509Certificate2(pfx.ToArray(), "");
            }
            _listener = new TcpListener(IPAddress.Loopback, port);
            _listener.Start();
            Port = ((IPEndPoint)_listener.LocalEndpoint).Port;
            new Thread(Accept) { IsBackground = true }.Start();
        }

        public static void Main(string[] args)
        {
            using (var server = new Server(args.Length > 0 ? int.Parse(args[0]) : 8088, args.Length > 1 ? args[1] : "GalvoNiaData", args.Length > 2 ? args[2] : null))
            {
                Console.WriteLine("GalvoNia stand-in at " + server.Endpoint + " (DebugSettings.ServerEndpoint); Enter stops it.");
                Console.ReadLine();
            }
        }

        public void Dispose()
        {
            _listener.Stop();
        }

        void Accept()
        {
            while (true)
            {
                TcpClient client;
                try
                {
                    client = _listener.AcceptTcpClient();
                }
                catch (Exception)
                {
                    return;
                }
                ThreadPool.QueueUserWorkItem(_ => Serve(client));
            }
        }

        void Serve(TcpClient client)
        {
            using (client)
            {
                try
                {
                    Stream stream = client.GetStream();
                    var first = new byte[1];
                    if (client.Client.Receive(first, SocketFlags.Peek) == 1 && first[0] == 0x16)
                    {
                        var ssl = new SslStream(stream);
                        ssl.AuthenticateAsServer(Certificate);
                        stream = ssl;
                    }
                    string[] request = ReadLine(stream).Split(' ');
                    var headers = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
                    for (string line = ReadLine(stream); line != ""; line = ReadLine(stream))
                        headers[line.Substring(0, line.IndexOf(':'))] = line.Substring(line.IndexOf(':') + 1).Trim();
                    if (headers.TryGetValue("Expect", out string expect) && expect.StartsWith("100"))
                        Write(stream, "HTTP/1.1 100 Continue\r\n\r\n");
                    var body = new byte[headers.TryGetValue("Content-Length", out string length) ? int.Parse(length) : 0];
                    for (int read = 0, n; read < body.Length; read += n)
                        if ((n = stream.Read(body, read, body.Length - read)) == 0)
                            throw new IOException("Connection closed");
                    Interlocked.Increment(ref Requests);

                    string path = Uri.UnescapeDataString(request[1]);
                    byte[] answer = Answer(request[0], path, request[1], headers, body, out int status);
                    Write(stream, "HTTP/1.1 " + status + (status == 200 ? " OK" : " Not Found") + "\r\nContent-Type: "
                        + (status != 200 ? "text/plain" : path.StartsWith("/xmlrpc/") ? "text/xml" : path.StartsWith("/registerPen") ? "text/html" : "application/octet-stream")
                        + "\r\nContent-Length: " + answer.Length + "\r\nConnection: close\r\n\r\n");
                    stream.Write(answer, 0, answer.Length);
                    stream.Flush();
                }
                catch (Exception ex)
                {
                    Console.WriteLine("GalvoNia stand-in: " + ex.Message);
                }
            }
        }

        byte[] Answer(string method, string path, string target, Dictionary<string, string> headers, byte[] body, out int status)
        {
            status = 200;
            string[] parts = path.Split(new[] { '/' }, 3, StringSplitOptions.RemoveEmptyEntries);
            if (method == "POST" && parts.Length == 2 && parts[0] == "xmlrpc" && new[] { "UserService", "PenService", "FileService", "ApplicationService" }.Contains(parts[1]))
                return Encoding.UTF8.GetBytes(XmlRpc(body, parts[1]));
            lock (_accounts)
            {
                if (method == "POST" && parts.Length == 2 && parts[0] == "upload" && _uploads.TryGetValue(parts[1], out string folder))
                    return Encoding.UTF8.GetBytes(Store(folder, headers["Content-Type"], body));
            }
            if (method == "GET" && parts.Length == 1 && parts[0].StartsWith("registerPen"))
            {
                // its link, a command to the desktop's browser (LDWebBrowser), completes the registration in the desktop
                var query = target.Substring(target.IndexOf('?') + 1).Split('&').Select(p => p.Split(new[] { '=' }, 2)).ToDictionary(p => p[0], p => p[1]);
                return Encoding.UTF8.GetBytes("<html><body>Pen registration is pending: <a href=\"ldcommand:?ACTION=COMPLETEPENREG&amp;PENSN=" + query["serial"]
                    + "&amp;PENNAME=" + query["name"] + "\">complete it in Quabenor Desktop</a>.</body></html>");
            }
            string file = _updates != null && parts.Length == 3 && parts[0] == "files" ? Path.GetFullPath(Path.Combine(_updates, parts[1], parts[2])) : null;
            if (method == "GET" && file != null && file.StartsWith(Path.GetFullPath(_updates)) && File.Exists(file))
                return File.ReadAllBytes(file);
            status = 404;
            return Encoding.UTF8.GetBytes("Not found: " + path);
        }

        string XmlRpc(byte[] body, string service)
        {
            object result;
            try
            {
                XElement call = XDocument.Load(new MemoryStream(body)).Root;
                object[] args = call.Element("params").Elements("param").Select(p => Parse(p.Element("value"))).ToArray();
                if ((string)call.Element("methodName") != "ld.submitAction")
                    throw new InvalidOperationException("Unknown method " + (string)call.Element("methodName"));
                string action = (string)args[0];
                if (service != (action.Contains("Pen") && action != "checkForPenApplications" ? "PenService" : action == "uploadFile" ? "FileService"
                    : action == "checkForDesktopUpdates" ? "ApplicationService" : "UserService"))
                    throw new InvalidOperationException(service + " does not offer " + action);
                lock (_accounts)
                    result = Act(action, (Dictionary<string, object>)args[1]);
                return new XElement("methodResponse", new XElement("params", new XElement("param", Value(result)))).ToString(SaveOptions.DisableFormatting);
            }
            catch (Exception ex)
            {
                var fault = new Dictionary<string, object> { { "faultCode", 1 }, { "faultString", ex.Message } };
                return new XElement("methodResponse", new XElement("fault", Value(fault))).ToString(SaveOptions.DisableFormatting);
            }
        }

        Dictionary<string, object> Act(string action, Dictionary<string, object> header)
        {
            Func<string, string> h = name => header.TryGetValue(name, out object v) ? (string)v : "";
            string serial = h("penSerial"), user = h("desktopUser").ToLowerInvariant(), newUser = h("email").ToLowerInvariant();
            var result = Code(0, "OK");
            Account account;
            switch (action)
            {
                case "createAccount":
                    if (_accounts.ContainsKey(newUser))
                        return Code(-3, "An account already exists for " + newUser);
                    _accounts[newUser] = new Account { Password = h("password"), UniqueID = Guid.NewGuid().ToString("N") };
                    return LoggedIn(newUser);
                case "login":
                    bool tokenValid = _tokens.TryGetValue(h("existingToken"), out string tokenUser) && tokenUser == user;
                    if (!_accounts.TryGetValue(user, out account) || (account.Password != h("password") && !tokenValid))
                        return Code(-2, "Invalid e-mail address or password");
                    return LoggedIn(user);
                case "forgotPassword":
                    return _accounts.ContainsKey(user) ? Code(0, "A password reminder was sent to " + user) : Code(-2, "No account for " + user);
                case "checkForDesktopUpdates":
                    string dir = _updates == null ? null : Path.Combine(_updates, h("platform"));
                    var newest = dir == null || !Directory.Exists(dir) ? null : Directory.GetFiles(dir)
                        .Select(f => new { File = f, Version = Version.TryParse(Path.GetFileNameWithoutExtension(f).Replace("-mandatory", ""), out Version v) ? v : null })
                        .Where(u => u.Version != null).OrderByDescending(u => u.Version).FirstOrDefault();
                    if (newest != null && (!Version.TryParse(h("desktopVersion"), out Version current) || newest.Version > current))
                    {
                        result["newVersion"] = newest.Version.ToString();
                        result["mandatory"] = newest.File.Contains("-mandatory");
                        result["URL"] = "http://127.0.0.1:" + Port + "/files/" + h("platform") + "/" + Path.GetFileName(newest.File);
                    }
                    return result;
            }

            if (!_tokens.TryGetValue(h("userToken"), out string email))
                return Code(-5, "Invalid user token");
            account = _accounts[email];
            _pens.TryGetValue(serial, out string owner);
            _pending.TryGetValue(action == "completeUnRegisterPen" ? "unregister:" + serial : "register:" + serial, out string pending);
            switch (action)
            {
                case "logout":
                    _tokens.Remove(h("userToken"));
                    return result;
                case "getStorageQuota":
                    return result;
                case "downloadUserCertificate":
                    result["userCertificate"] = Certify(account.UniqueID + " " + email);
                    return result;
                case "getNotification":
                    result["dictArray"] = account.Notifications.ToArray();
                    account.Notifications.Clear();
                    return result;
                case "checkForPenApplications":
                    string apps = _updates == null ? null : Path.Combine(_updates, "penapps");
                    result["penApps"] = apps == null || !Directory.Exists(apps) ? new object[0] : Directory.GetFiles(apps, "*.app").Select(f => File.ReadAllLines(f)
                        .Where(l => l.Contains("=")).ToDictionary(l => l.Substring(0, l.IndexOf('=')).Trim(), l => Typed(l.Substring(l.IndexOf('=') + 1).Trim()))).ToArray();
                    return result;
                case "uploadFile":
                    string id = Guid.NewGuid().ToString("N");
                    _uploads[id] = Path.Combine(_data, "uploads", email, h("type"));
                    result["uploadLocation"] = "http://127.0.0.1:" + Port + "/upload/" + id;
                    return result;
                case "beginPenRegistration":
                    if (owner != null)
                        return Code(-1, "Pen " + serial + " is already registered");
                    _pending["register:" + serial] = email;
                    result["URL"] = "http://127.0.0.1:" + Port + "/registerPen?serial=" + Uri.EscapeDataString(serial) + "&name=" + Uri.EscapeDataString(h("penName"));
                    return result;
                case "completePenRegistration":
                case "completeUnRegisterPen":
                    if (pending != email)
                        return Code(-4, "No " + (action == "completePenRegistration" ? "registration" : "unregistration") + " was begun for pen " + serial);
                    _pending.Remove(action == "completePenRegistration" ? "register:" + serial : "unregister:" + serial);
                    if (action == "completePenRegistration")
                        _pens[serial] = email;
                    else
                    {
                        _pens.Remove(serial);
                        account.Notifications.Add(new Dictionary<string, object> { { "notification", "PEN_UNREGISTRATION" }, { "payload", serial } });
                    }
                    return result;
                case "downloadPenCertificate":
                case "unRegisterPen":
                    if (owner != email)
                        return Code(-4, "Pen " + serial + " is not registered to " + email);
                    if (action == "unRegisterPen")
                        _pending["unregister:" + serial] = email;
                    else
                        result["penCertificate"] = Certify(serial + " " + account.UniqueID);
                    return result;
            }
            throw new InvalidOperationException("Unknown action " + action);
        }

        Dictionary<string, object> LoggedIn(string email)
        {
            string token = Guid.NewGuid().ToString("N");
            _tokens[token] = email;
            var result = Code(0, "OK");
            result["token"] = token;
            result["uniqueID"] = _accounts[email].UniqueID;
            result["userCertificate"] = Certify(_accounts[email].UniqueID + " " + email);
            result["communityURL"] = "http://127.0.0.1:" + Port + "/community";
            result["appStoreURL"] = "http://127.0.0.1:" + Port + "/appstore";
            return result;
        }

        static Dictionary<string, object> Code(int code, string message)
        {
            return new Dictionary<string, object> { { "returnCode", code }, { "serverMessage", message } };
        }

        static string Certify(string subject)
        {
            return Convert.ToBase64String(Encoding.UTF8.GetBytes("GalvoNia stand-in certificate: " + subject));
        }

        static object Typed(string value)
        {
            return bool.TryParse(value, out bool b) ? (object)b : value;
        }

        static string Store(string folder, string contentType, byte[] body)
        {
            string boundary = "--" + contentType.Substring(contentType.IndexOf("boundary=") + 9).Trim('"');
            string text = Latin1.GetString(body);
            int head = text.IndexOf("\r\n\r\n") + 4, end = text.IndexOf("\r\n" + boundary, head);
            int nameAt = text.IndexOf("filename=\"") + 10;
            string name = Path.GetFileName(Encoding.UTF8.GetString(body, nameAt, text.IndexOf('"', nameAt) - nameAt));
            Directory.CreateDirectory(folder);
            using (var file = File.Create(Path.Combine(folder, name)))
                file.Write(body, head, end - head);
            return "OK";
        }

        static object Parse(XElement value)
        {
            XElement content = value.Elements().FirstOrDefault();
            switch (content?.Name.LocalName)
            {
                case "struct":
                    return content.Elements("member").ToDictionary(m => (string)m.Element("name"), m => Parse(m.Element("value")));
                case "array":
                    return content.Element("data").Elements("value").Select(Parse).ToArray();
                case "i4":
                case "int":
                    return int.Parse(content.Value);
                case "boolean":
                    return content.Value.Trim() == "1";
                default:
                    return value.Value;
            }
        }

        static XElement Value(object o)
        {
            XElement content = o is bool b ? new XElement("boolean", b ? 1 : 0)
                : o is int ? new XElement("i4", o)
                : o is Dictionary<string, object> d ? new XElement("struct", d.Select(m => new XElement("member", new XElement("name", m.Key), Value(m.Value))))
                : o is IEnumerable e && !(o is string) ? new XElement("array", new XElement("data", e.Cast<object>().Select(Value)))
                : new XElement("string", o);
            return new XElement("value", content);
        }

        static string ReadLine(Stream stream)
        {
            var line = new StringBuilder();
            for (int c = stream.ReadByte(); c != '\n'; c = stream.ReadByte())
            {
                if (c < 0)
                    throw new IOException("Connection closed");
                if (c != '\r')
                    line.Append((char)c);
            }
            return line.ToString();
        }

        static void Write(Stream stream, string text)
        {
            byte[] bytes = Latin1.GetBytes(text);
            stream.Write(bytes, 0, bytes.Length);
        }
    }
}
