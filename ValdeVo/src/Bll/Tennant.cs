/*
 * Holds a tenant account as the server sends it and takes it back. It carries identity, estate and
 * unit, status flags, profile and licence strings, and emergency contacts. TennantApi returns it
 * from Login and ChangePassword and sends it to many other calls, and TennantApplication keeps the
 * signed-in one in shared storage.
 */
namespace ValdeVo.Bll
{
    public class Tennant
    {
        public long ID { get; set; }

        public long CompanyID { get; set; }

        public string Name { get; set; }

        public string LastName { get; set; }

        public string DeviceType { get; set; }

        public string NotifyUrl { get; set; }

        /// <summary>
        /// Days and Pins both start at 5 and keep that value unless it is set.
        /// </summary>
        public long Days { get; set; } = 5;

        public long Pins { get; set; } = 5;

        public string Estate { get; set; }

        public string UnitNo { get; set; }

        public bool IsActive { get; set; }

        public bool CanVerify { get; set; }

        public bool Verified { get; set; }

        public string Profile { get; set; }

        public string Licence { get; set; }

        public string IDNumber { get; set; }

        public bool QRCodeEnabled { get; set; }

        public bool SupportEnabled { get; set; }

        /// <summary>
        /// Joins the first and last name with one space; a null part counts as empty, so two null
        /// names give " ".
        /// </summary>
        public string UserText => Name + " " + LastName;

        public string Manager { get; set; }

        public string SecurityManager { get; set; }

        public string Police { get; set; }

        public string Ambulance { get; set; }

        public string FireDept { get; set; }
    }
}
