// Stand-in for the host's Civil COM library: applications, documents, points and corridors that
// the host's part fills. It holds what it is given and computes nothing.
using System.Collections.Generic;
using Autodesk.AutoCAD.Interop.Common;

namespace Autodesk.AECC.Interop.UiLand
{
    using Autodesk.AECC.Interop.Land;

    /// <summary>
    /// ProgID AeccXUiLand.AeccApplication.8.0.
    /// </summary>
    public class AeccApplication
    {
        public object ActiveDocument { get; set; }
    }

    public class AeccDocument
    {
        private readonly AeccPoints m_points = new AeccPoints();

        public AeccPoints Points
        {
            get { return m_points; }
        }
    }
}

namespace Autodesk.AECC.Interop.Land
{
    public class AeccPoint : AcadObject
    {
        public AeccPoint()
        {
            Name = string.Empty;
        }

        public string Name { get; set; }
        public int Number { get; set; }
    }

    public class AeccPoints : List<AeccPoint>
    {
    }
}

namespace Autodesk.AECC.Interop.UiRoadway
{
    using Autodesk.AECC.Interop.Roadway;

    /// <summary>
    /// ProgID AeccXUiRoadway.AeccRoadwayApplication.8.0.
    /// </summary>
    public class AeccRoadwayApplication : Autodesk.AECC.Interop.UiLand.AeccApplication
    {
    }

    public class AeccRoadwayDocument : Autodesk.AECC.Interop.UiLand.AeccDocument
    {
        private readonly AeccCorridors m_corridors = new AeccCorridors();

        public AeccCorridors Corridors
        {
            get { return m_corridors; }
        }
    }
}

namespace Autodesk.AECC.Interop.Roadway
{
    public class AeccCorridor : AcadObject
    {
        public string Name { get; set; }
    }

    public class AeccCorridors : List<AeccCorridor>
    {
    }
}
