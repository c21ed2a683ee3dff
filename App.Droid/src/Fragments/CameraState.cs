/*
 * Declares the five states a camera capture flow is tracked by, from preview through the lock and
 * precapture waits to picture taken; the file's code holds only this enum.
 */
using System.Runtime.CompilerServices;
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.Hardware;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using App.Droid.Methods;
using Java.Util.Concurrent;
using Trimble.Ems.Cross;
using Fragment = Android.Support.V4.App.Fragment;

namespace App.Droid.Fragments
{
    public enum CameraState
    {
        STATE_PREVIEW,
        STATE_WAITING_LOCK,
        STATE_WAITING_PRECAPTURE,
        STATE_WAITING_NON_PRECAPTURE,
        STATE_PICTURE_TAKEN
    }
}
