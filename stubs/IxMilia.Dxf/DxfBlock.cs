// Stand-in of the DXF library IxMilia.Dxf: blocks of the BLOCKS section.
using System.Collections.Generic;
using IxMilia.Dxf.Entities;

namespace IxMilia.Dxf.Blocks
{
    /// <summary>
    /// A named group of entities placed in the drawing by INSERT entities.
    /// </summary>
    public class DxfBlock
    {
        public string Name { get; set; }

        public DxfPoint BasePoint { get; set; } = new DxfPoint();

        public List<DxfEntity> Entities { get; } = new List<DxfEntity>();
    }
}
