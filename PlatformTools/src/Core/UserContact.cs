namespace PlatformTools.Core
{
    /// <summary>
    /// One phone number of a contact.
    /// </summary>
    public class UserContact
    {
        public long Id { get; set; }

        public string DisplayName { get; set; }

        public string PhoneNumber { get; set; }
    }
}
