// Stand-in for Xam.Plugin.Geolocator: positions come from the phone's GPS fix (Handset.SetGps);
// while listening, each new fix raises PositionChanged on the main thread.
using System;
using System.Threading.Tasks;
using Android;
using Android.OS;
using Plugin.Geolocator.Abstractions;

namespace Plugin.Geolocator.Abstractions
{
    public class Position
    {
        public double Latitude { get; set; }
        public double Longitude { get; set; }
    }

    public class PositionEventArgs : EventArgs
    {
        public PositionEventArgs(Position position) => Position = position;

        public Position Position { get; }
    }

    public interface IGeolocator
    {
        event EventHandler<PositionEventArgs> PositionChanged;
        Task<Position> GetLastKnownLocationAsync();
        Task<Position> GetPositionAsync(TimeSpan? timeout = null);
        Task<bool> StartListeningAsync(TimeSpan minimumTime, double minimumDistance, bool includeHeading = false);
        Task<bool> StopListeningAsync();
    }
}

namespace Plugin.Geolocator
{
    public static class CrossGeolocator
    {
        public static IGeolocator Current { get; } = new Geolocator();
    }

    class Geolocator : IGeolocator
    {
        bool _listening;

        public Geolocator() => Handset.GpsChanged += () =>
        {
            if (_listening)
                Looper.MainLooper.Post(() => PositionChanged?.Invoke(this, new PositionEventArgs(Fix())));
        };

        public event EventHandler<PositionEventArgs> PositionChanged;

        static Position Fix() => Handset.Gps is var (lat, lon) ? new Position { Latitude = lat, Longitude = lon } : null;

        public Task<Position> GetLastKnownLocationAsync() => Task.FromResult(Fix());

        /// <summary>Waits for a fix until the timeout; none by then throws.</summary>
        public async Task<Position> GetPositionAsync(TimeSpan? timeout = null)
        {
            var until = DateTime.UtcNow + (timeout ?? TimeSpan.FromSeconds(30));
            while (Fix() == null)
            {
                if (DateTime.UtcNow > until)
                    throw new TimeoutException("No GPS fix");
                await Task.Delay(100);
            }
            return Fix();
        }

        /// <summary>
        /// Ignores minimumTime, minimumDistance and includeHeading, so every new fix is reported;
        /// the real plugin hands the time and distance on to the platform's location updates.
        /// </summary>
        public Task<bool> StartListeningAsync(TimeSpan minimumTime, double minimumDistance, bool includeHeading = false)
        {
            _listening = true;
            return Task.FromResult(true);
        }

        public Task<bool> StopListeningAsync()
        {
            _listening = false;
            return Task.FromResult(true);
        }
    }
}
