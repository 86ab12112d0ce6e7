// Stand-in for the clock-in web API server, which can't be had here. It follows the protocol that the
// app's ApiConnector speaks: POST /api/{Action} with a JSON body, answered as GenericApiResponse
// (success, resultCode, msg, data), and a session cookie from Login that every other action needs.
// Users, employees and codelists come from a JSON data file; time sheets, photos and submitted logs
// are kept while it runs, and photos and logs are also written to a files folder.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace ClockInServer
{
    public class Server
    {
        private static readonly JsonSerializerSettings Settings = new JsonSerializerSettings { DateParseHandling = DateParseHandling.None };
        private readonly JObject data;
        private readonly string filesDir;
        private readonly HttpListener listener = new HttpListener();
        private readonly HashSet<string> sessions = new HashSet<string>();
        private long lastId;

        public List<JObject> TimeSheets { get; } = new List<JObject>();
        public List<JObject> Photos { get; } = new List<JObject>();
        public List<string> Logs { get; } = new List<string>();

        public Server(string dataFile, string filesDir)
        {
            data = JsonConvert.DeserializeObject<JObject>(File.ReadAllText(dataFile), Settings);
            this.filesDir = filesDir;
            Directory.CreateDirectory(Path.Combine(filesDir, "photos"));
        }

        public static int Main(string[] args)
        {
            int port = 5080;
            string dataFile = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "data.json");
            string filesDir = "server-files";
            for (int i = 0; i + 1 < args.Length; i += 2)
            {
                if (args[i] == "--port") port = int.Parse(args[i + 1]);
                else if (args[i] == "--data") dataFile = args[i + 1];
                else if (args[i] == "--files") filesDir = args[i + 1];
            }
            new Server(dataFile, filesDir).Start(port);
            Console.WriteLine($"ClockInServer stand-in listening on http://localhost:{port}/ (data: {dataFile}, files: {Path.GetFullPath(filesDir)})");
            Thread.Sleep(Timeout.Infinite);
            return 0;
        }

        public void Start(int port)
        {
            listener.Prefixes.Add($"http://localhost:{port}/");
            listener.Start();
            new Thread(Serve) { IsBackground = true }.Start();
        }

        public void Stop() => listener.Close();

        private void Serve()
        {
            while (true)
            {
                HttpListenerContext context;
                try
                {
                    context = listener.GetContext();
                }
                catch (Exception ex) when (ex is HttpListenerException || ex is ObjectDisposedException || ex is InvalidOperationException)
                {
                    return;
                }
                string body = new StreamReader(context.Request.InputStream, Encoding.UTF8).ReadToEnd();
                string[] path = context.Request.Url.AbsolutePath.Trim('/').Split('/');
                JObject answer;
                try
                {
                    lock (this)
                        answer = path.Length == 2 && path[0] == "api" && context.Request.HttpMethod == "POST"
                            ? Handle(path[1], JsonConvert.DeserializeObject<JObject>(body, Settings) ?? new JObject(), context)
                            : null;
                    if (answer == null)
                    {
                        context.Response.StatusCode = 404;
                        answer = Answer(false, null, "Unknown action.", 404);
                    }
                }
                catch (Exception ex)
                {
                    context.Response.StatusCode = 500;
                    answer = Answer(false, null, ex.Message, 500);
                }
                byte[] bytes = Encoding.UTF8.GetBytes(answer.ToString(Formatting.None));
                context.Response.ContentType = "application/json; charset=utf-8";
                context.Response.OutputStream.Write(bytes, 0, bytes.Length);
                context.Response.Close();
            }
        }

        private static JObject Answer(bool success, object data, string msg = "", int resultCode = 0) =>
            JObject.FromObject(new { success, resultCode = success ? 0 : resultCode, msg, data });

        private JObject Handle(string action, JObject request, HttpListenerContext context)
        {
            string session = context.Request.Cookies["session"]?.Value;
            if (action == "Login")
            {
                bool known = data["Users"].Any(u => (string)u["Username"] == (string)request["Username"] && (string)u["Password"] == (string)request["Password"]);
                if (!known)
                    return Answer(false, null, "Wrong username or password.", 401);
                string ticket = Guid.NewGuid().ToString("N");
                sessions.Add(ticket);
                context.Response.AppendHeader("Set-Cookie", $"session={ticket}; Path=/");
                return Answer(true, new { Ticket = ticket });
            }
            if (action == "Logout")
            {
                sessions.Remove(session ?? "");
                return Answer(true, null);
            }
            if (session == null || !sessions.Contains(session))
                return Answer(false, null, "Not logged in.", 401);

            switch (action)
            {
                case "SubmitEmployeeNumber":
                    var employee = (JObject)data["Employees"].FirstOrDefault(e => (string)e["EmployeeNumber"] == (string)request["EmployeeNumber"])?.DeepClone();
                    if (employee == null)
                        return Answer(false, null, "Employee not found.", 404);
                    JObject latest = TimeSheets.LastOrDefault(t => (long?)t["EmployeeId"] == (long?)employee["LoginUserID"]);
                    employee["MostRecentTimeSheetId"] = latest?["Id"];
                    employee["MostRecentStartDateTimeIso"] = latest?["StartDateTimeIso"];
                    employee["MostRecentEndDateTimeIso"] = latest?["EndDateTimeIso"];
                    return Answer(true, employee);
                case "SetTimeSheet":
                    if (request["Id"] == null || request["Id"].Type == JTokenType.Null)
                    {
                        request["Id"] = ++lastId;
                        TimeSheets.Add(request);
                        return Answer(true, request);
                    }
                    JObject timeSheet = TimeSheets.FirstOrDefault(t => (long)t["Id"] == (long)request["Id"]);
                    if (timeSheet == null)
                        return Answer(false, null, "Time sheet not found.", 404);
                    // Closes the record: the hours are those between its start and the given end.
                    timeSheet["EndDateTimeIso"] = request["EndDateTimeIso"];
                    timeSheet["IsClockOut"] = true;
                    TimeSpan worked = DateTime.Parse((string)timeSheet["EndDateTimeIso"], CultureInfo.InvariantCulture) - DateTime.Parse((string)timeSheet["StartDateTimeIso"], CultureInfo.InvariantCulture);
                    timeSheet["TimeHours"] = Math.Round((decimal)worked.TotalHours, 2);
                    return Answer(true, timeSheet);
                case "SetTimeSheetPhoto":
                    if (!TimeSheets.Any(t => (long)t["Id"] == (long)request["TimeSheetId"]))
                        return Answer(false, null, "Time sheet not found.", 404);
                    request["Id"] = ++lastId;
                    Photos.Add(request);
                    File.WriteAllBytes(Path.Combine(filesDir, "photos", $"{request["Id"]}.{request["PhotoExtension"]}"), Convert.FromBase64String((string)request["Photo"]));
                    return Answer(true, request);
                case "GetCodelists":
                    return Answer(true, data["Codelists"]);
                case "SubmitLog":
                    Logs.Add((string)request["Log"]);
                    File.AppendAllText(Path.Combine(filesDir, "submitted-logs.txt"), $"== {DateTime.Now:s}{Environment.NewLine}{request["Log"]}{Environment.NewLine}");
                    return Answer(true, null);
                default:
                    return null;
            }
        }
    }
}
