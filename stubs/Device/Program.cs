// Stand-in for the phone: starts the app's launcher activity on the device stand-in and shows
// its screen as text, taking a person's commands from standard input. Settings: DEVICE_DATA (the
// phone's storage, kept between runs; default ./device-data) and TENNANT_API_URL (the server the
// app calls; default the local server stand-in).
using System;
using System.Threading.Tasks;
using Android;

namespace DeviceConsole
{
    public static class Program
    {
        public static async Task Main()
        {
            if (Environment.GetEnvironmentVariable("TENNANT_API_URL") == null)
                Environment.SetEnvironmentVariable("TENNANT_API_URL", "http://127.0.0.1:5080/api/TennantApi");
            Console.WriteLine($"device data: {Handset.DataDir}; server: {Environment.GetEnvironmentVariable("TENNANT_API_URL")}");
            Console.WriteLine(Commands.Help);

            var screen = new Screen();
            await Handset.Launch(typeof(ValdeVo.Droid.MainActivity).Assembly);
            Console.WriteLine(await screen.Settle());
            while (true)
            {
                Console.Write("> ");
                var line = Console.ReadLine();
                if (line == null || line.Trim() == "quit")
                    break;
                if (line.Trim().Length == 0)
                    continue;
                var error = await Commands.Run(screen, line);
                if (error != null)
                {
                    Console.WriteLine(error);
                    continue;
                }
                Console.WriteLine(await screen.Settle());
                var asked = screen.PhoneRequests();
                if (asked.Length > 0)
                    Console.WriteLine(asked);
            }
        }
    }
}
