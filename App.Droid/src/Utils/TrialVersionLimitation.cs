/*
 * Count limits for trial mode, per job and overall. They are held in public static fields that are
 * not readonly, so any code can change them at runtime.
 */
namespace App.Droid.Utils
{
    public class TrialVersionLimitation
    {
        public static int JobNumber = 1;
        public static int PointNumberInJob = 20;
        public static int LineNumberInJob = 1;
        public static int ArcNumberInJob = 1;
        public static int TransitionNumberInJob = 1;
        public static int AlignmentNumberInJob = 1;
        public static int TraverseNumberInJob = 1;
        public static int RoadNumber = 1;
        public static int CrossSectionNumber = 1;
        public static int DxfNumber = 1;
        public static int StationNumberStakeout = 20;
    }
}
