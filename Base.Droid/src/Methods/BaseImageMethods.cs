/*
 * Bitmap resources are loaded at reduced size in two passes. GetBitmapOptions decodes only the
 * bounds to fill OutWidth and OutHeight. LoadScaledBitmap feeds those options to CalcInSampleSize
 * and then decodes the pixels with the computed sample size.
 */
using System;

using Android.Content.Res;
using Android.Graphics;

namespace Base.Droid.Methods
{
    public class BaseImageMethods
    {
        public static BitmapFactory.Options GetBitmapOptions(Resources res, int resId)
        {
            BitmapFactory.Options options = new BitmapFactory.Options();
            options.InJustDecodeBounds = true;
            BitmapFactory.DecodeResource(res, resId, options);
            return options;
        }

        public static Bitmap LoadScaledBitmap(Resources res, int resId, BitmapFactory.Options options, int reqWidth, int reqHeight)
        {
            options.InSampleSize = CalcInSampleSize(options, reqWidth, reqHeight);
            options.InJustDecodeBounds = false;
            return BitmapFactory.DecodeResource(res, resId, options);
        }

        public static int CalcInSampleSize(BitmapFactory.Options options, int reqWidth, int reqHeight)
        {
            float h = options.OutHeight, w = options.OutWidth;
            double sampleSize = 1;
            // The factor grows by 1.2 while both scaled sides still exceed the request; for
            // example 1000x800 for 400x300 stops near 2.99.
            while (((h / sampleSize).CompareTo(reqHeight) > 0) && ((w / sampleSize).CompareTo(reqWidth) > 0))
            {
                sampleSize = sampleSize * 1.2;
            }

            // The cast truncates, so the 2.99 from that example becomes a sample size of 2.
            return (int)sampleSize;
        }
    }
}
