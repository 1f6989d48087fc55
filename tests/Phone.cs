/*
 * Test driver that gives each test its own server and handset state and wraps the device console
 * in short calls. A Phone is made through Start. Start builds and starts the server on a free
 * port, sets TENNANT_API_URL, resets the handset into a new temp folder, launches the app and,
 * given an email, logs in. Tap and Type read the screen, find a matching line and send a numbered
 * console command. Every step then goes through Show, which waits for the screen and fails the
 * test if the handset recorded a crash. DisposeAsync stops the server and deletes the folder.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Net.Http;
using System.Text;
using System.Text.Json.Nodes;
using System.Threading.Tasks;
using Android;
using DeviceConsole;
using Android.OS;
using Microsoft.AspNetCore.Builder;
using Microsoft.Extensions.DependencyInjection;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using Newtonsoft.Json;
using Xunit;

namespace ValdeVo.Tests
{
    /// <summary>
    /// A new phone running the app's head (MainActivity) against a fresh server stand-in on a
    /// loopback port, driven through the device console's screen and commands.
    /// </summary>
    public sealed class Phone : IAsyncDisposable
    {
        readonly WebApplication _server;
        /// <summary>
        /// A new folder per phone, handed to Handset.Reset and deleted on dispose, keeps one test's
        /// saved data from reaching the next.
        /// </summary>
        readonly string _data = Path.Combine(Path.GetTempPath(), "valdevo-" + Guid.NewGuid().ToString("N"));
        public readonly Screen Screen = new Screen();
        public string Url { get; }

        Phone()
        {
            // Port 0 lets the system pick a free port so servers don't clash; the bound address is
            // read from Urls once the server has started.
            _server = TennantServer.Program.Build(new[] { "--urls", "http://127.0.0.1:0" });
            // A constructor can't await, so it blocks until the server is listening, before
            // anything is launched.
            _server.StartAsync().Wait();
            Url = _server.Urls.First() + "/api/TennantApi";
            // The variable is process-wide, so it always holds the address of the newest phone's
            // server.
            System.Environment.SetEnvironmentVariable("TENNANT_API_URL", Url);
            Directory.CreateDirectory(_data);
            Handset.Reset(_data);
        }

        /// <summary>
        /// With a null email the app is left on whatever launch shows. Otherwise the test logs in
        /// and requires the Quick actions text on the home screen.
        /// </summary>
        public static async Task<Phone> Start(string email = null, string password = null)
        {
            var phone = new Phone();
            await phone.Launch();
            if (email != null)
            {
                await phone.Type("Username", email);
                await phone.Type("Password", password);
                await phone.Tap("Log in");
                Assert.Contains("Quick actions", await phone.Show());
            }
            return phone;
        }

        /// <summary>Starts the app again, as after the phone closed it.</summary>
        public Task Launch() => Handset.Launch(typeof(ValdeVo.Droid.MainActivity).Assembly).ContinueWith(_ => Show()).Unwrap();

        public async Task<string> Show()
        {
            // Every step ends here, so a crash recorded by the handset fails the test at the step
            // that caused it.
            var text = await Screen.Settle(250);
            Assert.Empty(Handset.Crashes);
            return text;
        }

        async Task Run(string command)
        {
            // Any non-null result from Commands.Run fails the test.
            Assert.Null(await Commands.Run(Screen, command));
            await Show();
        }

        int Find(string text, Func<Line, bool> usable, int nth)
        {
            // nth counts only the lines that contain the text and pass usable, so nth 1 is the
            // second "+" button.
            var matches = Screen.Lines.Select((l, i) => (l, i)).Where(m => m.l.Text.Contains(text) && usable(m.l)).ToList();
            Assert.True(matches.Count > nth, $"no \"{text}\" on screen:\n" + Screen.Read().Result);
            // Console line numbers are 1-based, so a match at index 0 is sent as 1; the failure
            // message above prints the whole screen.
            return matches[nth].i + 1;
        }

        /// <summary>Taps the <paramref name="nth"/> tappable line that shows <paramref name="text"/>.</summary>
        public async Task Tap(string text, int nth = 0)
        {
            // Reading first refreshes Screen.Lines, which Find searches.
            await Screen.Read();
            await Run($"tap {Find(text, l => l.Tap != null, nth)}");
        }

        public async Task Type(string field, string value, int nth = 0)
        {
            await Screen.Read();
            // Fields are matched by their quoted name, such as "Password", rather than by any line
            // that merely contains the word.
            await Run($"type {Find($"\"{field}\"", l => l.Type != null, nth)} {value}");
        }

        /// <summary>Shows a page the app itself never opens, as its own code builds it.</summary>
        public async Task Open(Func<Page> page)
        {
            // The main page is replaced on the main looper, where the app's UI is changed.
            await Looper.MainLooper.RunAsync(() => { Application.Current.MainPage = page(); });
            await Show();
        }

        public static Page Visible => PhoneScreen.VisiblePage;

        /// <summary>
        /// This is the singleton registered by Build, so tests read the very data the server
        /// answers with.
        /// </summary>
        public TennantServer.Store Store => _server.Services.GetRequiredService<TennantServer.Store>();

        public Task Answer(string button) => Run("answer " + button);

        public Task Do(string command) => Run(command);

        /// <summary>Calls the server stand-in directly, as another client would.</summary>
        public async Task<JsonNode> Post(string method, object model)
        {
            using var client = new HttpClient();
            // The model is serialized with Newtonsoft.Json. An empty reply, such as the No Content
            // the server gives for a failed login, becomes null.
            var reply = await client.PostAsync($"{Url}/{method}/", new StringContent(JsonConvert.SerializeObject(model), Encoding.UTF8, "application/json"));
            var body = await reply.Content.ReadAsStringAsync();
            return body.Length == 0 ? null : JsonNode.Parse(body);
        }

        /// <summary>The text of the QR code a page shows in its image field <paramref name="field"/>, base64 decoded.</summary>
        public static async Task<string> QrText(Page page, string field)
        {
            // The image is a private instance field of the page, read by reflection.
            var image = (Image)page.GetType().GetField(field, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(page);
            using var stream = await ((IStreamImageSource)image.Source).GetStreamAsync();
            using var bitmap = SkiaSharp.SKBitmap.Decode(stream);
            // Each pixel's red channel is used as its gray level, which is enough for a black and
            // white code.
            var gray = new byte[bitmap.Width * bitmap.Height];
            for (var y = 0; y < bitmap.Height; y++)
                for (var x = 0; x < bitmap.Width; x++)
                    gray[y * bitmap.Width + x] = bitmap.GetPixel(x, y).Red;
            var source = new ZXing.RGBLuminanceSource(gray, bitmap.Width, bitmap.Height, ZXing.RGBLuminanceSource.BitmapFormat.Gray8);
            // HybridBinarizer turns the gray levels into black and white for QRCodeReader. The
            // code's text is base64 and is decoded to UTF-8 before it is returned.
            var result = new ZXing.QrCode.QRCodeReader().decode(new ZXing.BinaryBitmap(new ZXing.Common.HybridBinarizer(source)));
            return Encoding.UTF8.GetString(Convert.FromBase64String(result.Text));
        }

        public async ValueTask DisposeAsync()
        {
            await _server.StopAsync();
            await _server.DisposeAsync();
            // A folder still in use is left behind rather than failing the test.
            try { Directory.Delete(_data, true); } catch (IOException) { }
        }
    }
}
