#region

using System;
using System.Text;
using Whiteboard.Common;

#endregion

namespace Whiteboard.Examples
{
    /// <summary>
    ///     Receives a text sent in chunks, as a whiteboard client or server would, and merges it back
    /// </summary>
    public static class Program
    {
		#region Public Methods and Operators
        /// <summary>
        ///     Splits the text into chunks headed by CLDAT and WBDELIM, then merges them with the UserDataMerger
        /// </summary>
        /// <param name="args">text to send and the byte size of each chunk's data</param>
        /// <returns>0 when the text is merged back, 1 otherwise</returns>
        public static int Main(string[] args)
        {
            int chunkSize;
            // A chunk size below 1 is refused because 0 would never advance the offset below, so
            // the loop would never end.
            if (args.Length != 2 || !int.TryParse(args[1], out chunkSize) || chunkSize < 1)
            {
                Console.WriteLine("usage: Receiver <text> <chunk size>");
                return 1;
            }

            byte[] data = Encoding.UTF8.GetBytes(args[0]);
            string announcement = "SIZE=" + data.Length;
            int size = Utility.ParseUpcomingByteSize(announcement);
            Console.WriteLine("announced " + announcement + ", read back " + size + " bytes");

            const string user = "user1";
            var merger = new UserDataMerger();
            merger.CreateUserDataArray(user, size);
            // With the constants shown, the header is 5 bytes of CLDAT plus 1 of WBDELIM, so chunk
            // data starts at byte 6.
            int headerLength = Utility.GetHeaderLength(Constants.CLDAT);
            bool merged = false;
            // The last chunk holds what is left. For example, 10 bytes in chunks of 4 send 4, 4
            // and 2. Chunks stop once the buffer reports it is full.
            for (int offset = 0; !merged && offset < data.Length; offset += chunkSize)
            {
                int length = Math.Min(chunkSize, data.Length - offset);
                byte[] chunk = new byte[headerLength + length];
                Constants.CLDAT.CopyTo(chunk, 0);
                Constants.WBDELIM.CopyTo(chunk, Constants.CLDAT.Length);
                Array.Copy(data, offset, chunk, headerLength, length);
                if (merger.IsUserDataSplit(chunk))
                {
                    merged = merger.AddChunk(user, chunk);
                    Console.WriteLine("chunk at " + offset + ": " + length + " bytes, merged: " + merged);
                }
            }

            Console.WriteLine("merged text: " + Encoding.UTF8.GetString(merger.GetUserDataArray(user)));
            merger.RemoveUserData(user);
            Console.WriteLine("user data kept after removal: " + merger.CheckUserData(user));
            // An empty text never enters the loop, so it is never merged and returns 1.
            return merged ? 0 : 1;
        }
		#endregion
    }
}
