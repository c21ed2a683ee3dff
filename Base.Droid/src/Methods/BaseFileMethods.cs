/*
 * Helpers open files and folders in external apps through VIEW intents and test whether a path is
 * a directory. OpenFile builds a file URI with an explicit MIME type, while OpenFolder parses the
 * path as a URI and shows a chooser. GetDirectoty uses the string overload of IsDirectory to
 * choose between the path itself and its parent.
 */
using System;
using System.IO;

using Android.Content;
using Android.Content.Res;
using Android.Net;

namespace Base.Droid.Methods
{
    public static class BaseFileMethods
    {
        public static void OpenFile(Context context, string absoluteFilePath, string type)
        {
            Java.IO.File file = new Java.IO.File(absoluteFilePath);
            Intent intent = new Intent();
            intent.SetAction("android.intent.action.VIEW");
            intent.SetDataAndType(Android.Net.Uri.FromFile(file), type);
            context.StartActivity(intent);
        }

        public static void OpenFolder(Context context, string absoluteFolderPath)
        {
            Intent intent = new Intent();
            intent.SetAction("android.intent.action.VIEW");
            intent.SetDataAndType(Android.Net.Uri.Parse(absoluteFolderPath), "*/*");
            // The wildcard type lets any viewing app be offered, and the chooser title comes from
            // the open_with string resource.
            context.StartActivity(Intent.CreateChooser(intent, context.Resources.GetString(Resource.String.open_with)));
        }

        public static bool IsDirectory(this FileSystemInfo item)
        {
            if (item == null || !item.Exists)
            {
                return false;
            }
            else
            {
                // Attributes is a flag set, so the directory bit is masked out; a missing item has
                // already returned false.
                return ((item.Attributes & FileAttributes.Directory) == FileAttributes.Directory);
            }
        }

        public static bool IsDirectory(string path)
        {
            if (String.IsNullOrWhiteSpace(path))
            {
                return false;
            }
            else
            {
                // No existence check precedes this call, so File.GetAttributes throws for a
                // missing path.
                return ((File.GetAttributes(path) & FileAttributes.Directory) == FileAttributes.Directory);
            }
        }

        public static string GetDirectoty(string path)
        {
            // For example a directory '/sdcard/x' is returned unchanged, while '/sdcard/x/a.txt'
            // gives '/sdcard/x'.
            return IsDirectory(path) ? path : Path.GetDirectoryName(path);
        }
    }
}
