using System.Threading.Tasks;

namespace RALVONO.Mobile.Interfaces
{
    /// <summary>
    /// While it is mainly used to store local key/value pairs in a local xml file, it is a 
    /// an excelent manner to store any other kind of data if required and to share it across
    /// all the supported platforms. Used for caching and data storage when we do not want to save the
    /// data on the Sqlite database.
    /// </summary>
    public interface IFileData
    {
        /// <summary>
        /// For storing text in an xml data file with an associate file ID. 
        /// Used for caching and data storage when we do not want to save the
        /// data with the Sqlite database.
        /// </summary>
        /// <returns>The text.</returns>
        /// <param name="filename">Filename.</param>
        /// <param name="text">Text.</param>
        void SaveText(string filename, string text);

        /// <summary>
        /// For retrieving an asynchronous text data file from a local xml. 
        /// Used for caching and data storage when we do not want to save the
        /// data with the Sqlite database.
        /// </summary>
        /// <returns>The text.</returns>
        /// <param name="filename">Filename.</param>
        Task<string> LoadText(string filename);
    }
}
