/*
 * Builds a send intent from a ShareMessage and opens Android's chooser for it through
 * PlatformTool.AppContext, completing at once with true.
 */
using System.Threading.Tasks;
using Android.Content;
using PlatformTools.Droid;
using ValdeVo.SharePlugin;

namespace ValdeVo.Droid
{
    /// <summary>
    /// Shares through Android's chooser: an ACTION_SEND intent with the text (and link), the title
    /// as subject, and the file as a stream.
    /// </summary>
    public class ShareImplementation : IShare
    {
        public Task<bool> Share(ShareMessage message, ShareOptions options = null)
        {
            var text = message.Text;
            // Example: Text "Hi" and Url "u" give "Hi\nu"; blank Text gives just "u"; a blank Url
            // leaves Text as it is.
            if (!string.IsNullOrWhiteSpace(message.Url))
                text = string.IsNullOrWhiteSpace(text) ? message.Url : text + "\n" + message.Url;

            var intent = new Intent(Intent.ActionSend);
            // An attached file is always declared as image/png, whatever its extension.
            intent.SetType(message.FilePath == null ? "text/plain" : "image/png");
            intent.PutExtra(Intent.ExtraText, text);
            if (message.Title != null)
                intent.PutExtra(Intent.ExtraSubject, message.Title);
            if (message.FilePath != null)
            {
                intent.PutExtra(Intent.ExtraStream, Android.Net.Uri.FromFile(new Java.IO.File(message.FilePath)));
                // Lets the app the user picks read the file's URI.
                intent.AddFlags(ActivityFlags.GrantReadUriPermission);
            }

            var chooser = Intent.CreateChooser(intent, options?.ChooserTitle);
            // Android requires NewTask when an activity is started from a context that is not
            // itself an activity.
            chooser.AddFlags(ActivityFlags.NewTask);
            PlatformTool.AppContext.StartActivity(chooser);
            // True only means the chooser was started; whether the user actually shared is not
            // known here.
            return Task.FromResult(true);
        }
    }
}
