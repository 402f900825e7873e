/*
 * Wraps SerialPort so that opening, closing, writing and reading show exceptions through
 * NoticeBoxService and return false or null instead of throwing. Byte replies are collected by
 * polling BytesToRead against ReadTimeout, while line replies use SerialPort.ReadLine with the
 * same timeout. Query and QueryLine share one lock, and each clears the input buffer, writes, then
 * reads, so one request-reply pair finishes before another starts.
 */
using System;
using System.Text;
using System.Text.RegularExpressions;
using System.IO.Ports;

using GallaNix.Service;

namespace GallaNix.Device
{
    public class ComBase : SerialPort
    {
        /// <summary>
        /// Taken only by Query and QueryLine; direct Write or ReadBytes calls do not take it.
        /// </summary>
        protected readonly object queryLock = new object();

        public ComBase(string portName) : base(portName)
        {
            // The 50 ms bounds both ReadLine and the polling loop in ReadBytes.
            this.ReadTimeout = 50;
        }

        public ComBase(string portName, int baudRate) : base(portName, baudRate)
        {
            this.ReadTimeout = 50;
        }

        public virtual bool Open()
        {
            try
            {
                base.Open();
                return true;
            }
            catch (Exception ex)
            {
                NoticeBoxService.ShowException(ex);
                return false;
            }
        }

        public virtual bool Close()
        {
            try
            {
                base.Close();
                return true;
            }
            catch (Exception ex)
            {
                NoticeBoxService.ShowException(ex);
                return false;
            }
        }

        public virtual bool Open(string portName)
        {
            // Regex.IsMatch is not anchored, so any name containing "COM" passes, including "COM"
            // with no digits; other names stop here with a notice and no open attempt.
            if (string.IsNullOrEmpty(portName) || !Regex.IsMatch(portName, @"COM\d*"))
            {
                NoticeBoxService.ShowInfos("端口号不能为空，或者端口号不符规范！");
                return false;
            }

            try
            {
                // SerialPort refuses a new PortName while the port is open; that exception is
                // caught below and shown.
                this.PortName = portName;
                base.Open();
                return true;
            }
            catch (Exception ex)
            {
                NoticeBoxService.ShowException(ex);
                return false;
            }
        }

        public bool Write(byte[] bytes)
        {
            try
            {
                Write(bytes, 0, bytes.Length);
                return true;
            }
            catch (Exception ex)
            {
                NoticeBoxService.ShowException(ex);
                return false;
            }
        }

        /// <summary>
        /// Polls about once per millisecond until at least lenToRead bytes are buffered, returning
        /// null once ReadTimeout has passed. It then reads everything buffered, which can be more
        /// than asked: asking for 9 with 12 waiting returns 12.
        /// </summary>
        public byte[] ReadBytes(int lenToRead = 1)
        {
            var curDTime = DateTime.Now;
            while (BytesToRead < lenToRead)
            {
                if (DateTime.Now.Subtract(curDTime).TotalMilliseconds > this.ReadTimeout)
                {
                    return null;
                }

                System.Threading.Thread.Sleep(1);
            }

            try
            {
                var byteLen = BytesToRead;
                // The buffer can be empty here only when lenToRead is 0 or less; that case also
                // yields null, not an empty array.
                if (byteLen <= 0)
                {
                    return null;
                }

                var bytes = new byte[byteLen];
                Read(bytes, 0, byteLen);
                return bytes;
            }
            catch (Exception ex)
            {
                NoticeBoxService.ShowException(ex);
                return null;
            }
        }

        public byte[] ReadLineBytes()
        {
            try
            {
                // A ReadLine timeout throws TimeoutException, which lands in the catch and yields
                // null after the notice.
                var str = this.ReadLine();
                if (string.IsNullOrEmpty(str))
                {
                    return null;
                }

                // With the default NewLine of "\n", a "\r\n" reply still ends in "\r" after
                // ReadLine, and this strips it.
                str = str.TrimEnd('\r').TrimEnd('\n');
                var bytes = this.Encoding.GetBytes(str);
                return bytes;
            }
            catch (Exception ex)
            {
                NoticeBoxService.ShowException(ex);
                return null;
            }
        }

        public string QueryLine(string command)
        {
            lock (this.queryLock)
            {
                try
                {
                    // Drops stale bytes so the line read back answers this command.
                    DiscardInBuffer();
                    WriteLine(command);
                    return ReadLine()?.TrimEnd('\r')?.TrimEnd('\n');
                }
                catch (Exception ex)
                {
                    NoticeBoxService.ShowException(ex);
                    return null;
                }
            }
        }

        public byte[] Query(byte[] bytes, int expectReturnLength = 1)
        {
            lock (this.queryLock)
            {
                try
                {
                    DiscardInBuffer();
                    this.Write(bytes);
                    // Returns whatever is buffered once expectReturnLength bytes have arrived, or
                    // null after ReadTimeout.
                    var data = this.ReadBytes(expectReturnLength);
                    return data;
                }
                catch (Exception ex)
                {
                    NoticeBoxService.ShowException(ex);
                    return null;
                }
            }
        }
    }
}
