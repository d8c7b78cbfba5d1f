/*
 * Holds one settable start date; the class declares no end date.
 */
using System;

namespace Syrorix.Services.Sync
{
    public class DateRangeRequest
    {
        public DateTime StartDate { get; set; }
    }
}
