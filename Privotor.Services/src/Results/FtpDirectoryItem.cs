/*
 * Builds file and folder entries from FTP LIST lines. The constructor tries the Unix pattern
 * first, then the Windows one, and throws FormatException when neither matches. Dates are read
 * with the invariant culture. When a Unix line shows a time instead of a year, the year comes from
 * the current clock.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text.RegularExpressions;

namespace Privotor.Services.Results
{
    /// <summary>
    /// A file or folder of a listing. The (url, line) constructor parses one LIST line in the Unix
    /// form ("drwxr-xr-x 2 user group 4096 Dec 13 10:00 name") or the Windows form
    /// ("12-13-26 10:00AM &lt;DIR&gt; name").
    /// </summary>
    public class FtpDirectoryItem
    {
        /// <summary>
        /// Captures the type letter, the size, the date and the name, and skips owner and group.
        /// The name takes the rest of the line, so names with spaces survive.
        /// </summary>
        private static readonly Regex unix = new Regex(
            @"^([\-dl])\S*\s+\d+\s+\S+\s+\S+\s+(\d+)\s+(\w{3}\s+\d{1,2}\s+(?:\d{1,2}:\d{2}|\d{4}))\s+(.+)$");
        /// <summary>
        /// Captures the date with its time, then either &lt;DIR&gt; or a size, then the name; case
        /// is ignored.
        /// </summary>
        private static readonly Regex windows = new Regex(
            @"^(\d{2}-\d{2}-\d{2,4}\s+\d{1,2}:\d{2}[AP]M)\s+(<DIR>|\d+)\s+(.+)$", RegexOptions.IgnoreCase);

        public string BaseUri { get; set; }
        public DateTime DateCreated { get; set; }
        public bool IsDirectory { get; set; }
        public List<FtpDirectoryItem> Items { get; set; }
        public string Name { get; set; }
        public long Size { get; set; }

        public FtpDirectoryItem()
        {
        }

        public FtpDirectoryItem(string url, string listLine)
        {
            BaseUri = url;
            Match m = unix.Match(listLine);
            if (m.Success)
            {
                IsDirectory = m.Groups[1].Value == "d";
                Size = long.Parse(m.Groups[2].Value);
                // Runs of spaces collapse to one, so "Dec  3 10:00" matches the single-space
                // formats.
                DateCreated = ParseUnixDate(Regex.Replace(m.Groups[3].Value, @"\s+", " "));
                Name = m.Groups[4].Value;
                return;
            }
            m = windows.Match(listLine);
            if (!m.Success)
            {
                throw new FormatException("Línea de listado FTP desconocida: " + listLine);
            }
            // "12-13-26 10:00AM" matches the two-digit-year format; a four-digit year uses the
            // second format.
            DateCreated = DateTime.ParseExact(Regex.Replace(m.Groups[1].Value, @"\s+", " "),
                new string[] { "MM-dd-yy hh:mmtt", "MM-dd-yyyy hh:mmtt" }, CultureInfo.InvariantCulture, DateTimeStyles.None);
            IsDirectory = m.Groups[2].Value.Equals("<DIR>", StringComparison.OrdinalIgnoreCase);
            // A folder gets size 0, because its column holds <DIR> instead of a number.
            Size = IsDirectory ? 0 : long.Parse(m.Groups[2].Value);
            Name = m.Groups[3].Value;
        }

        private static DateTime ParseUnixDate(string text)
        {
            DateTime date;
            if (DateTime.TryParseExact(text, "MMM d yyyy", CultureInfo.InvariantCulture, DateTimeStyles.None, out date))
            {
                return date;
            }
            // Recent entries carry the time instead of the year: the date is within the last year.
            date = DateTime.ParseExact(DateTime.Now.Year + " " + text, "yyyy MMM d HH:mm", CultureInfo.InvariantCulture);
            // For example, on 5 Jan 2026 "Dec 20 10:00" first parses to 20 Dec 2026. That is more
            // than a day ahead, so the result becomes 20 Dec 2025.
            return date > DateTime.Now.AddDays(1) ? date.AddYears(-1) : date;
        }
    }
}
