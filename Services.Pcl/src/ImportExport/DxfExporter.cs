/*
 * Collects geometries into an in-memory DXF document and writes it to the stream only when the
 * sequence ends. WriteBegin opens the stream, creates the document with the chosen version and,
 * unless the SRID is the default WGS84 one, looks up the CRS. WriteNext then sends each geometry
 * by type to a builder that adds one DXF entity, and WriteEnd saves the whole document. Every
 * builder converts coordinates through GetTransformedXYZFromCoordinate, which puts easting in DXF
 * x and northing in DXF y. A coordinate that cannot be converted makes that geometry fail without
 * adding its entity.
 */
using System;
using System.Collections.Generic;
using System.IO;
using IxMilia.Dxf;
using IxMilia.Dxf.Entities;
using Trimble.Ems;
using Trimble.Ems.Base;
using Trimble.Ems.Base.Interfaces;
using Trimble.Ems.Cross;
using Trimble.Ems.Definition;
using Trimble.Ems.Geometries;
using Trimble.Ems.Lsi;

namespace Services.Pcl.ImportExport
{
    /// <summary>
    /// Dxfファイルの書き込み。
    /// </summary>
    public class DxfExporter : IExporter
    {
        /// <summary>WGS84区分</summary> 
        protected bool isWgs84 = false;

        /// <summary>座標図形リーダー.</summary> 
        protected ICrs crs;

        /// <summary>デフォルトの座標図形リーダー</summary> 
        private ICrs crsDefault;

        /// <summary>DXFファイル。</summary> 
        protected DxfFile dxfFile;

        /// <summary>ストリームライト。</summary> 
        protected Stream writer;

        /// <summary>坐標系ID。</summary> 
        protected int srid = int.MinValue;

        /// <summary>データ名称。</summary> 
        protected string name = string.Empty;

        /// <summary>DXFのバージョン。</summary> 
        protected ImportExportDxfVersion dxfVersion = ImportExportDxfVersion.R12;

        /// <summary>
        /// 構造関数.
        /// </summary>
        /// <param name="dxfVersion">DXFのバージョン</param>
        public DxfExporter(ImportExportDxfVersion dxfVersion = ImportExportDxfVersion.R12)
        {
            // The version is applied to each new document in WriteBegin, so it has to be chosen at
            // construction.
            this.dxfVersion = dxfVersion;
        }

        /// <summary>
        /// 書きこみを始める.
        /// </summary>
        /// <param name="name">データの名称</param>
        /// <param name="streamCreator">データソース</param>
        /// <param name="srid">データの坐標系ID</param>
        /// <param name="crsDefault">坐標系</param>
        /// <returns>成否</returns>
        public bool WriteBegin(string name, Func<string, Stream> streamCreator, int srid, ICrs crsDefault = null)
        {
            this.name = name;
            // If the stream cannot be written, false is returned before the document exists, so
            // WriteNext and WriteEnd would then have no document to use.
            this.writer = streamCreator.Invoke(name);
            if (!this.writer.CanWrite) return false;

            this.dxfFile = new DxfFile();
            this.dxfFile.Header.Version = this.dxfVersion;
            this.srid = srid;
            this.crsDefault = crsDefault;

            // Whether the SRID is the platform default decides, in
            // GetTransformedXYZFromCoordinate, whether non-projected coordinates can be converted
            // at all.
            this.isWgs84 = Defaults.IsDefaultId(srid);
            if (!this.isWgs84)
            {
                ICrsManager crsMgr = PlatBase.GetManager<ICrsManager>();
                this.crs = crsMgr.GetCrsById(srid);
            }

            return true;
        }

