#region

using System.Text;

#endregion

namespace Whiteboard.Common
{
    /// <summary>
    ///     Constant values shared by the whiteboard client and server
    /// </summary>
    public static class Constants
    {
		#region Static Fields
        /// <summary>
        ///     Header that marks a chunk of large client data which is split and send to the user
        /// </summary>
        public static readonly byte[] CLDAT = Encoding.ASCII.GetBytes("CLDAT");

        /// <summary>
        ///     Whiteboard delimiter that follows the header of a message
        /// </summary>
        public static readonly byte[] WBDELIM = Encoding.ASCII.GetBytes("|");
		#endregion
    }
}
