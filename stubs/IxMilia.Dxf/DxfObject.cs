// Stand-in of the DXF library IxMilia.Dxf: namespaces of the OBJECTS section and of the section
// names, which the importer imports but reads nothing from.
namespace IxMilia.Dxf.Objects
{
    /// <summary>
    /// Base of the non-graphical objects of the OBJECTS section; none are read or written.
    /// </summary>
    public abstract class DxfObject
    {
    }
}

namespace IxMilia.Dxf.Sections
{
    /// <summary>
    /// The sections the reader and writer handle.
    /// </summary>
    public enum DxfSectionType
    {
        Header,
        Blocks,
        Entities,
    }
}
