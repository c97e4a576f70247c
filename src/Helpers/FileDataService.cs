/*
 * Static pass-throughs that read and write text files by name through the platform IFileData
 * implementation resolved from the Xamarin.Forms DependencyService.
 */
using System.Threading.Tasks;
using RALVONO.Mobile.Interfaces;
using RALVONO.Mobile.Models.ViewModels;
using Xamarin.Forms;

namespace RALVONO.Mobile.Helpers
{
    public static class FileDataService
    {
        public static async Task<string> ReadFromFile(string filename)
        {
            return await DependencyService.Get<IFileData>().LoadText(filename);
        }

        /// <summary>
        /// Nothing is awaited or returned from SaveText, so callers get no result from the save.
        /// </summary>
        public static void WriteTofile(string filename, string text)
        {
            DependencyService.Get<IFileData>().SaveText(filename, text);
        }
    }
}
