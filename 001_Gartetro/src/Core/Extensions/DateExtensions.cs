using System;

namespace Gartetro.Core.Extensions
{
	public static class DateExtensions
	{
        /// <summary>
        /// This produces ISO 8601 with the offset, for example "2024-01-05T09:30:00+01:00". It
        /// returns null when there is no value.
        /// </summary>
        public static string ToUnifiedString (this DateTimeOffset dateTimeOffset)
        {
            return ToUnifiedStringPrivate(dateTimeOffset);
        }

        public static string ToUnifiedString(this DateTimeOffset? dateTimeOffset)
        {
            return ToUnifiedStringPrivate(dateTimeOffset);
        }

        public static string ToUnifiedStringPrivate(this DateTimeOffset? dateTimeOffset)
        {
            if (dateTimeOffset.HasValue)
            {
                // The colons are escaped so that culture time separators cannot replace them, and
                // the invariant culture keeps the Gregorian year whatever the device's calendar.
                return dateTimeOffset.Value.ToString(@"yyyy-MM-ddTHH\:mm\:sszzz", System.Globalization.CultureInfo.InvariantCulture);
            }
            return null;
        }

	}
}
