/*
 * Declares sharing a file already on the device, or asynchronously sharing one given by URL and
 * file name; the title defaults to empty.
 */
using System.Threading.Tasks;

namespace RALVONO.Mobile.Interfaces
{
    public interface IShareFile
    {
        void ShareLocalFile(string localFilePath, string title = "");

        Task ShareRemoteFile(string fileUrl, string fileName, string title = "");
    }
}
