#region

using System.Linq;
using System.Text;
using Xunit;

#endregion

namespace Whiteboard.Common.Tests
{
    /// <summary>
    ///     Tests of UserDataMerger and Utility
    /// </summary>
    public class UtilityTests
    {
		#region Methods
        /// <summary>
        ///     Builds a chunk: CLDAT, WBDELIM, then the text's bytes
        /// </summary>
        private static byte[] Chunk(string text)
        {
            // This is the same layout Program builds. ASCII limits the test texts to one byte per
            // character.
            return Constants.CLDAT.Concat(Constants.WBDELIM).Concat(Encoding.ASCII.GetBytes(text)).ToArray();
        }
		#endregion

		#region Public Methods and Operators
        /// <summary>
        ///     A chunk is told from other data by its header
        /// </summary>
        [Fact]
        public void IsUserDataSplit_RecognisesChunkHeader()
        {
            var merger = new UserDataMerger();
            byte[] data = Chunk("data");
            Assert.True(merger.IsUserDataSplit(data));
            // Changing the first byte breaks the CLDAT match.
            data[0] = (byte)'X';
            Assert.False(merger.IsUserDataSplit(data));
        }

        /// <summary>
        ///     Data shorter than the header, and CLDAT with another delimiter, are no chunks
        /// </summary>
        [Fact]
        public void IsUserDataSplit_RejectsShortDataAndWrongDelimiter()
        {
            var merger = new UserDataMerger();
            // CLDAT alone lacks the delimiter, so it is shorter than the header.
            Assert.False(merger.IsUserDataSplit(Constants.CLDAT));
            // The '#' stands where WBDELIM must be.
            Assert.False(merger.IsUserDataSplit(Constants.CLDAT.Concat(Encoding.ASCII.GetBytes("#data")).ToArray()));
        }

        /// <summary>
        ///     Chunks are merged in order, keyed by the user's string, until the buffer is full
        /// </summary>
        [Fact]
        public void AddChunk_MergesChunksUntilBufferIsFull()
        {
            var merger = new UserDataMerger();
            merger.CreateUserDataArray(7, 6);
            // Three of six bytes are filled, so the buffer is not yet full.
            Assert.False(merger.AddChunk(7, Chunk("abc")));
            // The int 7 and the string "7" name the same buffer.
            Assert.True(merger.AddChunk("7", Chunk("def")));
            Assert.Equal("abcdef", Encoding.ASCII.GetString(merger.GetUserDataArray(7)));
        }

        /// <summary>
        ///     A chunk too large for the buffer is refused, and one user's data stays out of another's
        /// </summary>
        [Fact]
        public void AddChunk_RejectsChunkThatDoesNotFitAndKeepsUsersApart()
        {
            var merger = new UserDataMerger();
            merger.CreateUserDataArray("a", 2);
            merger.CreateUserDataArray("b", 2);
            // Three data bytes do not fit a 2-byte buffer. The refusal leaves "a" all zeros, as
            // checked below.
            Assert.False(merger.AddChunk("a", Chunk("xyz")));
            // Two bytes fill "b" exactly.
            Assert.True(merger.AddChunk("b", Chunk("bb")));
            Assert.Equal(new byte[2], merger.GetUserDataArray("a"));
            Assert.Equal("bb", Encoding.ASCII.GetString(merger.GetUserDataArray("b")));
        }

        /// <summary>
        ///     Creating a user's buffer again empties it at the new length
        /// </summary>
        [Fact]
        public void CreateUserDataArray_AgainResetsUserBuffer()
        {
            var merger = new UserDataMerger();
            merger.CreateUserDataArray("a", 2);
            merger.AddChunk("a", Chunk("a"));
            merger.CreateUserDataArray("a", 3);
            Assert.Equal(new byte[3], merger.GetUserDataArray("a"));
            // This is false because only 2 of 3 bytes are filled. If the byte written before the
            // reset still counted, "xy" would fill the buffer and return true.
            Assert.False(merger.AddChunk("a", Chunk("xy")));
            Assert.True(merger.AddChunk("a", Chunk("z")));
        }

        /// <summary>
        ///     A user's pending data is known until it is removed
        /// </summary>
        [Fact]
        public void RemoveUserData_DropsPendingData()
        {
            var merger = new UserDataMerger();
            merger.CreateUserDataArray("a", 2);
            Assert.True(merger.CheckUserData("a"));
            merger.RemoveUserData("a");
            Assert.False(merger.CheckUserData("a"));
        }

        /// <summary>
        ///     A header's length counts the delimiter
        /// </summary>
        [Fact]
        public void GetHeaderLength_AddsDelimiterLength()
        {
            Assert.Equal(3 + Constants.WBDELIM.Length, Utility.GetHeaderLength(new byte[3]));
        }

        /// <summary>
        ///     An announced size is read, and a value that is not a number or too big gives 0
        /// </summary>
        [Fact]
        public void ParseUpcomingByteSize_ReadsAnnouncedSizeOrZero()
        {
            // The name before '=' is not checked, so "NAME=" reads like the "SIZE=" that Program
            // sends.
            Assert.Equal(123, Utility.ParseUpcomingByteSize("NAME=123"));
            Assert.Equal(0, Utility.ParseUpcomingByteSize("NAME=abc"));
            // This value exceeds int.MaxValue and gives 0 rather than throwing.
            Assert.Equal(0, Utility.ParseUpcomingByteSize("NAME=99999999999"));
        }
		#endregion
    }
}
