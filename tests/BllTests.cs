/*
 * Unit tests for the pin rules and the SVG image control, run with no phone and no server.
 * PinRulesTests builds Pin records around a fixed expiry day. It checks how PinDates turns a pin
 * value and its records into a validity window, a title, a time-left text and rows, and how
 * PinGroup words a row. SvgImageTests lays out an SvgImage and reads back the pixels of the
 * surface it painted.
 */
using System;
using System.Collections.Generic;
using SkiaSharp;
using SkiaSharp.Views.Forms;
using ValdeVo.Bll;
using ValdeVo.Controls;
using Xamarin.Forms;
using Xunit;

namespace ValdeVo.Tests
{
    public class PinRulesTests
    {
        /// <summary>
        /// A fixed day keeps the expected dates and texts the same whenever the tests run.
        /// </summary>
        static readonly DateTime Day = new DateTime(2030, 1, 10);

        /// <summary>
        /// Every pin built here has value 42 and the same initials and surname, so only expiry,
        /// quantity, validation and type differ between cases.
        /// </summary>
        static Pin Pin(DateTime expires, long quantity = 1, bool validated = false, string type = "Vehicle") =>
            new Pin { Value = 42, Expires = expires, Quantity = quantity, IsValidated = validated, Type = type, Initials = "J", Surname = "Smith" };

        [Fact]
        public void TheWindowStartsADayBeforeTheFirstExpiryAndEndsAtTheLast()
        {
            // The pins expire on the 10th and the 12th, so the window is expected to open on the
            // 9th and close on the 12th. That span is three days in Description, while a single
            // pin gives one day. Value 42 is padded to five digits, "00042".
            var dates = new PinDates(42, new List<Pin> { Pin(Day), Pin(Day.AddDays(2)) });
            Assert.Equal(Day.AddDays(-1), dates.ValidFrom);
            Assert.Equal(Day.AddDays(2), dates.ValidTo);
            Assert.True(dates.IsNotSameDay);
            Assert.Equal("00042", dates.Title);
            Assert.Equal("Time left: 3 days", dates.Description);
            Assert.Equal("Time left: 1 day", new PinDates(7, new List<Pin> { Pin(Day) }).Description);
        }

        [Fact]
        public void OnlyValidatedPinsGetRowsAndTheyShowWhoUsedThem()
        {
            // Of the two pins, only the validated one is expected to become a row, with nothing
            // left and the user's initials and surname.
            var dates = new PinDates(42, new List<Pin> { Pin(Day, 2), Pin(Day, 1, validated: true) });
            var row = Assert.Single(dates.Pins);
            Assert.Equal("Used By : J Smith", row.DisplayName);
            Assert.Equal(0, row.QtyLeft);
            Assert.Equal(42, row.Value);
        }

        [Fact]
        public void UnvalidatedRowsCountEntriesOrExitsUntilTheMinuteBeforeExpiry()
        {
            // The pin expires at 15:00 on the 10th, but the row is expected to show 23:59 on the
            // 9th, the last minute before that day. An Exit Only pin counts exits instead of
            // entries.
            var entries = new PinGroup(Pin(Day.AddHours(15)), 2);
            Assert.Equal("Entries Left 2\nExpires : 2030-01-09 23:59", entries.DisplayName);
            Assert.Equal(2, entries.QtyLeft);
            Assert.StartsWith("Exits Left 1", new PinGroup(Pin(Day, type: "Exit Only"), 1).DisplayName);
        }
    }

    public class SvgImageTests
    {
        [Fact]
        public void DrawsTheEmbeddedSvgScaledIntoItsSizeAndCentred()
        {
            // Xamarin.Forms is initialised before the view is created.
            Forms.Init(null, null);
            SKSurface surface = null;
            var image = new SvgImage { AssemblyName = "ValdeVoTests.Resources", Source = "square.svg" };
            // The handler keeps the surface from the latest paint so its pixels can be read after
            // layout; the test relies on layout alone causing that paint.
            image.PaintSurface += (s, e) => surface = e.Surface;

            image.Layout(new Rectangle(0, 0, 200, 100));

            // The 10x10 drawing scales by 10 to 100x100, centred: its red left half spans x 50..100.
            using var pixels = surface.PeekPixels();
            Assert.Equal(new SKColor(255, 0, 0), pixels.GetPixelColor(75, 50));
            // x 25 lies left of the drawing and x 125 lies in its right half; both points are
            // expected to stay fully transparent.
            Assert.Equal(0, pixels.GetPixelColor(25, 50).Alpha);
            Assert.Equal(0, pixels.GetPixelColor(125, 50).Alpha);
        }
    }
}
