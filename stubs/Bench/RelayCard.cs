// Stand-in for the IO relay card that IOCardHelper drives: 8-byte commands 0x33 0x01, 0x12 to
// open or 0x11 to close, three zero bytes, the line number, and the sum of the first seven bytes.
// A frame with a wrong sum is refused. The card does not answer; after each accepted command it
// writes the open lines, in order and separated by spaces, to a file that the tests read.
using System.Collections.Generic;
using System.IO;

namespace Bench
{
    public sealed class RelayCard : Instrument
    {
        private readonly string stateFile;
        private readonly SortedSet<int> openLines = new SortedSet<int>();

        public RelayCard(string stateFile)
        {
            this.stateFile = stateFile;
            File.WriteAllText(stateFile, "");
        }

        protected override void Handle()
        {
            while (Received.Count >= 8)
            {
                if (Received[0] != 0x33 || Received[1] != 0x01)
                {
                    Received.RemoveAt(0);
                    continue;
                }

                byte[] frame = Received.GetRange(0, 8).ToArray();
                Received.RemoveRange(0, 8);
                byte sum = 0;
                for (int i = 0; i < 7; i++)
                {
                    sum += frame[i];
                }
                if (sum != frame[7] || (frame[2] != 0x12 && frame[2] != 0x11))
                {
                    continue;
                }

                if (frame[2] == 0x12)
                {
                    openLines.Add(frame[6]);
                }
                else
                {
                    openLines.Remove(frame[6]);
                }
                File.WriteAllText(stateFile, string.Join(" ", openLines));
            }
        }
    }
}
