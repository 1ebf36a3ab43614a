/*
 * Maps a file name to a local file path string with one synchronous call.
 */
namespace OBLAVIK.XamarinApp.Services
{
    public interface IFileHelper
    {
        string GetLocalFilePath(string filename);
    }
}
