/*
 * Small enums for import or export direction and the distance, area and point calculation
 * variants.
 */
namespace App.Droid.Utils
{
	public enum ImportExport
	{
		Import,
		Export,
	}

	public enum CalcDistanceAzimuthType
	{
		Point2Point,
		Point2Line,
		OffsetSurvey,
	}

	public enum CalcAreaPerimeterType
	{
		AreaPerimeter2D,
		AreaPerimeter3D,
	}

	public enum CalcPointType
	{
		Azimuth,
		TurnedAngle,
		DistanceDistance
	}
}
