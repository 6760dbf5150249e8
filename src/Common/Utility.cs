#region

using System;
using System.Collections;
using System.Diagnostics;

#endregion

namespace Whiteboard.Common
{
    /// <summary>
    ///     Class has data merging related functionalities, it overriding the existing Hash table class.
    ///     it can be considered as database table
    /// </summary>
    public class UserDataMerger : Hashtable
    {
		#region Constructors and Finalizer
        /// <summary>
        ///     This is User data merging class, which will split the responses communicate from the server and merge to the
        ///     single response
        /// </summary>
        public UserDataMerger()
        {
        }
		#endregion

		#region Public Methods and Operators
        /// <summary>
        ///     Determines whether  byte array is upcoming from the client or large data which is split and send to user
        /// </summary>
        /// <param name="dataobj">bye array upcoming from the client or from the server</param>
        /// <returns>returns boolean depending upon the split or not</returns>
        public bool IsUserDataSplit(Array dataobj)
        {
            bool result = false;
            int headerLength = Utility.GetHeaderLength(Constants.CLDAT);
            // The array must hold at least the whole CLDAT + WBDELIM header; shorter input,
            // including an empty array, is never treated as split.
            if (dataobj.Length > (headerLength - 1))
            {
                for (int i = 0; i < headerLength; i++)
                {
                    if (i < Constants.CLDAT.Length)
                    {
                        result = object.Equals(dataobj.GetValue(i), Constants.CLDAT[i]);
                    }
                    else
                    {
                        // Past the CLDAT bytes, the remaining positions are compared with WBDELIM,
                        // so the header is CLDAT followed directly by WBDELIM.
                        result = object.Equals(dataobj.GetValue(i),
                            Constants.WBDELIM[i - Constants.CLDAT.Length]);
                    }

                    // Stops at the first mismatch so a partial match cannot leave result true.
                    if (result == false)
                    {
                        break;
                    }
                }
            }

            return result;
        }

        /// <summary>
        ///     Creates the User data that can be used for merging the split response to the single message
        /// </summary>
        /// <param name="user">Socket id or User Id</param>
        /// <param name="length">byte size of the user data</param>
        /// <returns>boolean used for creating result</returns>
        public bool CreateUserDataArray(object user, int length)
        {
            try
            {
                // Slot 0 holds the merge buffer and slot 1 holds how many bytes have been filled
                // so far; AddChunk relies on this layout.
                ArrayList appendInfo = new ArrayList(2);
                appendInfo.Add(new byte[length]);
                appendInfo.Add(0);
                // Keys are the string form of the user, so different objects with the same text
                // share one entry.
                this.Add(user.ToString(), appendInfo);
            }
            catch (ArgumentException)
            {
                ResetUserData(user, length);
            }

            return true;
        }

        /// <summary>
        ///     Replaces the existing user data with an empty buffer of the given size
        /// </summary>
        /// <param name="user">Socket id or User Id</param>
        /// <param name="length">byte size of the user data</param>
        /// <returns>boolean used for resetting result</returns>
        private bool ResetUserData(object user, int length)
        {
            try
            {
                ArrayList appendInfo = this.GetArrayList(user);
                // The list is cleared in place so the entry already stored in the table keeps the
                // new buffer and count.
                appendInfo.Clear();
                appendInfo.Add(new byte[length]);
                appendInfo.Add(0);
            }
            catch (ArgumentException)
            {
                RemoveUserData(user);
                CreateUserDataArray(user, length);
            }

            return true;
        }

        /// <summary>
        ///     Checks the user data presents or not in the existing database table.
        /// </summary>
        /// <param name="user">user or session id</param>
        /// <returns>Boolean used for fetching the result</returns>
        public bool CheckUserData(object user)
        {
            return this.ContainsKey(user.ToString());
        }