        /// <summary>
        /// 次のデータブロックを書きこみする.
        /// </summary>
        /// <param name="geometry">図形</param>
        /// <param name="attributes">属性</param>
        /// <param name="isNoCoordinate">座標を放出するか判断する</param>
        /// <returns>成否</returns>
        public bool WriteNext(IGeometry geometry, Dictionary<string, string> attributes, bool isNoCoordinate = false)
        {
            // When isNoCoordinate is true, nothing is added and false is returned, whatever the
            // geometry.
            if (isNoCoordinate)
            {
                return false;
            }

            // Each case uses an as-cast that matches geometry.Type; types with no case return
            // false.
            switch (geometry.Type)
            {
                case GeometryType.Point:
                    {
                        return this.WriteDxfFromPoint(geometry as Point, attributes);
                    }

                case GeometryType.LineString:
                    {
                        return this.WriteDxfFromLineString(geometry as LineString, attributes);
                    }

                case GeometryType.Polygon:
                    {
                        return this.WriteDxfFromPolygon(geometry as Polygon, attributes);
                    }

                case GeometryType.Circle:
                    {
                        return this.WriteDxfFromCircle(geometry as Circle, attributes);
                    }

                case GeometryType.Arc:
                    {
                        return this.WriteDxfFromArc(geometry as Arc, attributes);
                    }

                default:
                    {
                        return false;
                    }
            }
        }

