/*
 * Declares the survey computations that a total-station workflow chains together. The interface
 * has no properties or events, so intermediate values pass from step to step through the caller. A
 * raw observation is resolved by face and converted from F2 to F1, then corrected for prism
 * constant, refraction and curvature, then for instrument and target height. It is then reduced to
 * horizontal and vertical distances and NEE coordinates. Multi-round, 2C, index-error and offset
 * members grade observations; traverse, resection and offset members derive points.
 */
using System;
using System.Collections.Generic;
using System.Composition;
using IxMilia.Dxf;
using Services.Pcl.Poco;
using Services.Pcl.Utils;
using Trimble.Ems.Algorithms.Optical;
using Trimble.Ems.Definition;
using Trimble.Ems.Lsi;

namespace Services.Pcl.Interface
{
    /// <summary>
    /// The correction members have an order. The height members expect va1 and sd2 that already
    /// carry the prism, refraction and curvature corrections, and for sd2 the meteorological ppm
    /// from CalcPpm, so those members run first. Calc2C takes haF2 before haF1, the reverse of
    /// CalcHAByF1F2, so positional arguments must follow each signature.
    /// </summary>
    public interface IOpticalAlgorithmService : IService
    {
        #region 角度处理

        /// <summary>
        /// 盘面
        /// </summary>
        /// <param name="verticalAngle">垂直角(当前竖直角)，已处理指标误差</param>
        /// <returns></returns>
        FaceType GetFace(double verticalAngle);

        /// <summary>
        /// 计算比例系数ppm
        /// </summary>
        /// <param name="pressure">气压</param>
        /// <param name="temperature">温度</param>
        /// <param name="carrierWaveLength">载波波长[单位nm]</param>
        /// <param name="refractiveIndex">折射率</param>
        /// <returns>单位 0.001m</returns>
        double CalcPpm(double pressure, double temperature, double carrierWaveLength, double refractiveIndex);

        /// <summary>
        /// 依据棱镜常数及大气折射率对垂直角改正
        /// </summary>
        /// <param name="va0">垂直角[待改正]，处理指标误差后的垂直角</param>
        /// <param name="sd0">斜距[待改正]，已包含棱镜常数改正</param>
        /// <param name="prismconst">棱镜常数</param>
        /// <param name="stationCorrections">测站改正类型</param>
        /// <returns>垂直角[已改正],已包含指标误差</returns>
        double CalcVAByPrismCurvatureAndRefraction(double va0, double sd0, double prismconst, StationCorrections stationCorrections);

        /// <summary>
        /// 依据仪器高及镜杆高对垂直角进行改正
        /// </summary>
        /// <param name="va1">垂直角[待改正]，已包含棱镜常数改正、指标误差、大气折射率改正及地球曲率改正</param>
        /// <param name="sd2">斜距[待改正]，已改正棱镜常数、气象改正，可参考角度汇总页的地球曲率改正及倾斜角改正</param>
        /// <param name="instrumentHeight">仪器高</param>
        /// <param name="targetHeight">目标(棱镜)高</param>
        /// <returns>真实垂直角</returns>
        double CalcVaByInstrumentAndTargetHeight(double va1, double sd2, double instrumentHeight, double targetHeight);

        /// <summary>
        /// 依据棱镜常数及大气折射率对斜距改正
        /// </summary>
        /// <param name="va0">垂直角[待改正]，已包含指标误差</param>
        /// <param name="sd0">斜距[待改正]，已包含近镜常数改正</param>
        /// <param name="prismconst">棱镜常数</param>
        /// <param name="stationCorrections">测站改正类型</param>
        /// <returns>斜距[已改正]，已包含棱镜常数改正</returns>
        double CalcSDByPrismCurvatureAndRefraction(double va0, double sd0, double prismconst, StationCorrections stationCorrections);

        /// <summary>
        /// 依据仪器高及镜杆高对斜距改正
        /// </summary>
        /// <param name="va1">垂直角[待改正]，已包含棱镜常数改正、指标误差、大气折射率改正及地球曲率改正</param>
        /// <param name="sd2">斜距[待改正]，已改正棱镜常数、气象改正，可参考角度汇总页的地球曲率改正及倾斜角改正</param>
        /// <param name="instrumentHeight">仪器高</param>
        /// <param name="targetHeight">目标(棱镜)高</param>
        /// <returns>真实斜距</returns>
        double CalcSDByInstrumentAndTargetHeight(double va1, double sd2, double instrumentHeight, double targetHeight);

