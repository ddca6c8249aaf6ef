// Stand-in for TelnoVio.AesTools, the maker's cipher library: decodes nothing, passes the bytes through. Not its maker's code.
using System.IO;

namespace TelnoVio
{
    public static class AesTools
    {
        /// <summary>Returns the stream's remaining bytes unchanged (the tables here are plain JSON).</summary>
        public static byte[] DecodeByAES(Stream input)
        {
            var copy = new MemoryStream();
            input.CopyTo(copy);
            return copy.ToArray();
        }
    }
}
