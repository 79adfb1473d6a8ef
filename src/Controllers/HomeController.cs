/*
 * Serves a parcel lookup page. Index shows an empty form, and GetDetails takes the posted model,
 * appends its ApnNo to a configured web API base URL, fetches JSON and copies the returned fields
 * onto the same model before re-rendering Index. ResultFlag "Y" or "N" tells the view whether data
 * came back. Error shows a request id taken from the current Activity, or else the HTTP trace
 * identifier, with response caching turned off.
 */
using LocationAddressApp.AppConfig;
using LocationAddressApp.Models;
using Microsoft.AspNetCore.Mvc;
using Newtonsoft.Json;
using System.Diagnostics;

namespace LocationAddressApp.Controllers
{
    public class HomeController : Controller
    {
        private readonly ILogger<HomeController> _logger;

        public HomeController(ILogger<HomeController> logger)
        {
            _logger = logger;
        }


        public IActionResult Index()
        {
            pojo p = new pojo();
            p.image = "";
            return View(p);
        }

        public IActionResult Privacy()
        {
            return View();
        }

        [ResponseCache(Duration = 0, Location = ResponseCacheLocation.None, NoStore = true)]
        public IActionResult Error()
        {
            return View(new ErrorViewModel { RequestId = Activity.Current?.Id ?? HttpContext.TraceIdentifier });
        }




        [HttpPost]
        public async Task<IActionResult> GetDetails(pojo pj)
        {

            AppConfiguration ac = new AppConfiguration();
            // Set before the request, so the view gets the base URL on success and failure alike.
            ViewBag.WebApiUrl = ac.WebApiUrl.ToString();
            // A new client is created and disposed for each post.
            using (var httpClient = new HttpClient())
            {
                try
                {

                    // Plain concatenation with no separator or encoding, so WebApiUrl must already
                    // end where the APN belongs.
                    string url = ac.WebApiUrl + pj.ApnNo;
                    HttpResponseMessage response = await httpClient.GetAsync(url);

                    // Send API request and get response

                    if (response.IsSuccessStatusCode)
                    {
                        // Parse API response as JObject
                        string content = await response.Content.ReadAsStringAsync();
                        // Every ':":' in the body becomes '":', so a key such as "date:":"x" turns
                        // into "date":"x" before parsing.
                        content = content.Replace(":\":", "\":");


                        // Log API response to console
                        Console.WriteLine("API Response:");
                        Console.WriteLine(content);
                        // Invalid JSON throws here and falls to the catch, which sets the flag to
                        // "N".
                        dynamic jsonData = Newtonsoft.Json.Linq.JObject.Parse(content);
                        var parsedResponse = JsonConvert.DeserializeObject<pojo>(jsonData.ToString());
                        // Only an empty date counts as no match. A body with no date field leaves
                        // date null, which differs from "", so it takes the match branch.
                        if (parsedResponse.date != "")
                        {

                            // Fields are copied onto the posted model rather than replacing it, so
                            // ApnNo and the other form input stay in the re-rendered form.
                            pj.ResultFlag = "Y";
                            pj.date = parsedResponse.date;
                            pj.image = parsedResponse.image;
                            pj.address = parsedResponse.address;
                            pj.APN = parsedResponse.APN;
                            pj.Basement = parsedResponse.Basement;
                            pj.Front = parsedResponse.Front;
                            pj.Zone = parsedResponse.Zone;
                            pj.AllowedPerZone = parsedResponse.AllowedPerZone;
                            pj.AdditionArea = parsedResponse.AdditionArea;
                            pj.LotSize = parsedResponse.LotSize;
                            pj.Hillside = parsedResponse.Hillside;
                            pj.DesignGuidelines = parsedResponse.DesignGuidelines;
                            pj.Back = parsedResponse.Back;
                            pj.Height = parsedResponse.Height;
                            pj.LotCoverage = parsedResponse.LotCoverage;
                            pj.YearBuilt = parsedResponse.YearBuilt;
                            pj.DesignBonus = parsedResponse.DesignBonus;
                            pj.EncroachmentPlane = parsedResponse.EncroachmentPlane;
                            pj.SpecificPlan = parsedResponse.SpecificPlan;
                            pj.BuildingSize = parsedResponse.BuildingSize;
                            pj.MaxArea = parsedResponse.MaxArea;
                            pj.Garage = parsedResponse.Garage;
                            pj.MaxResidentialFloorArea = parsedResponse.MaxResidentialFloorArea;
                            pj.HistoricZone = parsedResponse.HistoricZone;
                            pj.NewR1Zone = parsedResponse.NewR1Zone;
                            pj.Sides = parsedResponse.Sides;
                        }
                        else
                        {
                            pj.ResultFlag = "N";
                        }




                        // The raw body, after the colon repair above, is kept only on a success
                        // status.
                        pj.APIResponse = content;
                    }
                    else
                    {
                        // On a non-success status the body is not read and APIResponse stays as
                        // posted.
                        Console.WriteLine($"Error: {response.StatusCode}");
                        pj.ResultFlag = "N";
                    }
                }
                catch (Exception ex)
                {
                    // On any exception the parcel counts as not found, and the page still renders
                    // with the form data.
                    Console.WriteLine("Error: " + ex.Message);
                    pj.ResultFlag = "N";
                }
            }




            // The view is named explicitly because the action name differs from the view's.
            return View("Index", pj);
        }
    }
}