        /// <summary>
        /// 多测回垂直角
        /// </summary>
        /// <param name="vas">垂直角</param>
        /// <returns>垂直角平均值</returns>
        double CalcVAMultipleRounds(List<double> vas);

        /// <summary>
        /// 水平角F2转换到F1
        /// </summary>
        /// <param name="ha"></param>
        /// <returns></returns>
        double TransformHAF2ToHAF1(double ha);

        /// <summary>
        /// 依据F1,F2两盘位的角度计算水平角
        /// </summary>
        /// <param name="haF1">水平角F1</param>
        /// <param name="haF2">水平角F2</param>
        /// <returns>水平角平均值</returns>
        double CalcHAByF1F2(double haF1, double haF2);

        /// <summary>
        /// 多测回水平
        /// </summary>
        /// <param name="hasF1">水平角F1</param>
        /// <param name="hasF2">水平角F2转换到F1盘位</param>
        /// <returns></returns>
        double CalcHAF1F2MultipleRounds(List<double> hasF1, List<double> hasF2);

        /// <summary>
        /// 依据后视方位角及后视观测水平角反算测站点到前视点方位
        /// </summary>
        /// <param name="ha">后视方向[停靠点]到前视点水平角</param>
        /// <param name="azimuthBs">后视方位角</param>
        /// <param name="haBs">后视点水平角</param>
        /// <returns>停靠点到前视点的方向</returns>
        double CalcForesightAzimuthByBacksight(double ha, double azimuthBs, double haBs);

        /// <summary>
        /// 依据后视方位角及前视观测方位角计算前视方位角
        /// </summary>
        /// <param name="azimuthFs">前视观测方位角(测站点到前视点的方向)</param>
        /// <param name="azimuthBs">后视方位角</param>
        /// <param name="haBs">后视点水平角</param>
        /// <returns>前视点水平角</returns>
        double CalcForesightHAByBacksight(double azimuthFs, double azimuthBs, double haBs);

        #endregion 角度处理

        #region 斜距计算

        /// <summary>
        /// 依据F1盘位与F2盘位斜距计算斜距
        /// </summary>
        /// <param name="sdF1">斜距F1</param>
        /// <param name="sdF2">斜距F2</param>
        /// <returns>斜距平均值</returns>
        double CalcSDByF1F2(double sdF1, double sdF2);

        #endregion 斜距计算

        #region 垂直角

        /// <summary>
        /// 盘面垂直角换算
        /// </summary>
        /// <param name="va"></param>
        /// <returns></returns>
        double TransformVAF2ToVAF1(double va);

        /// <summary>
        /// 依据F1,F2垂直角计算垂直角
        /// </summary>
        /// <param name="vaF1">竖直角F1</param>
        /// <param name="vaF2">竖直角F2</param>
        /// <returns>垂直角</returns>
        double CalcVAByF1F2(double vaF1, double vaF2);

        /// <summary>
        /// 依据斜距及垂直角计算水平角距
        /// </summary>
        /// <param name="sd">斜距</param>
        /// <param name="va">垂直角</param>
        /// <returns>水平距离</returns>
        double CalcHorizontalDistance(double sd, double va);

        /// <summary>
        /// 依据斜距及垂直角计算垂直距离
        /// </summary>
        /// <param name="sd">斜距</param>
        /// <param name="va">垂直角</param>
        /// <returns>垂直距离</returns>
        double CalcVerticalDistance(double sd, double va);

        /// <summary>
        /// 依据已知点高站,测量的水平距离,垂直距离及方位角计算NEE
        /// </summary>
        /// <param name="station">已知点高站</param>
        /// <param name="hd">目标高度位置水平距离</param>
        /// <param name="vd">目标高度位置垂直距离</param>
        /// <param name="azimuth">已知点高站到目标点的方位角</param>
        /// <returns>目标点坐标</returns>
        PointPoco CalcNee(PointPoco station, double hd, double vd, double azimuth);

