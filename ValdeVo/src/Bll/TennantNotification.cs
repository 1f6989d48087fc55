/*
 * Holds a notification sent to a tenant, with a copy constructor and a border colour that tells
 * today's or later notifications from earlier ones. TennantApi.GetNotifications returns a list of
 * these, and the notifications view model puts them into its observable list.
 */
using System;
using Xamarin.Forms;

namespace ValdeVo.Bll
{
    public class TennantNotification
    {
        public long ID { get; set; }

        public long CompanyID { get; set; }

        public long TennantID { get; set; }

        public string Title { get; set; }

        public string Content { get; set; }

        public bool Cleared { get; set; }

        public bool Seen { get; set; }

        public bool Sent { get; set; }

        public DateTime Date { get; set; }

        public TennantNotification()
        {

        }

        /// <summary>
        /// Copies all nine data properties; BorderColor is computed and needs no copying.
        /// </summary>
        public TennantNotification(TennantNotification other)
        {
            ID = other.ID;
            CompanyID = other.CompanyID;
            TennantID = other.TennantID;
            Title = other.Title;
            Content = other.Content;
            Cleared = other.Cleared;
            Seen = other.Seen;
            Sent = other.Sent;
            Date = other.Date;
        }

        public Color BorderColor
        {
            get
            {
                // DateTime.Today is local midnight, so only notifications dated before today turn
                // LightGreen. One from 23:00 yesterday is LightGreen, one from 08:00 today is
                // Green.
                if (DateTime.Today > Date)
                    return Color.LightGreen;
                else
                    return Color.Green;
            }
        }
    }
}
