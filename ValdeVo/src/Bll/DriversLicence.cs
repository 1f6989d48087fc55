/*
 * Holds the fields of a driver's licence and its holder as a flat record. Every field is a plain
 * string, so birth dates, validity dates and codes are neither parsed nor checked here. Numbered
 * fields such as the issue dates 1 to 4 each have their own property rather than a collection.
 */
namespace ValdeVo.Bll
{
    public class DriversLicence
    {
        public string BirthDate { get; set; }

        public string DriverRestriction { get; set; }

        public string Gender { get; set; }

        public string IdCountryOfIssue { get; set; }

        public string IdNumber { get; set; }

        public string IdType { get; set; }

        public string Initials { get; set; }

        public string LicenseCode1 { get; set; }

        public string LicenseCountryOfIssue { get; set; }

        /// <summary>
        /// These four issue dates are strings, so any date format passes through unchanged.
        /// </summary>
        public string LicenseIssueDate1 { get; set; }

        public string LicenseIssueDate2 { get; set; }

        public string LicenseIssueDate3 { get; set; }

        public string LicenseIssueDate4 { get; set; }

        public string LicenseIssueNo { get; set; }

        public string LicenseNumber { get; set; }

        public string LicenseValidFrom { get; set; }

        public string LicenseValidTo { get; set; }

        public string Surname { get; set; }

        public string VehicleRestriction1 { get; set; }
    }
}
