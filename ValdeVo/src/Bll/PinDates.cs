/*
 * Groups pins under an integer key and works out display values for the group. PinDates builds a
 * PinGroup for each validated pin in its list and derives a validity window from the pins' expiry
 * times. It turns that window and the last pin's quantity into text. PinGroup turns a single pin
 * into a display line, either who used it or how many entries or exits are left and when it
 * expires.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace ValdeVo.Bll
{
    public class PinDates
    {
        /// <summary>
        /// Keeps the given list as it is and fills Pins once; pins added to the list later do not
        /// show up in Pins.
        /// </summary>
        public PinDates(int key, List<Pin> list)
        {
            Key = key;
            List = list;
            Pins = new System.Collections.ObjectModel.ObservableCollection<PinGroup>();
            foreach (var item in List)
            {
                // Only validated pins get a PinGroup, and PinGroup shows those as "Used By" with
                // no quantity left.
                if(item.IsValidated)
                    Pins.Add(new PinGroup(item, item.Quantity));
            }
        }

        /// <summary>
        /// The window opens one day before the earliest expiry and closes at the latest one; Min
        /// and Max throw InvalidOperationException on an empty list. Example: expiries at 10:00 on
        /// day 5 and day 7 give a window from 10:00 on day 4 to 10:00 on day 7.
        /// </summary>
        public DateTime ValidFrom => List.Min(x => x.Expires).AddDays(-1);
        public DateTime ValidTo => List.Max(x => x.Expires);

        public bool IsNotSameDay => ValidFrom.Date != ValidTo.Date;

        public int Key { get; }

        public List<Pin> List { get; }

        /// <summary>
        /// Pads the key with zeros to five digits, so a key of 42 gives "00042".
        /// </summary>
        public string Title => String.Format("{0:00000}", Key);

        public string Description
        {
            get
            {
                // Compares calendar dates only; when they match, the text comes from the Quantity
                // of the last pin in the list.
                if (ValidFrom.Date == ValidTo.Date)
                {
                    var lastPin = List.LastOrDefault();
                    if (lastPin.Quantity == 1)
                         return "today only for 1 more time";

                    return String.Format("today only for {0} times", List.LastOrDefault().Quantity);
                }

                // TotalDays can be a fraction. The window from the example above is 3 days and
                // gives "Time left: 3 days", and a window of 36 hours gives "1.5 days". Only
                // exactly 1 uses the singular "day".
                var timeLeft = ValidTo - ValidFrom;
                if (timeLeft.TotalDays == 1)
                    return String.Format("Time left: {0} day", timeLeft.TotalDays);
                return String.Format("Time left: {0} days", timeLeft.TotalDays);
            }
        }

        /// <summary>
        /// Always takes the Quantity of the last pin in the list, whatever the window is.
        /// </summary>
        public string SubDescription => String.Format("Valid today only for {0} times", List.LastOrDefault().Quantity);

        public System.Collections.ObjectModel.ObservableCollection<PinGroup> Pins { get; set; }
    }

    /// <summary>
    /// Builds the display line for a single pin. The qtyLeft passed in only counts when the pin has
    /// not been validated.
    /// </summary>
    public class PinGroup
    {
        public PinGroup(Pin pin, long qtyLeft)
        {
            QtyLeft = qtyLeft;
            // A validated pin always has zero left and shows who used it, by initials and surname.
            if (pin.IsValidated)
            {
                QtyLeft = 0;
                DisplayName = "Used By : " + pin.Initials + " " + pin.Surname;
            }
            else
            {
                // Says "Exits" only when Type is exactly "Exit Only", otherwise "Entries". The
                // expiry shown is one minute before the start of the Expires day, so a pin
                // expiring at 15:00 on some day shows 23:59 of the day before.
                DisplayName = String.Format("{0} Left {1}\nExpires : {2:yyyy-MM-dd HH:mm}", (pin.Type == "Exit Only" ? "Exits" : "Entries"), qtyLeft, pin.Expires.Date.AddMinutes(-1));
            }
            Value = pin.Value;
        }

        public string DisplayName { get; set; }
        public int Value { get; set; }
        public long QtyLeft { get; }
    }
}
