// Stand-in bench: the base of every stand-in instrument. It makes a pty pair with socat, whose
// one end is the driver's port and whose far end it reads, hands what arrives to the instrument
// and writes each reply in one write.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Text;
using System.Threading;

namespace Bench
{
    public abstract class Instrument
    {
        private FileStream? stream;

        /// <summary>Bytes received and not yet consumed by Handle.</summary>
        protected readonly List<byte> Received = new List<byte>();

        public void Start(string port)
        {
            string far = port + ".bench";
            Process socat = Process.Start(new ProcessStartInfo("socat",
                $"pty,raw,echo=0,link={port} pty,raw,echo=0,link={far}"))!;
            var watch = Stopwatch.StartNew();
            while (!File.Exists(port) || !File.Exists(far))
            {
                if (socat.HasExited || watch.Elapsed > TimeSpan.FromSeconds(10))
                {
                    throw new IOException("socat did not make " + port);
                }
                Thread.Sleep(10);
            }

            stream = new FileStream(far, FileMode.Open, FileAccess.ReadWrite, FileShare.ReadWrite, 0);
            new Thread(ReadLoop) { IsBackground = true, Name = port }.Start();
        }

        private void ReadLoop()
        {
            var buffer = new byte[4096];
            while (true)
            {
                int count = stream!.Read(buffer, 0, buffer.Length);
                if (count <= 0)
                {
                    Thread.Sleep(10);
                    continue;
                }

                for (int i = 0; i < count; i++)
                {
                    Received.Add(buffer[i]);
                }
                Handle();
            }
        }

        /// <summary>Consumes every complete message in Received and answers it.</summary>
        protected abstract void Handle();

        protected void Reply(byte[] bytes)
        {
            stream!.Write(bytes, 0, bytes.Length);
            stream.Flush();
        }

        protected void ReplyLine(string line) => Reply(Encoding.ASCII.GetBytes(line + "\r\n"));

        /// <summary>Takes the complete texts that end in terminator, trimmed of white space.</summary>
        protected IEnumerable<string> TakeText(char terminator)
        {
            int end;
            while ((end = Received.IndexOf((byte)terminator)) >= 0)
            {
                string text = Encoding.ASCII.GetString(Received.GetRange(0, end).ToArray()).Trim();
                Received.RemoveRange(0, end + 1);
                if (text.Length > 0)
                {
                    yield return text;
                }
            }
        }

        /// <summary>
        /// Takes the complete frames that start with head, carry their whole length in byte 1 and
        /// end with 0x0d; bytes that start no frame are dropped.
        /// </summary>
        protected IEnumerable<byte[]> TakeFrames(byte head)
        {
            while (Received.Count >= 2)
            {
                int length = Received[1];
                if (Received[0] != head || length < 4)
                {
                    Received.RemoveAt(0);
                    continue;
                }
                if (Received.Count < length)
                {
                    yield break;
                }

                byte[] frame = Received.GetRange(0, length).ToArray();
                Received.RemoveRange(0, length);
                if (frame[length - 1] == 0x0d)
                {
                    yield return frame;
                }
            }
        }

        protected static string Format(double value) => value.ToString("0.00000E+0", CultureInfo.InvariantCulture);

        /// <summary>Reads a number that may carry a unit, such as "12.5V".</summary>
        protected static bool TryNumber(string text, out double value) =>
            double.TryParse(text.Trim().TrimEnd('V', 'v', 'A', 'a', 'W', 'w'), NumberStyles.Float,
                CultureInfo.InvariantCulture, out value);

        /// <summary>The float in four bytes from index, most significant byte first.</summary>
        protected static float FloatAt(byte[] frame, int index) =>
            BitConverter.ToSingle(new[] { frame[index + 3], frame[index + 2], frame[index + 1], frame[index] }, 0);

        /// <summary>The float's four bytes, most significant byte first.</summary>
        protected static byte[] FloatBytes(float value)
        {
            byte[] bytes = BitConverter.GetBytes(value);
            Array.Reverse(bytes);
            return bytes;
        }
    }
}