        /// <summary>
        ///     Add the upcoming chunk of data and append the existing user data which is upcoming to the server / client
        /// </summary>
        /// <param name="user">User or session id</param>
        /// <param name="chunk">chunk of data</param>
        /// <returns>boolean used for making sure all the data is appended or not</returns>
        public bool AddChunk(object user, Array chunk)
        {
            bool result = false;
            ArrayList appendInfo = GetArrayList(user);
            var lastIndex = (int)appendInfo[1];
            try
            {
                long chunkLength = chunk.LongLength;
                // Each chunk starts with the same header; only the bytes after it are copied, at
                // the current fill count.
                Array.Copy(chunk, Utility.GetHeaderLength(Constants.CLDAT), (byte[])appendInfo[0], lastIndex,
                           chunkLength - Utility.GetHeaderLength(Constants.CLDAT));

                // For example, with a 6-byte header, a 106-byte chunk adds 100 bytes, so a count
                // of 200 becomes 300.
                appendInfo[1] = lastIndex + ((int)chunkLength - Utility.GetHeaderLength(Constants.CLDAT));
                // Returns true only once the buffer is full, so the caller knows the merged
                // message is complete.
                if ((int)appendInfo[1] >= ((byte[])appendInfo[0]).Length)
                {
                    result = true;
                }
            }
            catch (ArgumentException)
            {
                result = false;
            }

            return result;
        }

        /// <summary>
        ///     Takes the user data array from the data base table and returns the value
        /// </summary>
        /// <param name="user">User or session id</param>
        /// <returns>Array of bytes</returns>
        public byte[] GetUserDataArray(object user)
        {
            // Linear scan over the table; returns null when the user has no entry.
            foreach (DictionaryEntry entry in this)
            {
                if (user.ToString().Equals(entry.Key))
                {
                    var appendInfo = (ArrayList)entry.Value;
                    return (byte[])appendInfo[0];
                }
            }

            return null;
        }

        /// <summary>
        ///     Retrieves the array list associated to user from the database table
        /// </summary>
        /// <param name="user">User / session id used for retrieving the user</param>
        /// <returns>array list having the user associated details</returns>
        private ArrayList GetArrayList(object user)
        {
            foreach (DictionaryEntry entry in this)
            {
                if (user.ToString().Equals(entry.Key))
                {
                    return (ArrayList)entry.Value;
                }
            }

            return null;
        }

        /// <summary>
        ///     This method destroys the user data associated from the server side.
        /// </summary>
        /// <param name="user">Used Id associated</param>
        public void RemoveUserData(object user)
        {
            ArrayList appendInfo = this.GetArrayList(user);
            // The list is emptied before removal so any other holder of this list no longer
            // reaches the buffer.
            appendInfo[0] = null;
            appendInfo.Clear();
            this.Remove(user.ToString());
        }
		#endregion
    }

    /// <summary>
    ///     Helper methods for message headers and sizes
    /// </summary>
    public class Utility
    {
		#region Constructors and Finalizer
        /// <summary>
        ///     Prevents a default instance of the Utility class from being created.
        /// </summary>
        private Utility()
        {
        }
		#endregion

		#region Public Methods and Operators
        /// <summary>
        ///     Calculates the header length for given byte array + WBDelim
        /// </summary>
        /// <param name="header">Header information</param>
        /// <returns>header length used for comparing actual data to append</returns>
        public static int GetHeaderLength(byte[] header)
        {
            // Total header size is the given header plus the WBDELIM delimiter that follows it.
            return header.Length + Constants.WBDELIM.Length;
        }

        /// <summary>
        ///     Parses the message and returns the interger value associated to the message.
        /// </summary>
        /// <param name="message">Message which is upcoming to the server or client</param>
        /// <returns>integer value</returns>
        public static int ParseUpcomingByteSize(string message)
        {
            int upcomingByteSize = 0;
            // When there is no '=', IndexOf gives -1 and the whole message is parsed.
            int loc = message.IndexOf('=');
            string sizeData = message.Substring(loc + 1);
            try
            {
                // For example, "x=1024" gives 1024.
                upcomingByteSize = int.Parse(sizeData);
            }
            catch (ArgumentNullException)
            {
                Trace.WriteLine("Argument Null Exception");
            }
            catch (FormatException)
            {
                Trace.WriteLine("Format Exception");
            }
            catch (OverflowException)
            {
                Trace.WriteLine("Overflow exception");
            }

            // Returns 0 when the text after '=' is not a valid integer.
            return upcomingByteSize;
        }
		#endregion
    }
}
