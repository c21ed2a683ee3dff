// Stand-in of the DXF library IxMilia.Dxf: the header section.
using System;

namespace IxMilia.Dxf.Header
{
    /// <summary>
    /// Only the drawing version ($ACADVER) is kept. It takes any enum whose member names are
    /// release names (R9 ... R2013); the name picks the AutoCAD version code that is written.
    /// </summary>
    public class DxfHeader
    {
        public Enum Version { get; set; }
    }
}
