using System.Threading.Tasks;

namespace RALVONO.Mobile.Interfaces
{
    /// <summary>
    /// A solution that allows to select a contact from the OS contact list.
    /// </summary>
    public interface IChooseContact
    {
        /// <summary>
        /// Allows you to select a contact from the OS contact list to make another action with it. Of the email
        /// module is it needs to choose a contact to choose the email / address / etc ... Returns a string with the contact 
        /// record information.
        /// </summary>
        /// <returns>The contact.</returns>
        Task<string> ChooseContact();
    }
}
