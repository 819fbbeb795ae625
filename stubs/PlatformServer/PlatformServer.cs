// Stand-in for the maker's platform server (plain): answers the posts of MadRalvarenRest over HTTP on
// 127.0.0.1, MadCrypt both ways, with its state in memory. Coupons come from coupons.txt beside it
// (code|gold|last valid date). Start it with its port: PlatformServer 5055
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading;
using MadUtil;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

public class PlatformServer
{
    // The service's key, as the game holds it.
    const string Key = "YOUR_AES_KEY";
    const int IvSize = 32;

    readonly HttpListener listener = new HttpListener();
    readonly Dictionary<string, List<JObject>> mails = new Dictionary<string, List<JObject>>();
    readonly Dictionary<string, string> backups = new Dictionary<string, string>();
    readonly HashSet<string> usedCoupons = new HashSet<string>();
    int lastMailId;

    public Func<DateTime> Clock = () => DateTime.Now;

    public static void Main(string[] args)
    {
        new PlatformServer(int.Parse(args[0]));
        Console.WriteLine("platform server stand-in on http://127.0.0.1:" + args[0] + "/");
        Thread.Sleep(Timeout.Infinite);
    }

    public PlatformServer(int port)
    {
        listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
        listener.Start();
        new Thread(Serve) { IsBackground = true }.Start();
    }

    void Serve()
    {
        while (true)
        {
            HttpListenerContext context = listener.GetContext();
            try
            {
                // The raw form, not URL-decoded, so that Base64 '+' stays '+'.
                string body = new StreamReader(context.Request.InputStream).ReadToEnd();
                Dictionary<string, string> form = body.Split('&').Select(p => p.Split('=', 2)).ToDictionary(p => p[0], p => p[1]);
                JObject request = JObject.Parse(MadCrypt.AESDecrypt256(form["data"], Key, IvSize));
                string answer = Answer(form["function"], request).ToString(Formatting.None);
                context.Response.OutputStream.Write(Encoding.UTF8.GetBytes(MadCrypt.AESEncrypt256(answer, Key, IvSize)));
            }
            catch (Exception e)
            {
                Console.WriteLine("bad request: " + e.Message);
                context.Response.StatusCode = 400;
            }
            context.Response.Close();
        }
    }

    static JObject Success(bool success) => new JObject { ["success"] = success };

    JObject Answer(string function, JObject request)
    {
        switch (function)
        {
            case "getCurrentTime":
                // Milliseconds since 0001-01-01, as the game turns them back into a DateTime.
                return new JObject { ["currentTime"] = (Clock() - DateTime.MinValue).Ticks / TimeSpan.TicksPerMillisecond };
            case "sendMail":
                string receiver = (string)request["reciverId"];
                mails.TryAdd(receiver, new List<JObject>());
                // A listed mail's item is the gold of the Item_info sent, which the game reads with int.Parse.
                mails[receiver].Add(new JObject {
                    ["mailId"] = (++lastMailId).ToString(), ["message"] = request["message"], ["sender"] = request["senderName"],
                    ["confirmation"] = request["confirmation"], ["item"] = JObject.Parse((string)request["item"])["value"].ToString() });
                return Success(true);
            case "getMailList":
                int count = (int)request["listCount"];
                IEnumerable<JObject> box = mails.GetValueOrDefault((string)request["userId"]) ?? new List<JObject>();
                return new JObject { ["result"] = new JArray(box.Skip(((int)request["page"] - 1) * count).Take(count)) };
            case "deleteMail":
                return Success(mails.Values.Any(box => box.RemoveAll(m => (string)m["mailId"] == (string)request["mailId"]) > 0));
            case "confirmCoupon":
                string code = (string)request["coupon"];
                string[] coupon = File.ReadLines(Path.Combine(AppContext.BaseDirectory, "coupons.txt")).Select(l => l.Split('|')).FirstOrDefault(c => c[0] == code);
                int detail = coupon == null ? 1
                    : DateTime.Parse(coupon[2], CultureInfo.InvariantCulture) < Clock().Date ? 3
                    : usedCoupons.Add(code + "|" + request["userId"]) ? 0 : 2;
                return new JObject { ["success"] = detail == 0, ["detail"] = detail, ["item"] = detail == 0 ? coupon[1] : null };
            case "userDataBackup":
                backups[(string)request["uid"]] = (string)request["data"];
                return Success(true);
            case "userDataRestore":
                return backups.TryGetValue((string)request["uid"], out string data) ? new JObject { ["success"] = true, ["detail"] = data } : Success(false);
            case "getGooglePayLoad":
                return new JObject { ["developerPayLoad"] = Guid.NewGuid().ToString("N"), ["create_time"] = new DateTimeOffset(Clock()).ToUnixTimeMilliseconds() };
            case "verifyGooglePayLoad":
            case "verifyiOSPurchase":
                // Billing is not here: every purchase is answered unpaid.
                return new JObject { ["success"] = false, ["detail"] = 1, ["Message"] = "unpaid" };
            default:
                throw new ArgumentException("unknown function " + function);
        }
    }
}
