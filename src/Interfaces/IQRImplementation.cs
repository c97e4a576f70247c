using System.Threading.Tasks;

namespace RALVONO.Mobile.Interfaces
{
    /// <summary>
    /// When we need to use MobileBarcodeScanner library to display a native QR scanner on iOS or Android devices,
    /// we can use the platform-specific services registered here.
    /// </summary>
    public interface IQRImplementation
    {
        /// <summary>
        /// Call this method for MobileBarcodeScanner to display a native iOS or Android Scanner
        /// to scan the code. 
        /// </summary>
        /// <returns>String with the result obtained after scanning the code with the camera, or
        /// Empty if the CANCEL button has been pressed.</returns>
        Task<string> ScanAsync();
    }
}
