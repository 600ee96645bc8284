/*
 * Talks to a scale over a serial port using framed text messages. UpdateComPortSettings builds the
 * port, PreWeigh opens it, and End closes it. Work sends a numbered ping and a read request for
 * one scale, then parses the reply into the point. keyNumber persists across calls, giving each
 * ping a rolling message number.
 */
using Scales.ViewModel;
using System;
using System.Collections.Generic;
using System.IO.Ports;
using System.Text.RegularExpressions;

namespace Scales.Manager
{
    public class WeighTool : AbstractWeighTool
    {
        SerialPort ComPort;
        String key;
        int keyNumber;
        const char c2 = '\u0002';
        const char c13 = '\r';

        public override void Work(WeighingPoint point)
        {
            key = GetSanomaNumber();
                    int lkm;
                    int odotusAika;
                    String vastaus;
                    for (int i = 0; i < 1; i++)
                    {
                        string pingText = GetPingText(key);
                        Console.WriteLine("Write Ping Start " + key);
                        ComPort.Write(pingText);
                        Console.WriteLine("Write Ping End " + key);
                        System.Threading.Thread.Sleep(300);
                    }
                    Console.WriteLine("Work Write");
                    var workText = GetWorkText(point.WorkNumber.GetValueOrDefault());
                    ComPort.Write(workText);
                    Console.WriteLine("Work Write End");
                    lkm = 1;
                    odotusAika = 0;
                    do
                    {
                        
                        // Any buffered byte counts as a reply. The point is marked successful even
                        // when the parsed status is an error, so ResultModel's status, not Sucess,
                        // shows whether the reading decoded.
                        odotusAika = WaitData();
                        lkm++;
                        Console.WriteLine(string.Format("Try Read {0}",lkm));
                        if (odotusAika > 0)
                        {
                            Console.WriteLine("Try Read Sucess");
                            vastaus = ComPort.ReadExisting();
                            point.ResultModel = ParceResult(vastaus);
                            point.Sucess = true;
                        }
                        else
                        {
                            Console.WriteLine("Try Read Error");
                        }
                    } while ((odotusAika == 0) && (lkm < odotusAika));

        }
        /// <summary>
        /// Polls every 50 ms until 12 bytes are buffered or timeOut ms have passed (20 polls at the
        /// default). Returns whatever count is buffered, or 0 if nothing arrived.
        /// </summary>
        int WaitData(int timeOut = 1000)
        {
            var bytesRead = 0;
            int time = 0;
            while ((time < timeOut) && (bytesRead < 12))
            {
                System.Threading.Thread.Sleep(50);
                time += 50;
                bytesRead = ComPort.BytesToRead;
            }
          return bytesRead;
        }
        /// <summary>
        /// Any failure, including a null ComPort before settings were applied, sets ErrorMessage
        /// and returns false instead of throwing.
        /// </summary>
        public override bool PreWeigh(List<WeighingPoint> points)
        {
            try
            {
                if (!ComPort.IsOpen)
                {
                    ComPort.Open();
                }
                return true;
            }
            catch (Exception)
            {
                ErrorMessage = "Com port не открыт";
                return false;
            }
        }

