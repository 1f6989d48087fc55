using System;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Text.Json.Nodes;
using System.Threading.Tasks;
using Android;
using DeviceConsole;
using Microsoft.AspNetCore.Builder;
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
        readonly string _data = Path.Combine(Path.GetTempPath(), "valdevo-" + Guid.NewGuid().ToString("N"));
        public readonly Screen Screen = new Screen();
        public string Url { get; }

        Phone()
        {
            _server = TennantServer.Program.Build(new[] { "--urls", "http://127.0.0.1:0" });
            _server.StartAsync().Wait();
            Url = _server.Urls.First() + "/api/TennantApi";
            Environment.SetEnvironmentVariable("TENNANT_API_URL", Url);
            Directory.CreateDirectory(_data);
            Handset.Reset(_data);
        }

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
            var text = await Screen.Settle(250);
            Assert.Empty(Handset.Crashes);
            return text;
        }

        async Task Run(string command)
        {
            Assert.Null(await Commands.Run(Screen, command));
            await Show();
        }

        int Find(string text, Func<Line, bool> usable)
        {
            var index = Screen.Lines.FindIndex(l => l.Text.Contains(text) && usable(l));
            Assert.True(index >= 0, $"no \"{text}\" on screen:\n" + Screen.Read().Result);
            return index + 1;
        }

        public async Task Tap(string text)
        {
            await Screen.Read();
            await Run($"tap {Find(text, l => l.Tap != null)}");
        }

        public async Task Type(string field, string value)
        {
            await Screen.Read();
            await Run($"type {Find($"\"{field}\"", l => l.Type != null)} {value}");
        }

        public Task Answer(string button) => Run("answer " + button);

        public Task Do(string command) => Run(command);

        /// <summary>Calls the server stand-in directly, as another client would.</summary>
        public async Task<JsonNode> Post(string method, object model)
        {
            using var client = new HttpClient();
            var reply = await client.PostAsync($"{Url}/{method}/", new StringContent(JsonConvert.SerializeObject(model), Encoding.UTF8, "application/json"));
            var body = await reply.Content.ReadAsStringAsync();
            return body.Length == 0 ? null : JsonNode.Parse(body);
        }

        public async ValueTask DisposeAsync()
        {
            await _server.StopAsync();
            await _server.DisposeAsync();
            try { Directory.Delete(_data, true); } catch (IOException) { }
        }
    }
}
