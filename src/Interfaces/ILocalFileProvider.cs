using System.IO;
using System.Threading.Tasks;

namespace RALVONO.Mobile.Interfaces
{
    /// <summary>
    /// When we need to use different methods to access the local or SD card memory on an Android device, we can use 
    /// the platform-specific services registered here.
    /// </summary>
    public interface ILocalFileProvider
    {
        /// <summary>
        /// Saves the file to disk, using st.Read() method. 
        /// </summary>
        /// <returns>The file to disk.</returns>
        /// <param name="stream">Stream.</param>
        /// <param name="fileName">File name.</param>
        Task<string> SaveFileToDisk(Stream stream, string fileName);

        /// <summary>
        /// Saves the file to disk given a byte array. 
        /// </summary>
        /// <returns>The file to disk.</returns>
        /// <param name="byteArray">A byte array of data.</param>
        /// <param name="fileName">File name.</param>
        string SaveFileToDisk(byte[] byteArray, string fileName);

        /// <summary>
        /// Retrieves the actual image from disk, that has been previously 
        /// saved in PNG format in the local folder.
        /// </summary>
        /// <returns>The file from disk.</returns>
        byte[] GetFileFromDisk(string fileName);

        /// <summary>
        /// Returns the file path once an image has been saved on disk
        /// (i.e.: on iOS folder could vary, for NotificationsService & SaveProfilePicture)
        /// </summary>
        /// <returns>The file path.</returns>
        /// <param name="fileName">File name.</param>
        string GetFilePath(string fileName);
    }
}
