using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Mail;
using System.Security.Cryptography;
using System.Text;
using System.Text.RegularExpressions;
using System.Web;
using System.Xml;

namespace galrovex
{
    /// <summary>
    /// Helpers shared by the data layer, the entities, the services and the kernel: SQL literals,
    /// null handling, hashes, API timestamps, text, files and images.
    /// </summary>
    public static class Utils
    {
        #region SQL and data

        /// <summary>
        /// The value as a SQL string literal, quotes doubled: O'Neil gives 'O''Neil'. Callers add
        /// the N prefix themselves where they need it. A null value gives ''.
        /// </summary>
        public static string txt2sql(string value)
        {
            return "'" + (value ?? "").Replace("'", "''") + "'";
        }

        /// <summary>
        /// As txt2sql(value), but a null or empty value gives NULL when nullIfEmpty is true.
        /// </summary>
        public static string txt2sql(string value, bool nullIfEmpty)
        {
            return nullIfEmpty && string.IsNullOrEmpty(value) ? "NULL" : txt2sql(value);
        }

        /// <summary>
        /// The value, or the replacement when the value is null or DBNull.
        /// </summary>
        public static object Nvl(this object value, object replacement)
        {
            return value == null || value == DBNull.Value ? replacement : value;
        }

        public static string Nvl(this string value, string replacement)
        {
            return value ?? replacement;
        }

        /// <summary>
        /// The value, or the replacement when the value is null or empty.
        /// </summary>
        public static string Nvl2(string value, string replacement)
        {
            return string.IsNullOrEmpty(value) ? replacement : value;
        }

        /// <summary>
        /// True when the DataSet has a first table with at least one row.
        /// </summary>
        public static bool IsDataSetValid(this DataSet ds)
        {
            return ds != null && ds.Tables.Count > 0 && ds.Tables[0].Rows.Count > 0;
        }

        /// <summary>
        /// The column's values, separated by commas.
        /// </summary>
        public static string TableToList(DataTable table, string column)
        {
            if (table == null)
                return "";
            return string.Join(",", table.Rows.Cast<DataRow>().Select(row => row[column].ToString()));
        }

        /// <summary>
        /// Converts a database value to a property type: DBNull gives null, nullable types take
        /// their underlying type and enums take their numeric code.
        /// </summary>
        public static object ChangeType(object value, Type type)
        {
            Type target = Nullable.GetUnderlyingType(type) ?? type;
            if (value == null || value == DBNull.Value)
                return target.IsValueType && target == type ? Activator.CreateInstance(type) : null;
            if (target.IsEnum)
                return Enum.ToObject(target, Convert.ChangeType(value, Enum.GetUnderlyingType(target), CultureInfo.InvariantCulture));
            return Convert.ChangeType(value, target, CultureInfo.InvariantCulture);
        }

        #endregion

        #region Hashes and API timestamps

        /// <summary>
        /// Lower-case hexadecimal MD5 of the text, encoded with the named encoding ("unicode" is
        /// UTF-16, "utf-8"...).
        /// </summary>
        public static string GetMD5(string text, string encoding = "unicode")
        {
            using (MD5 md5 = MD5.Create())
            {
                byte[] hash = md5.ComputeHash(Encoding.GetEncoding(encoding).GetBytes(text ?? ""));
                return string.Concat(hash.Select(b => b.ToString("x2")));
            }
        }

        /// <summary>
        /// Base64 text of size random bytes.
        /// </summary>
        public static string GetSalt(int size)
        {
            byte[] salt = new byte[size];
            using (var rng = RandomNumberGenerator.Create())
            {
                rng.GetBytes(salt);
            }
            return Convert.ToBase64String(salt);
        }

        private const string TimeStampFormat = "yyyy-MM-ddTHH:mm:ssZ";

