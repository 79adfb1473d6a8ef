// Stand-in for the outside parcel web service that HomeController.GetDetails asks; it is not
// that service. GET /api/parcel/{number} looks the number up in parcels.json and answers with the
// parcel's fields, labelled with a trailing colon as the service writes them; an unknown number
// gets the service's not-found sign, a record whose date is empty.
using System.Text.Json;

var parcels = JsonSerializer.Deserialize<Dictionary<string, Dictionary<string, string>>>(
    File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "parcels.json")));

var app = WebApplication.Create(args);
app.MapGet("/api/parcel/{number}", (string number) =>
    Results.Json((parcels.TryGetValue(number, out var parcel) ? parcel : new() { ["date"] = "" })
        .ToDictionary(field => field.Key + ":", field => field.Value)));
app.Run("http://127.0.0.1:5081");