        /// <summary>
        /// Fewer than 12 characters means no message, and no regex match means a malformed one.
        /// Otherwise the first three fields are decoded and checked for motion.
        /// </summary>
        PainoTieto ParceResult(String vastaus)
        {
            PainoTieto ret = new PainoTieto();
            // Pattern: '0', five characters, then three comma-separated groups of two characters
            // plus seven digits, optionally followed by a comma and digits.
            Regex r1 = new Regex(@"0.....[0-9]{7},..[0-9]{7},..[0-9]{7}(,[0-9]*)?");
            MatchCollection matches = r1.Matches(vastaus);
            if (vastaus == null)
            {
                ret.tila = WeightResult.EI_VIESTIA;
                return ret;
            }
            else if (vastaus.Length < 12)
            {
                ret.tila = WeightResult.EI_VIESTIA;
                return ret;
            }
            if (matches.Count == 0)
            {
                ret.tila = WeightResult.VIRHEELLINEN_VIESTI;
                return ret;
            }
            vastaus = matches[0].Value;
            // Dropping four characters leaves each of the first three fields as a group char, a
            // step char and seven digits; for example, "ab0001234" gives 'a', 'b' and 1234.
            vastaus = vastaus.Substring(4);
            String[] parit = vastaus.Split(',');
            PainoViesti[] arvot = new PainoViesti[parit.Length];
            String luku;
            char ryhma, askeli;
            long vertailu=0;
            int vertausaskel=1;
            bool liikkuu = false;
            for (int i = 0; i < 3; i++)
            {
                try
                {
                    ryhma = parit[i][0];
                    askeli = parit[i][1];
                    luku = parit[i].Substring(2);
                    arvot[i] = new PainoViesti(ryhma, askeli, Convert.ToInt64(luku));
                    if (i == 0)
                    {
                        vertailu = arvot[i].paino;
                        vertausaskel = arvot[i].askel;
                    }
                    // A reading that differs from the first by more than twice the first reading's
                    // step counts as movement. With a first weight of 1000 and a step of 5, a
                    // reading of 1012 sets liikkuu.
                    if (Math.Abs(vertailu - arvot[i].paino) > (vertausaskel * 2))
                    {
                        liikkuu = true;
                    }
                }
                catch (Exception)
                {
                    // A field that fails to decode is kept as an error entry instead of aborting
                    // the parse.
                    arvot[i] = new PainoViesti();
                    arvot[i].virhe = true;
                }
            }

            ret.muutaTieto(arvot);
            // Applied after muutaTieto so motion overrides whatever status that call set.
            if(liikkuu)
            {
                ret.tila = WeightResult.LIIKKUU_LIIKAA;
            }
            return ret;
        }
        public override void UpdateComPortSettings(ConnectSettingsData csettings)
        {
            ComPort = new SerialPort
            {
                PortName = csettings.ComPort,
                BaudRate = csettings.Bod,
                DataBits = csettings.DataBit,
                Handshake = Handshake.None,
                Parity = csettings.Parity,
            };
            // Only these three values are copied; any other StopBit leaves the SerialPort default
            // of One.
            switch (csettings.StopBit)
            {
                case StopBits.Two:
                    ComPort.StopBits = StopBits.Two;
                    break;
                case StopBits.One:
                    ComPort.StopBits = StopBits.One;
                    break;
                case StopBits.OnePointFive:
                    ComPort.StopBits = StopBits.OnePointFive;
                    break;
            }
        }
        public override void End()
        {
            ComPort.Close();
        }
        /// <summary>
        /// Increments and wraps past 255 back to 1, formatted as two uppercase hex digits. The
        /// first call gives "01" because keyNumber starts at 0; 10 gives "0A" and 255 gives "FF".
        /// </summary>
        String GetSanomaNumber()
        {
            keyNumber++;
            if (keyNumber > 255) keyNumber = 1;
            String num = keyNumber.ToString("X");
            return num.Length == 1 ? "0" + num : num;
        }

        static string GetPingText(String sanomaNumero)
        {
            // The checksum covers only the two number characters and CR. For "01", 48+49+13 = 110,
            // so tark is 256-110 = 146.
            Int32 summa = (256 + sanomaNumero[0] + sanomaNumero[1] + c13) % 256;

            char tark = (char)(256 - summa);

            return c2 + "*0MW" + sanomaNumero + c13 + tark;
        }

        string GetWorkText(int vaakanumero)
        {
            // The scale number becomes its ASCII digit: 1 gives '1', while 10 gives ':'.
            char vn = (char)(vaakanumero + 0x30);
            // The checksum covers every character before it. For scale 1, 2+49+48+63+77+13 = 252,
            // so tark is 4.
            char tark = (char)((256 - (c2 + vn + '0' + '?' + 'M' + c13) % 256) % 256);

            return c2 + vn.ToString() + "0?M" + c13 + tark;
        }
    }
}