        /// <summary>
        /// The current UTC time, as an API caller sends it: 2024-03-05T14:30:00Z.
        /// </summary>
        public static string GenerateTimeStamp()
        {
            return DateTime.UtcNow.ToString(TimeStampFormat, CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// True when the timestamp has the GenerateTimeStamp format and lies within deltaSeconds
        /// of the current time, before or after.
        /// </summary>
        public static bool CheckTimeStamp(string timeStamp, int deltaSeconds)
        {
            DateTime time;
            if (!DateTime.TryParseExact(timeStamp, TimeStampFormat, CultureInfo.InvariantCulture,
                    DateTimeStyles.AssumeUniversal | DateTimeStyles.AdjustToUniversal, out time))
                return false;
            return Math.Abs((DateTime.UtcNow - time).TotalSeconds) <= deltaSeconds;
        }

        #endregion

        #region Text

        /// <summary>
        /// Plain text of an HTML fragment: tags removed, entities decoded, runs of spaces made one.
        /// </summary>
        public static string htm2txt(string html)
        {
            if (string.IsNullOrEmpty(html))
                return html;
            string text = HttpUtility.HtmlDecode(Regex.Replace(html, "<[^>]*>", " "));
            return Regex.Replace(text, "[ \t]+", " ").Trim();
        }

        /// <summary>
        /// HTML of a plain text: characters encoded, line breaks as &lt;br /&gt;.
        /// </summary>
        public static string txt2htm(string text)
        {
            return HttpUtility.HtmlEncode(text ?? "").Replace("\r\n", "\n").Replace("\n", "<br />");
        }

        /// <summary>
        /// The text with backslashes and line breaks escaped (\\, \n), as a script string or an
        /// iCalendar value takes it; the flags also escape single quotes, double quotes and "&lt;/".
        /// </summary>
        public static string txt2js(string text, bool escapeSingleQuotes = false, bool escapeDoubleQuotes = false, bool escapeEndTags = false)
        {
            string result = (text ?? "").Replace("\\", "\\\\").Replace("\r\n", "\n").Replace("\r", "\n").Replace("\n", "\\n");
            if (escapeSingleQuotes)
                result = result.Replace("'", "\\'");
            if (escapeDoubleQuotes)
                result = result.Replace("\"", "\\\"");
            if (escapeEndTags)
                result = result.Replace("</", "<\\/");
            return result;
        }

        /// <summary>
        /// The text without accents (é gives e); with htmlDecode the HTML entities are decoded first.
        /// </summary>
        public static string removeDiacritics(string text, bool htmlDecode = false)
        {
            if (string.IsNullOrEmpty(text))
                return text;
            if (htmlDecode)
                text = HttpUtility.HtmlDecode(text);
            var sb = new StringBuilder();
            foreach (char c in text.Normalize(NormalizationForm.FormD))
            {
                if (CharUnicodeInfo.GetUnicodeCategory(c) != UnicodeCategory.NonSpacingMark)
                    sb.Append(c);
            }
            return sb.ToString().Normalize(NormalizationForm.FormC);
        }

        /// <summary>
        /// URL part of a text: "Été 2024 !" gives "ete-2024"; cut to maxLength when it is above 0.
        /// </summary>
        public static string Slugify(string text, int maxLength = 0)
        {
            string slug = Regex.Replace(removeDiacritics(text ?? "").ToLowerInvariant(), "[^a-z0-9]+", "-").Trim('-');
            if (maxLength > 0 && slug.Length > maxLength)
                slug = slug.Substring(0, maxLength).Trim('-');
            return slug;
        }

        /// <summary>
        /// Duration in seconds as words, from labels ordered: second, seconds, minute, minutes,
        /// hour, hours, yesterday, days, month, months, year, years.
        /// </summary>
        public static string DurationToLitteral(int seconds, string[] labels)
        {
            if (seconds < 60)
                return seconds + " " + labels[seconds > 1 ? 1 : 0];
            if (seconds < 3600)
                return seconds / 60 + " " + labels[seconds / 60 > 1 ? 3 : 2];
            if (seconds < 86400)
                return seconds / 3600 + " " + labels[seconds / 3600 > 1 ? 5 : 4];
            int days = seconds / 86400;
            if (days < 2)
                return labels[6];
            if (days < 30)
                return days + " " + labels[7];
            if (days < 365)
                return days / 30 + " " + labels[days / 30 > 1 ? 9 : 8];
            return days / 365 + " " + labels[days / 365 > 1 ? 11 : 10];
        }

        public static bool IsValidEmail(string email)
        {
            try
            {
                return !string.IsNullOrWhiteSpace(email) && new MailAddress(email).Address == email.Trim();
            }
            catch (FormatException)
            {
                return false;
            }
        }

        /// <summary>
        /// Every day from the first date to the last one, both included.
        /// </summary>
        public static IEnumerable<DateTime> EachDay(DateTime from, DateTime thru)
        {
            for (DateTime day = from.Date; day <= thru.Date; day = day.AddDays(1))
                yield return day;
        }

        #endregion

        #region Network

        /// <summary>
        /// Address of the current request's client (the connection's address), or null outside a
        /// request.
        /// </summary>
        public static string GetIPAddress()
        {
            return HttpContext.Current != null ? HttpContext.Current.Request.UserHostAddress : null;
        }

        /// <summary>
        /// True when the IPv4 address lies between from and to, both included.
        /// </summary>
        public static bool IPIsInRange(string ip, string from, string to)
        {
            IPAddress address, low, high;
            if (!IPAddress.TryParse(ip ?? "", out address) || !IPAddress.TryParse(from ?? "", out low) || !IPAddress.TryParse(to ?? "", out high))
                return false;
            uint value = ToNumber(address);
            return value >= ToNumber(low) && value <= ToNumber(high);
        }

        private static uint ToNumber(IPAddress address)
        {
            byte[] b = address.MapToIPv4().GetAddressBytes();
            return (uint)(b[0] << 24 | b[1] << 16 | b[2] << 8 | b[3]);
        }

        #endregion

        #region Files

        /// <summary>
        /// Creates the folder when it is missing; false when it cannot be created.
        /// </summary>
        public static bool CreateFolder(string path)
        {
            try
            {
                Directory.CreateDirectory(path);
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Creates the folder of a file path (a path ending with a separator is a folder).
        /// </summary>
        public static void CreateDirectoryFromFilePath(string path)
        {
            string folder = Path.GetDirectoryName(path);
            if (!string.IsNullOrEmpty(folder))
                Directory.CreateDirectory(folder);
        }

        public static string GetTextFromFile(string path)
        {
            return File.ReadAllText(path);
        }

        /// <summary>
        /// Appends the text to the file, creating it when missing.
        /// </summary>
        public static void WriteFile(string path, string text)
        {
            File.AppendAllText(path, text);
        }

        /// <summary>
        /// Loads an XML file; a relative path is taken from the application's folder.
        /// </summary>
        public static XmlDocument GetXml(string file, bool relativePath)
        {
            var xml = new XmlDocument();
            xml.Load(relativePath ? Path.Combine(AppDomain.CurrentDomain.BaseDirectory, file.TrimStart('~', '/', '\\')) : file);
            return xml;
        }

        /// <summary>
        /// The folder of the application's assemblies, with a final separator.
        /// </summary>
        public static string GetBinFullPath()
        {
            string bin = AppDomain.CurrentDomain.RelativeSearchPath;
            bin = string.IsNullOrEmpty(bin) ? AppDomain.CurrentDomain.BaseDirectory : Path.Combine(AppDomain.CurrentDomain.BaseDirectory, bin);
            return bin.EndsWith(Path.DirectorySeparatorChar.ToString()) ? bin : bin + Path.DirectorySeparatorChar;
        }

        private static readonly string[] ImageExtensions = { "jpg", "jpeg", "png", "gif", "bmp", "tif", "tiff" };
        private static readonly string[] VideoExtensions = { "mp4", "avi", "mov", "wmv", "flv", "mkv", "webm", "mpg", "mpeg", "m4v" };
        private static readonly string[] DocExtensions = { "doc", "docx", "odt", "rtf" };
        private static readonly string[] XlsExtensions = { "xls", "xlsx", "ods", "csv" };
        private static readonly string[] PptExtensions = { "ppt", "pptx", "pps", "ppsx", "odp" };

        private static bool HasExtension(string extension, string[] extensions)
        {
            return extension != null && extensions.Contains(extension.TrimStart('.').ToLowerInvariant());
        }

        public static bool IsImageExtension(string extension) { return HasExtension(extension, ImageExtensions); }

        public static bool IsVideoExtension(string extension) { return HasExtension(extension, VideoExtensions); }

        public static bool IsDocExtension(string extension) { return HasExtension(extension, DocExtensions); }

        public static bool IsXlsExtension(string extension) { return HasExtension(extension, XlsExtensions); }

        public static bool IsPptExtension(string extension) { return HasExtension(extension, PptExtensions); }

        #endregion

        #region Images

        /// <summary>
        /// Resizes the image to fit within maxWidth x maxHeight, keeping its proportions; a smaller
        /// image keeps its size. The source and destination may be the same file.
        /// </summary>
        public static void ResizeImage(string sourcePath, string destinationPath, int maxWidth, int maxHeight)
        {
            using (Image source = LoadImage(sourcePath))
            {
                double ratio = Math.Min(1, Math.Min((double)maxWidth / source.Width, (double)maxHeight / source.Height));
                int width = Math.Max(1, (int)(source.Width * ratio));
                int height = Math.Max(1, (int)(source.Height * ratio));
                SaveImage(source, new Rectangle(0, 0, source.Width, source.Height), width, height, destinationPath);
            }
        }

        /// <summary>
        /// Makes an illustration of exactly width x height: the image is scaled to cover it and
        /// cut around its centre.
        /// </summary>
        public static void PrepareImage(string sourcePath, string destinationPath, int width, int height)
        {
            using (Image source = LoadImage(sourcePath))
            {
                double scale = Math.Max((double)width / source.Width, (double)height / source.Height);
                int cropWidth = Math.Min(source.Width, (int)Math.Round(width / scale));
                int cropHeight = Math.Min(source.Height, (int)Math.Round(height / scale));
                var crop = new Rectangle((source.Width - cropWidth) / 2, (source.Height - cropHeight) / 2, cropWidth, cropHeight);
                SaveImage(source, crop, width, height, destinationPath);
            }
        }

        /// <summary>
        /// Square image of outputWidth pixels cut around the centre of the source.
        /// </summary>
        public static void SquareImage(string sPath, string dPath, int outputWidth)
        {
            PrepareImage(sPath, dPath, outputWidth, outputWidth);
        }

        /// <summary>
        /// Reads the image into memory so that the file is free to be overwritten.
        /// </summary>
        private static Image LoadImage(string path)
        {
            using (var stream = new MemoryStream(File.ReadAllBytes(path)))
            using (Image image = Image.FromStream(stream))
            {
                return new Bitmap(image);
            }
        }

        private static void SaveImage(Image source, Rectangle sourceArea, int width, int height, string destinationPath)
        {
            string extension = Path.GetExtension(destinationPath).ToLowerInvariant();
            ImageFormat format = extension == ".png" || extension == ".gif" ? ImageFormat.Png : ImageFormat.Jpeg;
            using (var result = new Bitmap(width, height))
            {
                using (Graphics graphics = Graphics.FromImage(result))
                {
                    graphics.InterpolationMode = InterpolationMode.HighQualityBicubic;
                    graphics.DrawImage(source, new Rectangle(0, 0, width, height), sourceArea, GraphicsUnit.Pixel);
                }
                result.Save(destinationPath, format);
            }
        }

        #endregion
    }
}
