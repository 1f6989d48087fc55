/*
 * Carries the company, tenant, start date, day count, quantity and type for TennantApi.GetPin,
 * which answers with a string.
 */
using System;

namespace ValdeVo.Bll
{
    public class GetPinModel
    {
        public long CompanyID { get; set; }

        public long TennantID { get; set; }

        public DateTime Date { get; set; }

        public int Days { get; set; }

        public int Quantity { get; set; }

        public string Type { get; set; }
    }
}
