using System.Threading.Tasks;

namespace DORVAREN.DependencyService
{
    /// <summary>
    /// Picks a picture from the gallery and stages it for the post form.
    /// </summary>
    public interface IFileBrowse
    {
        Task BrowseFile();
    }
}
