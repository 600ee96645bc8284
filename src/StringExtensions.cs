using System;
using System.Globalization;
using System.Security.Cryptography;
using System.Text;

namespace Scales
{
    public static class StringExtensions
    {
        /// <summary>
        /// MD5 of the UTF-8 text as lower-case hex: the stored form of passwords and the key of export files.
        /// </summary>
        public static string Md5Hash(this string text)
        {
            using (var md5 = MD5.Create())
            {
                var hash = md5.ComputeHash(Encoding.UTF8.GetBytes(text));
                var builder = new StringBuilder();
                foreach (var b in hash)
                {
                    builder.Append(b.ToString("x2"));
                }
                return builder.ToString();
            }
        }

        /// <summary>
        /// Typed text such as "1.25" or "1,25", whatever the machine's culture; 0 when it is not a number.
        /// </summary>
        public static double ToDouble(this string text)
        {
            double.TryParse(text?.Replace(',', '.'), NumberStyles.Float, CultureInfo.InvariantCulture, out var result);
            return result;
        }

        public static System.Windows.Media.Color ToMediaColor(this System.Drawing.Color color)
        {
            return System.Windows.Media.Color.FromArgb(color.A, color.R, color.G, color.B);
        }

        public static string ToMessageAndCompleteStacktrace(this Exception exception)
        {
            var builder = new StringBuilder();
            for (var e = exception; e != null; e = e.InnerException)
            {
                builder.AppendLine($"{e.GetType().FullName}: {e.Message}");
                builder.AppendLine(e.StackTrace);
            }
            return builder.ToString();
        }
    }
}
