/*
 * Two kinds of entry, File and Folder, valued zero and one.
 */
namespace Base.Droid.Utils
{
    public enum FileInfoType
    {
        File, Folder
    }
}
