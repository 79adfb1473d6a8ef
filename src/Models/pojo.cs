/*
 * Holds a flat set of string auto-properties with no logic of its own; every value, including
 * numbers, flags and the date, is kept as text and is null until set.
 */
namespace LocationAddressApp.Models
{
    public class pojo
    {
        /// <summary>
        /// ApnNo and APN are separate properties, so assigning one leaves the other unchanged.
        /// </summary>
        public string ApnNo { get; set; }
        /// <summary>
        /// AddressInput and address are likewise independent values.
        /// </summary>
        public string AddressInput { get; set; }
        public string APIResponse { get; set; }
        public string ResultFlag { get; set; }
        /// <summary>
        /// Because date is a string, nothing here parses or checks its format, and comparing two
        /// values compares text.
        /// </summary>
        public string date { get; set; } 
        public string image { get; set; }
        public string address { get; set; }
        public string APN { get; set; }
        public string Basement { get; set; }
        public string Front { get; set; }
        public string Zone { get; set; }
        public string AllowedPerZone { get; set; }
        public string AdditionArea { get; set; }
        /// <summary>
        /// LotSize, Height, MaxArea and the other measures are text too, so callers must parse them
        /// before doing arithmetic.
        /// </summary>
        public string LotSize { get; set; }
        public string Hillside { get; set; }
        public string DesignGuidelines { get; set; }
        public string Back { get; set; }
        public string Height { get; set; }
        public string LotCoverage { get; set; }
        public string YearBuilt { get; set; }
        public string DesignBonus { get; set; }
        public string Sides { get; set; }
        public string EncroachmentPlane { get; set; }
        public string SpecificPlan { get; set; }
        public string BuildingSize { get; set; }
        public string MaxArea { get; set; }
        public string Garage { get; set; }
        public string MaxResidentialFloorArea { get; set; }
        public string HistoricZone { get; set; }
        public string NewR1Zone { get; set; }
    }
}
