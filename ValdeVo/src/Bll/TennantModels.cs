/*
 * Defines the records that TennantApi sends and receives for estate issues, snags, emergencies and
 * location updates. EstateIssue and TennantSnag have the same fields and the same BorderColor
 * rule, green once resolved and red before that. Emergency has a copy constructor, and
 * UpdateLongLat carries a tenant ID with coordinates.
 */
using System;
using Xamarin.Forms;

namespace ValdeVo.Bll
{
    public class EstateIssue
    {
        public long ID { get; set; }
        public long CompanyID { get; set; }
        public long TennantID { get; set; }
        public string Content { get; set; }
        public bool IsResolved { get; set; }
        public DateTime DateReported { get; set; }

        /// <summary>
        /// Depends only on IsResolved: green when resolved, red otherwise.
        /// </summary>
        public Color BorderColor
        {
            get
            {
                if (IsResolved)
                    return Color.Green;
                return Color.Red;
            }
        }
    }

    public class TennantSnag
    {
        public long ID { get; set; }
        public long CompanyID { get; set; }
        public long TennantID { get; set; }
        public string Content { get; set; }
        public DateTime DateReported { get; set; }
        public bool IsResolved { get; set; }

        public Color BorderColor
        {
            get
            {
                if (IsResolved)
                    return Color.Green;
                return Color.Red;
            }
        }
    }

    public class Emergency
    {
        public Emergency()
        {

        }

        /// <summary>
        /// Copies all eight properties one by one; strings and nullable values are copied as they
        /// are, so the copy shares the same string instances.
        /// </summary>
        public Emergency(Emergency other)
        {
            ID = other.ID;
            UserID = other.UserID;
            Name = other.Name;
            UnitNo = other.UnitNo;
            Type = other.Type;
            DateResolved = other.DateResolved;
            ResolvedBy = other.ResolvedBy;
            AlertDate = other.AlertDate;
        }

        public long ID { get; set; }

        public long UserID { get; set; }

        public string Name { get; set; }

        public string UnitNo { get; set; }

        public string Type { get; set; }

        /// <summary>
        /// Both resolution fields are nullable, so an open emergency can carry no date and no
        /// resolver.
        /// </summary>
        public DateTime? DateResolved { get; set; }

        public long? ResolvedBy { get; set; }

        public DateTime AlertDate { get; set; }
    }

    /// <summary>
    /// TennantApi.UpdateLongLat sends this; longitude and latitude are decimal, not double.
    /// </summary>
    public class UpdateLongLat
    {
        public long TennantID { get; set; }

        public decimal Long { get; set; }

        public decimal Lat { get; set; }
    }
}
