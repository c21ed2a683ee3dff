/*
 * Guides a user from successive positions towards a fixed destination. Each Step call moves the
 * current position into the previous one, stores the new one and then derives several results from
 * it. These are the turn angle between the last move and the direction to the destination, the
 * horizontal, slope and grid offsets, the front/left split, the course and the reached flag. The
 * results stay in the properties and guideInfo until the next Step. Index 0 is used as east and
 * index 1 as north. Moves smaller than FilterThreshold on both axes keep the previous turn angle
 * and course.
 */
using System;

namespace Services.Pcl.Interface
{
    using System.Globalization;

    using Trimble.Ems.Cross.Mathematic;

    public class StakeoutCalculator : IStakeoutCalculator, IStakeoutProgressInfo
    {
        #region Member Variables
        private bool IsFirstStep;
        /// <summary>
        /// The move threshold is in the same units as the coordinates.
        /// </summary>
        private double FilterThreshold = 0.001;
        #endregion

        #region Life Cycles
        public StakeoutCalculator(double destX, double destY, double destZ, double hTolerance)
        {
            DestPoint = new double[3] { destX, destY, destZ };
            // The previous position starts at the origin; the first Step ignores it for the turn
            // angle.
            PrePostion = new double[3] { 0,0,0 };
            CurrPosition = new double[3] { 0,0,0 };
            HTolerance = hTolerance;
            IsFirstStep = true;
        }

        #endregion

        public bool Step(double x, double y, double z)
        {
            // The old position is copied before it is overwritten, so the move vector can be
            // formed.
            Array.Copy(CurrPosition, PrePostion, 3);
            CurrPosition[0] = x;
            CurrPosition[1] = y;
            CurrPosition[2] = z;

            double x_offset = CurrPosition[0] - PrePostion[0];
            double y_offset = CurrPosition[1] - PrePostion[1];
            
            if (IsFirstStep)
            {
                TurnAngle = 0.0d;
                IsFirstStep = false;
            }
            else if (Math.Abs(x_offset) < FilterThreshold && Math.Abs(y_offset) < FilterThreshold)
            {
                // Keep Last TurnAngle. Therefore, do nothing.
            }
            else
            {
                // MathTool.Angle's result is turned from radians to degrees and rounded to a whole
                // degree.
                TurnAngle = Math.Round(
                    MathTool.Angle(x_offset, y_offset, DestPoint[0] - CurrPosition[0], DestPoint[1] - CurrPosition[1])
                    * 180 / 3.141592653589793);
            }

            HoriDist = MathTool.Distance(DestPoint[0], DestPoint[1], CurrPosition[0], CurrPosition[1]);
            SlopeDist = MathTool.Distance(DestPoint[0], DestPoint[1], DestPoint[2], CurrPosition[0], CurrPosition[1], CurrPosition[2]);

            GridXOffset = DestPoint[0] - CurrPosition[0];
            GridYOffset = DestPoint[1] - CurrPosition[1];
            VertOffset = DestPoint[2] - CurrPosition[2];

            double turnAngleRadian = TurnAngle / 180 * Math.PI;
            // Example: with HoriDist 10 and TurnAngle 30, ToFront is 10·cos 30° ≈ 8.66 and
            // distToLeftRight is 5.
            ToFront = HoriDist * Math.Cos(turnAngleRadian);

            double distToLeftRight = HoriDist * Math.Sin(turnAngleRadian);  //only for display
            // The sign is +1 when the sine and cosine parts share a sign; for example, 30° gives
            // ToLeft +5, 150° gives -5, -30° gives -5 and -150° gives +5.
            ToLeft = (distToLeftRight >= 0 && ToFront >= 0 || distToLeftRight <= 0 && ToFront <= 0 ? 1 : -1) * Math.Abs(distToLeftRight);

            guideInfo = new StakeoutGuideInfo
            {
                Point = new Poco.PointPoco { East = CurrPosition[0], North = CurrPosition[1], Elevation = CurrPosition[2] },
                Course = GetCourse(x_offset, y_offset),
                Slope = SlopeDist,
                North = GridYOffset,
                East = GridXOffset,
                Elevation = VertOffset,
                ForwardBackward = ToFront,
                LeftRight = ToLeft
            };

            // Only the horizontal distance counts, and it must be strictly below the tolerance;
            // the vertical offset is ignored.
            Reached = (this.HoriDist < this.HTolerance);

            return Reached;
        }

        /// <summary>
        /// When it's positive, front. 
        /// </summary>
        public double ToFront { get; private set; }

        /// <summary>
        /// When it's positive, left. 
        /// </summary>
        public double ToLeft { get; private set; }

        /// <summary>
        /// horizontal distance
        /// </summary>
        public double HoriDist { get; private set; }

        /// <summary>
        /// vertical distance
        /// </summary>
        public double VertOffset { get; private set; }

        public double SlopeDist { get; private set; }

        /// <summary>
        /// The angle is in whole degrees; it is zero after the first Step.
        /// </summary>
        public double TurnAngle { get; private set; }

        /// <summary>
        /// The offset is destination minus current, so a positive value means the destination lies
        /// at a greater X.
        /// </summary>
        public double GridXOffset { get; private set; }

        public double GridYOffset { get; private set; }

        public bool Reached { get; private set; }

        public StakeoutGuideInfo guideInfo { get; private set; }

        /// <summary>
        /// A point stakeout has no alignment, so there is no offset information.
        /// </summary>
        public StakeoutOffsetInfo offsetInfo { get { return null; } }

        /// <summary>
        /// Heading of the last move in degrees from north, clockwise; the last heading is kept
        /// while the move is below the filter threshold.
        /// </summary>
        private double GetCourse(double x_offset, double y_offset)
        {
            if (Math.Abs(x_offset) >= FilterThreshold || Math.Abs(y_offset) >= FilterThreshold)
            {
                // Example: a move of (+1, +1) gives atan2(1, 1) = 45°, so the course is 45; a move
                // of (-1, 0) gives -90°, and adding 360 gives 270.
                course = (Math.Atan2(x_offset, y_offset) * 180 / Math.PI + 360) % 360;
            }
            return course;
        }

        /// <summary>
        /// The course starts at 0 and persists between calls until a move passes the threshold.
        /// </summary>
        private double course;

        public double[] DestPoint { get; private set; }

        public double[] CurrPosition { get; private set; }

        public double[] PrePostion { get; private set; }

        public double HTolerance { get; private set; }

        /// <summary>
        /// This matches the three-element length of the position arrays.
        /// </summary>
        public const int Dimensions = 3;

        public override string ToString()
        {
            // Reached is argument 14 but comes first in the text; the numbers are written with two
            // decimals in the invariant culture.
            return string.Format(CultureInfo.InvariantCulture, "Reached:{14},F:{0:F2},L:{1:F2},H:{2:F2},V:{3:F2}," +
                                                               "S:{4:F2},Turn:{5:F2},GridX:{6:F2},GridY:{7:F2};" +
                                                               " CurrentPosition:{8:F2},{9:F2},{10:F2};" +
                                                               " Destination:{11:F2},{12:F2},{13:F2};",
                                                               this.ToFront, this.ToLeft, this.HoriDist, this.VertOffset,
                                                               this.SlopeDist, this.TurnAngle, this.GridXOffset, this.GridYOffset,
                                                               this.CurrPosition[0], this.CurrPosition[1], this.CurrPosition[2],
                                                               this.DestPoint[0], this.DestPoint[1], this.DestPoint[2],
                                                               this.Reached);
        }
    }
}
