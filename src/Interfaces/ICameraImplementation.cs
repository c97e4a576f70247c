using System.Threading.Tasks;

namespace RALVONO.Mobile.Interfaces
{
    /// <summary>
    /// When we need the phone's camera to take a picture (i.e.: the profile picture) on iOS or Android devices,
    /// we can use the platform-specific services registered here.
    /// </summary>
    public interface ICameraImplementation
    {
        /// <summary>
        /// Call this method to open the native iOS or Android camera and take a photo.
        /// </summary>
        /// <returns>The photo's bytes, or null if the CANCEL button has been pressed.</returns>
        Task<byte[]> TakePhotoAsync();
    }
}
