using System;
using System.Globalization;

namespace OpalSketchViewCommon
{
    /// <summary>
    /// The date and time words of the drive's fault records, low byte first. The date packs the day in bits 0-4, the
    /// month in bits 5-8 and the two-digit year in bits 9-15; the time holds the minutes in its low byte and the hours
    /// in its high byte.
    /// </summary>
    public class DateTimeDecoder
    {
        /// <summary>"dd/MM/yy"; empty for a zero date or a field that is not two bytes.</summary>
        public string GetDate(byte[] dateData)
        {
            if (dateData == null || dateData.Length != 2)
            {
                return string.Empty;
            }

            int date = dateData[0] | (dateData[1] << 8);
            if (date == 0)
            {
                return string.Empty;
            }

            return string.Format(CultureInfo.InvariantCulture, "{0:00}/{1:00}/{2:00}", date & 0x1F, (date >> 5) & 0xF, (date >> 9) & 0x7F);
        }

        /// <summary>"HH:mm"; empty for a field that is not two bytes.</summary>
        public string GetTime(byte[] timeData)
        {
            if (timeData == null || timeData.Length != 2)
            {
                return string.Empty;
            }

            return string.Format(CultureInfo.InvariantCulture, "{0:00}:{1:00}", timeData[1], timeData[0]);
        }
    }
}