        #endregion 垂直角

        #region 2C互差计算

        /// <summary>
        /// 计算2C
        /// </summary>
        /// <param name="haF1"></param>
        /// <param name="haF2"></param>
        /// <returns></returns>
        double Calc2C(double haF2, double haF1);

        /// <summary>
        /// 计算2C互差
        /// </summary>
        /// <param name="twoCs"></param>
        /// <returns></returns>
        double Calc2CDiscrepancy(List<double> twoCs);

        #endregion 2C互差计算

        #region 角度偏差计算

        /// <summary>
        /// Returns a list rather than one summary figure, for the round angles in haAngles checked
        /// against the single angle ha.
        /// </summary>
        List<double> CalcAngleOffsetBetweenRounds(double ha, List<double> haAngles);

        /// <summary>
        /// Takes the same face-one and face-two vertical angle pair that CalcVAByF1F2 combines and
        /// returns one value.
        /// </summary>
        double CalcVerticalAngleIndexError(double vaF1, double vaF2);

        #endregion 角度偏差计算

        #region 斜距偏差计算

        /// <summary>
        /// Compares the two face slope distances of one round, the same pair that CalcSDByF1F2
        /// averages.
        /// </summary>
        double CalcSlopDistanceOffsetInRound(double sdF1, double sdF2);

        /// <summary>
        /// Checks across rounds: one reference slope distance against slopDistances, returned as a
        /// list.
        /// </summary>
        List<double> CalcSlopDistanceOffsetBetweenRounds(double slopDistance, List<double> slopDistances);

        #endregion 斜距偏差计算

        #region 标准差计算

        /// <summary>
        /// Reduces a list of values, such as round angles or distances, to one standard deviation.
        /// </summary>
        double CalcStd(List<double> values);

        #endregion 标准差计算

        #region 点

        /// <summary>
        /// Gives the distance and azimuth from point0 to point1 together through out parameters;
        /// the two members after it return each figure alone.
        /// </summary>
        void CalcDistanceAndAzimuth(PointPoco point0, PointPoco point1, out double distance, out double azimuth);

        double CalcDistanceByTwoPoints(PointPoco point0, PointPoco point1);

        double CalcAzimuthByTwoPoints(PointPoco point0, PointPoco point1);

        #endregion 点

        #region 角度计算

        /// <summary>
        /// Interior angles come in left and right forms. CalcTraverseAzimuths and CalcTraversePoint
        /// take a bool left, which must match the form the interiors were computed in.
        /// </summary>
        double CalcLeftInteriorByTwoAzimuth(double azimuth0, double azimuth1);

        double CalcRightInteriorByTwoAzimuth(double azimuth0, double azimuth1);

        #endregion 角度计算

        #region 导线平差

        /// <summary>
        /// Builds the allowed angle misclosure from a coefficient and a number, both doubles. The
        /// angle closure errors of the closed and connecting traverse members are the figures it
        /// bounds.
        /// </summary>
        double CalcTraverseAngleClosureErrorTolerance(double coefficient, double number);

        /// <summary>
        /// Returns nothing, so the adjusted angles come back through the interiors list passed in,
        /// and that same list then feeds CalcTraverseAzimuths. angleClosureError is the value from
        /// one of the angle closure error members.
        /// </summary>
        void CorrectTraverseInteriors(List<double> interiors, double angleClosureError,
            List<Tuple<PointPoco, PointPoco>> points);

        /// <summary>
        /// 导线边角度
        /// </summary>
        /// <param name="left">是否为左角</param>
        /// <param name="azimuthFirst">第一条边的角度</param>
        /// <param name="interiors">角度</param>
        /// <returns></returns>
        List<double> CalcTraverseAzimuths(bool left, double azimuthFirst, List<double> interiors);

        /// <summary>
        /// 导线增量
        /// </summary>
        /// <param name="hds">边的水平距离</param>
        /// <param name="azimuths">方位角</param>
        /// <returns></returns>
        Tuple<List<double>,List<double>> CalcTraverseDeltaCoordinate(List<double> hds, List<double> azimuths);

