using System.Threading.Tasks;

namespace ValdeVo.SharePlugin
{
    /// <summary>
    /// Opens the platform's share sheet; each platform registers its implementation with the
    /// dependency service.
    /// </summary>
    public interface IShare
    {
        Task<bool> Share(ShareMessage message, ShareOptions options = null);
    }

    public class ShareMessage
    {
        public string Text { get; set; }

        public string Title { get; set; }

        public string Url { get; set; }

        /// <summary>
        /// A file to attach, such as an image.
        /// </summary>
        public string FilePath { get; set; }
    }

    public class ShareOptions
    {
        public string ChooserTitle { get; set; }
    }
}
