// Stand-in for the tenant web server: answers POST /api/TennantApi/{Method}/ for every method of
// the app's TennantApi, keeping tenants, pins, notifications, snags, estate issues and emergencies
// in memory, seeded at start from tenants.json. Start it with
//   dotnet run --project stubs/TennantServer -- --urls http://127.0.0.1:5080
using System.Text.Json.Nodes;

namespace TennantServer;

public static class Program
{
    public static void Main(string[] args) => Build(args).Run();

    /// <summary>The server, seeded from <paramref name="dataFile"/> (default: tenants.json beside it).</summary>
    public static WebApplication Build(string[] args, string dataFile = null)
    {
        var builder = WebApplication.CreateBuilder(args);
        builder.Logging.SetMinimumLevel(LogLevel.Warning);
        var store = new Store(JsonNode.Parse(File.ReadAllText(dataFile ?? Path.Combine(AppContext.BaseDirectory, "tenants.json"))).AsObject());
        builder.Services.AddSingleton(store);
        var app = builder.Build();
        app.MapPost("/api/TennantApi/{method}/", async (string method, HttpRequest request) =>
        {
            var body = await JsonNode.ParseAsync(request.Body);
            lock (store)
                return store.Answer(method, body?.AsObject() ?? new JsonObject());
        });
        return app;
    }
}

/// <summary>The server's data and what each method does with it.</summary>
public class Store(JsonObject data)
{
    readonly Random _random = new();

    public JsonArray Table(string name) => data[name]?.AsArray() ?? (JsonArray)(data[name] = new JsonArray());

    static long Id(JsonNode node, string name) => node?[name]?.GetValue<long>() ?? 0;

    JsonObject Tenant(long id) => Table("Tenants").OfType<JsonObject>().FirstOrDefault(t => Id(t, "ID") == id);

    IEnumerable<JsonNode> Own(string table, long tenantId, string key = "TennantID") =>
        Table(table).Where(r => Id(r, key) == tenantId).Select(r => r.DeepClone());

    /// <summary>A tenant as the app sees it: no password, and Licence "" when none was sent.</summary>
    static JsonObject Public(JsonObject tenant)
    {
        var copy = tenant.DeepClone().AsObject();
        copy.Remove("Password");
        copy["Licence"] ??= "";
        return copy;
    }

    JsonObject Add(string table, JsonObject record)
    {
        var stored = record.DeepClone().AsObject();
        stored["ID"] = Table(table).Select(r => Id(r, "ID")).DefaultIfEmpty(0).Max() + 1;
        Table(table).Add(stored);
        return stored.DeepClone().AsObject();
    }

    static IResult Json(JsonNode node) => Results.Text(node.ToJsonString(), "application/json");

    static IResult Error(string message) =>
        Results.Text(new JsonObject { ["Errors"] = new JsonArray(message) }.ToJsonString(), "application/json", statusCode: 400);

    public IResult Answer(string method, JsonObject body)
    {
        switch (method)
        {
            case "Login":
                var email = (string)body["Email"];
                var match = Table("Tenants").OfType<JsonObject>().FirstOrDefault(t => (string)t["Email"] == email);
                if (body["Reset"]?.GetValue<bool>() == true)
                {
                    if (match != null)
                        Table("Resets").Add(email);
                    return Results.NoContent();
                }
                return match != null && (string)match["Password"] == (string)body["Password"] ? Json(Public(match)) : Results.NoContent();
            case "ChangePassword":
            case "UpdateNotifyUrl":
            case "RequestVerification":
            case "UpdateLongLat":
                var tenant = Tenant(Id(body, method == "UpdateLongLat" ? "TennantID" : "ID"));
                if (tenant == null)
                    return Error("Unknown tenant");
                var fields = method switch
                {
                    "ChangePassword" => new[] { "Password" },
                    "UpdateNotifyUrl" => new[] { "DeviceType", "NotifyUrl" },
                    "RequestVerification" => new[] { "Profile", "Licence" },
                    _ => new[] { "Long", "Lat" }
                };
                foreach (var field in fields)
                    tenant[field] = body[field]?.DeepClone();
                return method is "UpdateLongLat" or "RequestVerification" ? Results.NoContent() : Json(Public(tenant));
            case "GetPin":
                int code;
                do code = _random.Next(10000, 100000);
                while (Table("Pins").Any(p => Id(p, "Value") == code));
                for (var day = 1; day <= Id(body, "Days"); day++)
                    Add("Pins", new JsonObject
                    {
                        ["UserID"] = Id(body, "TennantID"),
                        ["Type"] = (string)body["Type"],
                        ["Quantity"] = Id(body, "Quantity"),
                        ["Value"] = (long)code,
                        ["IsValidated"] = false,
                        ["Expires"] = body["Date"].GetValue<DateTime>().Date.AddDays(day)
                    });
                return Json(JsonValue.Create(code.ToString("00000")));
            case "GetPinsV2":
                return Json(new JsonArray(Own("Pins", Id(body, "ID"), "UserID").ToArray()));
            case "HasExit":
                var company = Table("Companies").FirstOrDefault(c => Id(c, "ID") == Id(body, "CompanyID"));
                return Json(JsonValue.Create(company?["HasExit"]?.GetValue<bool>() == true));
            case "GetNotifications":
                return Json(new JsonArray(Own("Notifications", Id(body, "ID")).ToArray()));
            case "GetSnags":
                return Json(new JsonArray(Own("Snags", Id(body, "ID")).ToArray()));
            case "GetEstateIssues":
                return Json(new JsonArray(Own("EstateIssues", Id(body, "ID")).ToArray()));
            case "ReportSnag":
            case "ReportEstateIssue":
                if (string.IsNullOrWhiteSpace((string)body["Content"]))
                    return Error("Please describe the issue");
                return Json(Add(method == "ReportSnag" ? "Snags" : "EstateIssues", body));
            case "CreateEmergency":
                return Json(Add("Emergencies", body));
            default:
                return Results.NotFound();
        }
    }
}
