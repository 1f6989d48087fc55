using System.Collections.Generic;
using System.Threading.Tasks;
using PlatformTools.Core;

namespace PlatformTools.Media
{
    /// <summary>
    /// The phone's address book.
    /// </summary>
    public interface IContactService
    {
        Task<List<UserContact>> All();
    }

    /// <summary>
    /// Camera and gallery access of the platform.
    /// </summary>
    public interface IMediaManager
    {
    }
}
