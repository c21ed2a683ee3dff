/*
 * Plays four short feedback sounds from raw resources. Each MediaPlayer is created on first use
 * with the caller's context, given the shared volume and cached in a static field. Later calls
 * reuse it, so the context only matters the first time. Clean stops and releases all four players
 * and clears the fields, so the next play creates fresh ones.
 */
using Android.Content;
using Android.Media;
using Android.Runtime;
using Trimble.Ems.Cross;

namespace App.Droid.Utils
{
    public class AudioMethods
    {
        private static float volume = 30f;
        private static MediaPlayer success, failed, warning, error;

        public static void Clean()
        {
            try
            {
                Clean(success);
                Clean(failed);
                Clean(warning);
                Clean(error);
            }
            catch (System.Exception ex)
            {
                // A failure releasing one player skips the rest, but the finally block still
                // clears every field.
                Log.Logger(nameof(AudioMethods) + "." + nameof(Clean)).Error(ex.ToString());
            }
            finally
            {
                success = null;
                failed = null;
                warning = null;
                error = null;
            }
        }

        private static void Clean(MediaPlayer mp)
        {
            if (null != mp)
            {
                // Release frees the native player, after which the object cannot be used; for that
                // reason Clean nulls the fields.
                mp.Stop();
                mp.Release();
            }
        }

        public static void PlaySuccess(Context context)
        {
            if (null == success)
            {
                success = MediaPlayer.Create(context, AppBase.Droid.Resource.Raw.success);
                success.SetVolume(volume, volume);
            }

            Play(success);
        }

        public static void PlayFailed(Context context)
        {
            if (null == failed)
            {
                failed = MediaPlayer.Create(context, AppBase.Droid.Resource.Raw.failed);
                failed.SetVolume(volume, volume);
            }

            Play(failed);
        }

        public static void PlayWarning(Context context)
        {
            if (null == warning)
            {
                warning = MediaPlayer.Create(context, AppBase.Droid.Resource.Raw.warning);
                warning.SetVolume(volume, volume);
            }

            Play(warning);
        }

        public static void PlayError(Context context)
        {
            if (null == error)
            {
                error = MediaPlayer.Create(context, AppBase.Droid.Resource.Raw.error);
                error.SetVolume(volume, volume);
            }

            Play(error);
        }

        private static void Play(MediaPlayer mp)
        {
            // Starting a player whose sound has already finished plays it again from the
            // beginning.
            mp.Start();
        }
    }
}
