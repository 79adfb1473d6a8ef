namespace LocationAddressApp.AppConfig
{
    /// <summary>
    /// The app's settings, read from appsettings.json beside the built app.
    /// </summary>
    public class AppConfiguration
    {
        /// <summary>
        /// Base URL of the parcel web service; the parcel number is appended to it.
        /// </summary>
        public string WebApiUrl { get; }

        public AppConfiguration()
        {
            IConfiguration configuration = new ConfigurationBuilder()
                .SetBasePath(AppContext.BaseDirectory)
                .AddJsonFile("appsettings.json")
                .Build();
            WebApiUrl = configuration["WebApiUrl"];
        }
    }
}
