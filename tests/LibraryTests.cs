using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Android;
using Android.OS;
using PeachWebApi;
using PlatformTools.Droid;
using PlatformTools.Permissions;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace ValdeVo.Tests
{
    /// <summary>A client subclass used the way TennantApi uses PeachWebApiClient.</summary>
    class EchoApi : PeachWebApiClient
    {
        /// <summary>
        /// The tests expect the request path to be this base URL plus the calling method's name and
        /// a trailing slash, so renaming Lookup changes the URL it posts to.
        /// </summary>
        public EchoApi(HttpMessageHandler handler) : base("http://127.0.0.1/api/Echo", handler) { }

        public Task<Sample> Lookup(Sample model) => ExecuteMethod<Sample>(model);
    }

    public class Sample
    {
        public string Name { get; set; }
        public int Count { get; set; }
    }

    /// <summary>
    /// Answers every request with one fixed status and JSON body, and keeps the last request and
    /// its body so tests can check what was sent.
    /// </summary>
    class Reply : HttpMessageHandler
    {
        readonly HttpStatusCode _status;
        readonly string _body;
        public HttpRequestMessage Request;
        public string Sent;

        public Reply(HttpStatusCode status, string body) { _status = status; _body = body; }

        protected override async Task<HttpResponseMessage> SendAsync(HttpRequestMessage request, CancellationToken cancellationToken)
        {
            Request = request;
            // The body is read inside SendAsync, while the request is still in use, so Sent holds
            // exactly what the client posted.
            Sent = await request.Content.ReadAsStringAsync();
            // A null body becomes empty content, so the response always has something to read.
            return new HttpResponseMessage(_status) { Content = new StringContent(_body ?? "", Encoding.UTF8, "application/json") };
        }
    }

    public class PeachWebApiClientTests
    {
        [Fact]
        public async Task PostsTheModelToTheMethodPathAndDecodesTheReply()
        {
            var reply = new Reply(HttpStatusCode.OK, "{\"Name\":\"b\",\"Count\":2}");
            var result = await new EchoApi(reply).Lookup(new Sample { Name = "a", Count = 1 });
            // The method name becomes a path segment with a trailing slash, and the model is sent
            // with POST.
            Assert.Equal("http://127.0.0.1/api/Echo/Lookup/", reply.Request.RequestUri.ToString());
            Assert.Equal(HttpMethod.Post, reply.Request.Method);
            // Properties are serialized in declaration order (Name, then Count) with their
            // declared casing.
            Assert.Equal("{\"Name\":\"a\",\"Count\":1}", reply.Sent);
            Assert.Equal(("b", 2), (result.Name, result.Count));
        }

        [Fact]
        public async Task AnEmpty204ReplyIsNull()
        {
            // A 204 with an empty body gives null instead of throwing.
            Assert.Null(await new EchoApi(new Reply(HttpStatusCode.NoContent, "")).Lookup(new Sample()));
        }

        /// <summary>
        /// Only the first entry of Errors becomes the message. An empty Errors array or an empty
        /// body falls back to the generic text with the status name. A 500 always gives the fixed
        /// server text, whatever its body.
        /// </summary>
        [Theory]
        [InlineData(HttpStatusCode.BadRequest, "{\"Errors\":[\"Name is required\",\"second\"]}", "Name is required")]
        [InlineData(HttpStatusCode.BadRequest, "{\"Errors\":[]}", "Communication Error Occured BadRequest")]
        [InlineData(HttpStatusCode.BadRequest, "", "Communication Error Occured BadRequest")]
        [InlineData(HttpStatusCode.InternalServerError, "boom", "Server error occured")]
        [InlineData(HttpStatusCode.NotFound, "", "Communication Error Occured NotFound")]
        public async Task ErrorRepliesThrowConnectionException(HttpStatusCode status, string body, string message)
        {
            var ex = await Assert.ThrowsAsync<ConnectionException>(() => new EchoApi(new Reply(status, body)).Lookup(new Sample()));
            Assert.Equal(message, ex.Message);
        }

        [Fact]
        public async Task AnUnreachableServerOrATimeoutThrowsConnectionException()
        {
            // Nothing listens on loopback port 1, so the real handler's connection is refused.
            // RestUrl is changed after construction to point there.
            var refused = new EchoApi(new HttpClientHandler()) { RestUrl = "http://127.0.0.1:1/api/Echo" };
            var ex = await Assert.ThrowsAsync<ConnectionException>(() => refused.Lookup(new Sample()));
            Assert.Equal("Failed to make a connection to the server", ex.Message);

            var slow = new EchoApi(new Hang());
            // The short timeout is the only thing that ends Hang's wait, so this checks the
            // timeout message.
            slow.Client.Timeout = TimeSpan.FromMilliseconds(100);
            ex = await Assert.ThrowsAsync<ConnectionException>(() => slow.Lookup(new Sample()));
            Assert.Equal("Operation timedout", ex.Message);
        }
    }

    class Hang : HttpMessageHandler
    {
        protected override async Task<HttpResponseMessage> SendAsync(HttpRequestMessage request, CancellationToken cancellationToken)
        {
            // An infinite Task.Delay can end only through cancellation, which throws, so the
            // client sees a timeout and never gets a response.
            await Task.Delay(Timeout.Infinite, cancellationToken);
            return null;
        }
    }

    /// <summary>PlatformTools.Droid on a new phone whose storage is a fresh folder.</summary>
    public class PlatformToolsDroidTests : IDisposable
    {
        /// <summary>
        /// xUnit builds a new instance for each test, so each test gets its own storage folder.
        /// </summary>
        readonly string _data = Path.Combine(Path.GetTempPath(), "valdevo-" + Guid.NewGuid().ToString("N"));

        public PlatformToolsDroidTests()
        {
            Directory.CreateDirectory(_data);
            // Reset takes the folder, so the folder is created first. Initialize runs after Reset
            // so the tool starts on the empty storage.
            Handset.Reset(_data);
            PlatformTool.Initialize(new ValdeVo.Droid.MainActivity(), "Docs");
        }

        /// <summary>
        /// The delete is recursive because the tests leave files and folders behind.
        /// </summary>
        public void Dispose() => Directory.Delete(_data, true);

        [Fact]
        public void SharedStorageValuesAreReadBackThroughANewStorage()
        {
            var storage = new SharedStorage();
            storage.SetBoolean("b", true);
            storage.SetInt("i", 42);
            // 1L << 40 is 1,099,511,627,776, which is beyond int range, so a value stored or read
            // as an int would fail.
            storage.SetLong("l", 1L << 40);
            storage.SetFloat("f", 1.5f);
            storage.SetString("s", "text");
            storage.Set(new Sample { Name = "n", Count = 3 }, "obj");

            // A second instance has to see the values, so they must persist beyond the storage
            // object that wrote them.
            var again = new SharedStorage();
            Assert.True(again.GetBoolean("b", false));
            Assert.Equal(42, again.GetInt("i", 0));
            Assert.Equal(1L << 40, again.GetLong("l", 0));
            Assert.Equal(1.5f, again.GetFloat("f", 0));
            Assert.Equal("text", again.GetString("s", null));
            Assert.Equal("n", again.Get<Sample>("obj").Name);
            // Missing keys give back the default passed in, both for strings and for typed values.
            Assert.Equal("default", again.GetString("missing", "default"));
            Assert.Equal(7, again.Get("missing", 7));
        }

        [Fact]
        public void FileManagerRoundTripsUnderItsFolderAndMapsPaths()
        {
            var files = new FileManager("Docs");
            var root = Android.OS.Environment.GetExternalStoragePublicDirectory("Docs").ToString();
            // MapPath adds no separator: "/a.txt" becomes root + "/a.txt", "a.txt" becomes root +
            // "a.txt", and a path already under root is returned unchanged.
            Assert.Equal(root + "/a.txt", files.MapPath("/a.txt"));
            Assert.Equal(root + "a.txt", files.MapPath("a.txt"));
            Assert.Equal(root + "/a.txt", files.MapPath(root + "/a.txt"));

            files.CreateDirectory("/dir");
            files.WriteAllText("/dir/a.txt", "hello");
            files.WriteAllLines("/dir/b.txt", new[] { "1", "2" });
            files.WriteStream("/dir/c.bin", new MemoryStream(new byte[] { 1, 2, 3 }));
            Assert.Equal("hello", files.ReadAllText("/dir/a.txt"));
            Assert.Equal(new[] { "1", "2" }, files.ReadAllLines("/dir/b.txt"));
            Assert.Equal(new byte[] { 1, 2, 3 }, files.ReadAllBytes("/dir/c.bin"));
            Assert.Equal(3, files.EnumerateFiles("/dir").Count());
            // Reading a missing file returns null instead of throwing.
            Assert.Null(files.ReadAllText("/dir/none.txt"));

            files.DeleteFile("/dir/a.txt");
            Assert.False(files.FileExist("/dir/a.txt"));
            files.DeleteDirectory("/dir");
            Assert.False(files.DirectoryExist("/dir"));
        }

        [Fact]
        public async Task AddressBookGivesOneEntryPerPhoneRowWithoutSpaces()
        {
            // Two rows with the same contact id give two entries. Spaces are removed but brackets
            // and dashes are kept.
            Handset.Contacts.Add((1, "Ann", "082 555 0101"));
            Handset.Contacts.Add((1, "Ann", "(011) 555-0102"));
            Handset.Contacts.Add((2, "Bob", "083 555 0103"));
            var all = await new AddressBook().All();
            Assert.Equal(new[] { "Ann:0825550101", "Ann:(011)555-0102", "Bob:0835550103" }, all.Select(c => c.DisplayName + ":" + c.PhoneNumber));
            Assert.Equal(new long[] { 1, 1, 2 }, all.Select(c => c.Id));
        }

        [Fact]
        public void DeviceInformationUsesTheSerialElseTheAndroidIdAndScalesTheHeight()
        {
            Handset.Serial = "R58M12345";
            Assert.Equal("R58M12345", new DeviceInformation().DeviceId);
            // The serial "unknown" counts as no serial, so the Android ID is used instead.
            Handset.Serial = "unknown";
            Assert.Equal(Handset.AndroidId, new DeviceInformation().DeviceId);
            Assert.Equal(640, new DeviceInformation().ScreenHeight);
        }

        [Fact]
        public void GetVersionIsTheManifestVersionCodeAndBusyDialogsShowUntilHidden()
        {
            var tool = new PlatformTool();
            Assert.Equal("12", tool.GetVersion());

            tool.ShowBusy("Please Wait!");
            Assert.Equal("Please Wait!", Assert.Single(Handset.Dialogs).Message);
            tool.HideBusy();
            Assert.Empty(Handset.Dialogs);
        }

        [Fact]
        public async Task PermissionsAreAskedThroughTheActivityAndDeniedOnesStayDenied()
        {
            var permissions = new PlatformTool().Permissions;
            // A permission that was never asked for reports Denied.
            Assert.Equal(PermissionStatus.Denied, await permissions.CheckPermissionStatusAsync(Permission.Camera));

            // Both location permissions are denied, so LocationWhenInUse must come back Denied
            // while Camera is granted.
            Handset.Denied.Add("android.permission.ACCESS_FINE_LOCATION");
            Handset.Denied.Add("android.permission.ACCESS_COARSE_LOCATION");
            // The request goes through the activity, so it runs on the main looper.
            var answer = await Looper.MainLooper.RunAsync(() => permissions.RequestPermissionsAsync(Permission.Camera, Permission.LocationWhenInUse));

            Assert.Equal(PermissionStatus.Granted, answer[Permission.Camera]);
            Assert.Equal(PermissionStatus.Denied, answer[Permission.LocationWhenInUse]);
            // A granted answer is remembered by later status checks.
            Assert.Equal(PermissionStatus.Granted, await permissions.CheckPermissionStatusAsync(Permission.Camera));
            Assert.Equal(PermissionStatus.Denied, await permissions.CheckPermissionStatusAsync(Permission.LocationWhenInUse));
        }
    }
}
