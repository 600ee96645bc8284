using System.IO.Ports;
using System.Text;
using System.Text.RegularExpressions;

namespace Scales.Manager
{
    public static class Utils
    {
        //Преобразует строку в массив байтов
        public static byte[] GetBytes(this string s)
        {
            // Code page 1252 maps each character to one byte. Characters outside the page are
            // replaced by the encoder.
            return Encoding.GetEncoding(1252).GetBytes(s);
        }

        //Преобразует байты в строку
        public static string GetString(this byte[] s)
        {
            // ASCII decoding turns every byte above 127 into '?', so this does not reverse
            // GetBytes for those bytes.
            return Encoding.ASCII.GetString(s);
        }

        public static bool matches(this string s, string regex)
        {
            // A new Regex is compiled on every call.
            return new Regex(regex).IsMatch(s);
        }

        /// <summary>
        /// Writes byte array to serial port, having 0xFF thrice surrounding string
        /// </summary>
        public static void Write(this SerialPort s, byte[] bytes)
        {
            s.Write(new byte[] { 0xFF, 0xFF, 0xFF }, 0, 3);
            s.Write(bytes, 0, bytes.Length);
            s.Write(new byte[] { 0xFF, 0xFF, 0xFF }, 0, 3);
        }

        /// <summary>
        /// Writes byte array to serial port, having 0xFF thrice surrounding string
        /// </summary>
        public static void Write(this SerialPort s, string str)
        {
            s.Write(new byte[] { 0xFF, 0xFF, 0xFF }, 0, 3);

            byte[] buf = GetBytes(str);
            s.Write(buf, 0, buf.Length);

            s.Write(new byte[] { 0xFF, 0xFF, 0xFF }, 0, 3);
        }
    }
}