        /// <summary>
        /// Relates a linear misclosure fd, as from the distance closure error members, to the side
        /// lengths in distances, giving a relative closure.
        /// </summary>
        double CalcTraverseDistanceRelativeClosureError(List<double> distances, double fd);

        /// <summary>
        /// Places one traverse point from a known station by horizontal distance and azimuth. left
        /// and interior describe the angle turned there, in the sense used by CalcTraverseAzimuths.
        /// </summary>
        PointPoco CalcTraversePoint(PointPoco station, double hd, double azimuth, bool left, double interior);

        /// <summary>
        /// A closed traverse returns to its start, so its angle closure needs only the interiors
        /// and no fixed azimuths.
        /// </summary>
        double CalcClosureTraverseAngleClosureError(List<double> interiors);

        /// <summary>
        /// Takes the north and east increment lists, shaped like the two lists that
        /// CalcTraverseDeltaCoordinate returns, and gives the closed-loop linear misclosure.
        /// </summary>
        double CalcClosureTravreseDistanceClosureError(List<double> deltaNorth, List<double> deltaEast);

        List<PointPoco> CalcClosureTraverseCoordinates(PointPoco startPoint, List<double> deltaNorth, List<double> deltaEast, List<double> distances);

        /// <summary>
        /// A connecting traverse ends on a different known line, so its angle closure also needs
        /// the known start and end azimuths and the left flag.
        /// </summary>
        double CalcConnectingTraverseAngleClosureError(List<double> interiors, bool left, double azimuthStart, double azimuthEnd);

        /// <summary>
        /// Known coordinates are separate doubles ordered northStart, northEnd, eastStart, eastEnd,
        /// grouped by axis rather than by point, so arguments must follow that order.
        /// </summary>
        double CalcConnectingTravreseDistanceClosureError(List<double> deltaNorth, List<double> deltaEast,
            double northStart, double northEnd, double eastStart, double eastEnd);

        /// <summary>
        /// Uses the same argument order as the connecting distance closure member, with startPoint
        /// in front and the increments and leg lengths as in the closed form.
        /// </summary>
        List<PointPoco> CalcConnectingTraverseCoordinates(PointPoco startPoint, List<double> deltaNorth, List<double> deltaEast, List<double> distances, double northStart, double northEnd, double eastStart, double eastEnd);

        #endregion 导线平差

        #region 自由设点

        /// <summary>
        /// Computes the free station from a list of known points and returns the library type
        /// OpticalManager.OpticalPoint rather than PointPoco.
        /// </summary>
        Trimble.Ems.Algorithms.Optical.OpticalManager.OpticalPoint CalcOccupiedPointByResection(List<PointPoco> points);

        #endregion 自由设点

        #region offset

        /// <summary>
        /// Distance offset: from station and refPoint, the left/right, backward/forward and down/up
        /// shifts give the hidden point through north, east and elevation.
        /// </summary>
        void CalcPointByDistanceOffset(PointPoco station, PointPoco refPoint, double leftRight, double backwordForward, double downUp, out double north, out double east, out double elevation);

        void CalcPointByVerticalAngleOffset(PointPoco refPoint, double sdFirst, double vaFirst, double vaSecond, out double north, out double east, out double elevation);

        /// <summary>
        /// Horizontal-angle offset: the backsight azimuth and backsight horizontal angle orient
        /// haSecond, as in CalcForesightAzimuthByBacksight, and combineScaleFactor applies to the
        /// distance.
        /// </summary>
        void CalcPointByHorizontalAngleOffset(PointPoco station, double elevationFirst, double vaFirst, double sdFirst, double haSecond, double azimuthBs, double haBs, double combineScaleFactor, out double north, out double east, out double elevation);

        /// <summary>
        /// Angle offset pairs a first slope distance and vertical angle with a second horizontal
        /// and vertical angle, oriented by the same backsight values.
        /// </summary>
        void CalcPointByAngleOffset(PointPoco station, double sdFirst, double vaFirst, double haSecond, double vaSecond, double azimuthBs, double haBs, double combineScaleFactor, out double north, out double east, out double elevation);

        #endregion offset
    }
}
