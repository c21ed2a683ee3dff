/*
 * Holds traverse settings, a measure-rounds object the constructor creates plus a turn-angle type,
 * and a small record pairing an integer index with a double side.
 */
using System.Resources;

namespace Services.Pcl.Utils
{
    public class TraverseSettings
    {
        #region PublicProperty

        public TraverseSettings()
        {
            MeasRoundsSettings = new MeasureRoundsSettings();
        }
        public MeasureRoundsSettings MeasRoundsSettings { get; set; }
    
        public TurnAngleType TurnAngleType { get; set; }
        #endregion


    }

 

    public class TraverseAngleClosureErrSort
    {
        public int index = 0;
        public double side = 0.0;

        
    }


}
