using System;
using System.Globalization;

using Ralvelia.XsrRun;

namespace Ralvelia.XsrScanOps
{
    /// <summary>
    /// Collects the six parts of a last-modified time, either from one date text or one part at a
    /// time; bad input throws XsrDynamicException with the operation's name.
    /// </summary>
    public class TimeHelper
    {
        private string operationName;

        public int Year { get; private set; }
        public int Month { get; private set; }
        public int Day { get; private set; }
        public int Hour { get; private set; }
        public int Minute { get; private set; }
        public int Second { get; private set; }

        public TimeHelper(string operationName)
        {
            this.operationName = operationName;
        }

        /// <summary>
        /// A text that names its time zone is turned into universal time and one that does not is
        /// taken as it stands, so the parts never depend on the machine's zone.
        /// </summary>
        public void parseDate(string text)
        {
            DateTime date;
            if (!DateTime.TryParse(text, CultureInfo.InvariantCulture, DateTimeStyles.AssumeUniversal | DateTimeStyles.AdjustToUniversal, out date))
            {
                throw new XsrDynamicException(string.Format("Could not parse {0} as a date", text), null, this.operationName);
            }
            this.Year = date.Year;
            this.Month = date.Month;
            this.Day = date.Day;
            this.Hour = date.Hour;
            this.Minute = date.Minute;
            this.Second = date.Second;
        }

        public void setYear(string text)
        {
            this.Year = this.readPart(text, "year", int.MinValue, int.MaxValue);
        }

        public void setMonth(string text)
        {
            this.Month = this.readPart(text, "month", 1, 12);
        }

        public void setDay(string text)
        {
            this.Day = this.readPart(text, "day", 1, 31);
        }

        public void setHour(string text)
        {
            this.Hour = this.readPart(text, "hour", 0, 23);
        }

        public void setMinute(string text)
        {
            this.Minute = this.readPart(text, "minute", 0, 59);
        }

        public void setSecond(string text)
        {
            this.Second = this.readPart(text, "second", 0, 59);
        }

        private int readPart(string text, string part, int min, int max)
        {
            int value;
            if (!int.TryParse(text, NumberStyles.Integer, CultureInfo.InvariantCulture, out value) || value < min || value > max)
            {
                throw new XsrDynamicException(string.Format("Could not read {0} as the {1} ({2} to {3})", text, part, min, max), null, this.operationName);
            }
            return value;
        }
    }
}
