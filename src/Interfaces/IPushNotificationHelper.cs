/*
 * Declares registration of push notification tags, either a single tag or a list of tags.
 */
using System.Collections.Generic;

namespace RALVONO.Mobile.Interfaces
{
    public interface IPushNotificationHelper
    {
        void RegisterSingleTag(string tag);
        void RegisterTags(List<string> tags);
    }
}
