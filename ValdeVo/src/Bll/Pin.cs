/*
 * Holds one pin as TennantApi.GetPinsV2 returns it. PinDates and PinGroup read its Expires,
 * Quantity, IsValidated, Type, Initials and Surname to build what is shown for the pin.
 */
using System;

namespace ValdeVo.Bll
{
    public class Pin
    {
        public long ID { get; set; }

        public long UserID { get; set; }

        public string Name { get; set; }

        public string Type { get; set; }

        public bool Synced { get; set; }

        public int Value { get; set; }

        public bool IsValidated { get; set; }

        public string Initials { get; set; }

        public string Surname { get; set; }

        public DateTime Expires { get; set; }

        public long Quantity { get; set; }
    }
}