        /// <summary>
        /// 書きこみが終わる.
        /// </summary>
        /// <param name="success">データを書くか判断する</param>
        /// <returns>成否</returns>
        public bool WriteEnd(bool success)
        {
            // When success is false the document is never saved, yet true is returned, so
            // discarding the output is reported as success.
            if (!success)
            {
                return true;
            }

            try
            {
                // All collected entities are written in this single Save, and any exception from
                // saving becomes a false result.
                this.dxfFile.Save(this.writer, true);
            }
            catch (Exception)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// 資源を放出する.
        /// </summary>
        public void Dispose()
        {
            // Dispose expects WriteBegin to have run, because writer is dereferenced without a
            // null check.
            this.writer.Dispose();
        }

        /// <summary>
        /// protected メソッド
        /// 座標XYZ(Local系かWGS84系)から(NEZ形式に変換する)x, y, zを取得する.
        /// </summary>
        /// <param name="c">座標</param>
        /// <param name="x">x</param>
        /// <param name="y">y</param>
        /// <param name="z">z</param>
        /// <returns>成否</returns>
        protected bool GetTransformedXYZFromCoordinate(Coordinate c, out double x, out double y, out double z)
        {
            // coordZ is null for 2D coordinates, and the Z value then defaults to 0 in every
            // branch below.
            CoordinateZ coordZ = c as CoordinateZ;
            x = double.NaN;
            y = double.NaN;
            z = double.NaN;
            if (c.CoordinateType == CoordinateType.Projected)
            {
                // Projectionの場合、座標はNEZから
                y = c.X;
                // X holds northing and Y holds easting, so they are swapped into DXF x and y: for
                // example X 1000 and Y 200 give x 200 and y 1000, with no CRS needed.
                x = c.Y;
                z = (coordZ == null ? 0 : coordZ.Z);
            }
            else if (!this.isWgs84)
            {
                // Local => WGS84へ
                if (c.CoordinateType == CoordinateType.Local)
                {
                    // Transform's outputs go to y, x and z in that order, matching the projected
                    // branch where the first value lands in y; a failed transform rejects the
                    // coordinate.
                    if (!this.crs.Transform(CoordinateTypes.Local, c.X, c.Y, (coordZ == null ? 0 : coordZ.Z), CoordinateTypes.PlateCarree, out y, out x, out z))
                    {
                        return false;
                    }

                    // A 2D input is written at zero elevation, since DXF numeric fields cannot hold NaN.
                    if (coordZ == null)
                    {
                        z = 0;
                    }
                }
                else if (c.CoordinateType == CoordinateType.Geographic)
                {
                    if (!this.crs.Transform(CoordinateTypes.Geographic, c.X, c.Y, (coordZ == null ? 0 : coordZ.Z), CoordinateTypes.PlateCarree, out y, out x, out z))
                    {
                        return false;
                    }

                    if (coordZ == null)
                    {
                        z = 0;
                    }
                }
            }
            else
            {
                // With the default WGS84 SRID no CRS was loaded, so a non-projected coordinate
                // cannot be converted and the geometry is refused.
                return false;
            }

            return true;
        }

        /// <summary>
        /// protectedメソッド
        /// 点Pointの図形のDXFを生成する。
        /// </summary>
        /// <param name="pt">図形</param>
        /// <param name="attributes">属性リーダー</param>
        /// <returns>生成成否</returns>
        protected virtual bool WriteDxfFromPoint(Point pt, Dictionary<string, string> attributes)
        {
            // DXFの位置座標を設定
            double dx, dy, dz;
            // A failed conversion returns false before the entity is created, which leaves the
            // document unchanged.
            if (!this.GetTransformedXYZFromCoordinate(pt.Coordinate, out dx, out dy, out dz))
            {
                return false;
            }

            DxfModelPoint dxfPoint = new DxfModelPoint(new DxfPoint(dx, dy, dz));
            this.dxfFile.Entities.Add(dxfPoint);
            return true;
        }

        /// <summary>
        /// protectedメソッド
        /// 線LineStringのDXFを生成する。
        /// </summary>
        /// <param name="linestring">線図形</param>
        /// <param name="attributes">属性リーダー</param>
        /// <returns>生成成否</returns>
        protected virtual bool WriteDxfFromLineString(LineString linestring, Dictionary<string, string> attributes)
        {
            // 両頂点の場合、直線をDXFに導出する
            if (linestring.Coordinates.Count == 2)
            {
                // Exactly two coordinates become a single DXF line; every other count, including
                // fewer than two, goes to the polyline branch, where the XOR toggles bit 128
                // relative to the polyline's starting Flags.
                DxfLine line = new DxfLine();
                // 第一点の設置
                double dx, dy, dz;
                // If either endpoint fails to convert the line is dropped, because it is added to
                // the document only after both points are set.
                if (!this.GetTransformedXYZFromCoordinate(linestring.Coordinates[0], out dx, out dy, out dz))
                {
                    return false;
                }

                line.P1 = new DxfPoint(dx, dy, dz);
                // 第二点の設置
                if (!this.GetTransformedXYZFromCoordinate(linestring.Coordinates[1], out dx, out dy, out dz))
                {
                    return false;
                }

                line.P2 = new DxfPoint(dx, dy, dz);
                this.dxfFile.Entities.Add(line);
            }
            else
            {
                // 三頂点以上の場合、ポリラインをDXFに導出する
                // ポリエンティティ-のバージョンはR12
                DxfPolyline polyline = new DxfPolyline(new List<DxfVertex>());

                // をポリラインにするか判断するフラグ
                // DXFPolylineFlag.kClosed				=	 1		ポリラインは閉じられて
                // DXFPolylineFlag.kCurveFitVertices	=	 2		曲線フィット
                // DXFPolylineFlag.kSplineFitVertices	=	 4		スプラインフィット
                // DXFPolylineFlag.k3DPolyline			=	 8		三次元ポリライン
                // DXFPolylineFlag.k3DPolygonMesh		=	 16		三次元ボリュゴンメッシュ
                // DXFPolylineFlag.k3DPolygonMeshIsClosedInTheNDirection	=	32
                // DXFPolylineFlag.kPolylineIsAPolyFaceMesh					=	64
                // DXFPolylineFlag.kContinuouslyAroundVerticesOfPolyline	=	128
                polyline.Flags ^= DXFPolylineFlag.kContinuouslyAroundVerticesOfPolyline;

                // ポリエンティティ-の開始点
                for (int i = 0; i < linestring.Coordinates.Count; i++)
                {
                    // 各頂点座標に対して
                    double dx, dy, dz;
                    // A conversion failure at any vertex abandons the whole polyline, since it is
                    // added to the document only after the loop.
                    if (!this.GetTransformedXYZFromCoordinate(linestring.Coordinates[i], out dx, out dy, out dz))
                    {
                        return false;
                    }

                    // DXFポリラインに頂点座標を追加
                    polyline.Vertices.Add(new DxfVertex(new DxfPoint(dx, dy, dz)));
                    // 最初頂点の場合
                    if (i == 0)
                    {
                        // The polyline's own location carries only the first vertex's elevation,
                        // with X and Y at 0, while each vertex holds its full converted position.
                        polyline.Location.X = 0;
                        polyline.Location.Y = 0;
                        polyline.Location.Z = dz;
                    }
                }

                // ポリラインエンティティをdxfFileに導入する
                dxfFile.Entities.Add(polyline);
            }

            return true;
        }

        /// <summary>
        /// protectedメソッド
        /// 多角形のDXFを生成する。
        /// </summary>
        /// <param name="polygon">多角形</param>
        /// <param name="attributes">属性リーダー</param>
        /// <returns>生成成否</returns>
        protected virtual bool WriteDxfFromPolygon(Polygon polygon, Dictionary<string, string> attributes)
        {
            // ポリエンティティ-のバージョンはR12
            DxfPolyline polyline = new DxfPolyline(new List<DxfVertex>());

            // polylineにするか判断するフラグ
            polyline.Flags ^= DXFPolylineFlag.kClosed;

            // ポリエンティティ-の開始点
            for (int i = 0; i < polygon.Shell.Coordinates.Count; i++)
            {
                // 各頂点座標に対して
                double dx, dy, dz;
                // Only polygon.Shell's coordinates are written, as one polyline whose kClosed bit
                // was toggled above; any conversion failure drops the whole polygon.
                if (!this.GetTransformedXYZFromCoordinate(polygon.Shell.Coordinates[i], out dx, out dy, out dz))
                {
                    return false;
                }

                // DXFポリラインに頂点座標を追加
                polyline.Vertices.Add(new DxfVertex(new DxfPoint(dx, dy, dz)));
                // 最初頂点の場合
                if (i == 0)
                {
                    // As with line strings, the first vertex's elevation becomes the polyline's
                    // location Z.
                    polyline.Location.X = 0;
                    polyline.Location.Y = 0;
                    polyline.Location.Z = dz;
                }
            }

            // ポリラインエンティティをdxfFileに導入する
            dxfFile.Entities.Add(polyline);
            return true;
        }

        /// <summary>
        /// protectedメソッド
        /// 円のDXFを生成する。
        /// </summary>
        /// <param name="circle">円図形</param>
        /// <param name="attributes">属性リーダー</param>
        /// <returns>生成成否</returns>
        protected virtual bool WriteDxfFromCircle(Circle circle, Dictionary<string, string> attributes)
        {
            DxfCircle dxfCircle = new DxfCircle();
            // The converted center is written straight into the entity's center fields; if
            // conversion fails, the entity is discarded.
            if (!this.GetTransformedXYZFromCoordinate(circle.Center, out dxfCircle.Center.X, out dxfCircle.Center.Y, out dxfCircle.Center.Z))
            {
                return false;
            }

            // The radius is copied as is, without passing through the CRS transform applied to the
            // center.
            dxfCircle.Radius = circle.Radius;
            this.dxfFile.Entities.Add(dxfCircle);
            return true;
        }

        /// <summary>
        /// protectedメソッド
        /// 弧のDXFを生成する。
        /// </summary>
        /// <param name="arc">弧</param>
        /// <param name="attributes">属性リーダー</param>
        /// <returns>生成成否</returns>
        protected virtual bool WriteDxfFromArc(Arc arc, Dictionary<string, string> attributes)
        {
            DxfArc dxfArc = new DxfArc();
            // The converted center goes directly into the arc's center fields; a failed conversion
            // discards the arc.
            if (!this.GetTransformedXYZFromCoordinate(arc.Center, out dxfArc.Center.X, out dxfArc.Center.Y, out dxfArc.Center.Z))
            {
                return false;
            }

            dxfArc.Radius = arc.Radius;
            // Start and end angles, like the radius, are copied unchanged and do not pass through
            // the coordinate transform.
            dxfArc.StartAngle = arc.StartAngle;
            dxfArc.EndAngle = arc.EndAngle;
            this.dxfFile.Entities.Add(dxfArc);
            return true;
        }
    }
}
