namespace Services.Pcl.ImportExport
{
    /// <summary>
    /// DXFポリラインフラグ列挙.
    /// </summary>
    public class DXFPolylineFlag
    {
        /// <summary>ポリラインは閉じられて</summary>
        public const int kClosed = 1;

        /// <summary>曲線フィット</summary>
        public const int kCurveFitVertices = 2;

        /// <summary>スプラインフィット</summary>
        public const int kSplineFitVertices = 4;

        /// <summary>三次元ポリライン</summary>
        public const int k3DPolyline = 8;

        /// <summary>三次元ポリゴン</summary>
        public const int k3DPolygonMesh = 16;

        /// <summary>三次元ポリゴンは閉じて</summary>
        public const int k3DPolygonMeshIsClosedInTheNDirection = 32;

        /// <summary>PolyFaceMesh</summary>
        public const int kPolylineIsAPolyFaceMesh = 64;

        /// <summary>連続して</summary>
        public const int kContinuouslyAroundVerticesOfPolyline = 128;
    }
}
