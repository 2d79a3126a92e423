/*
 * Builds named lists of drawing objects that can be selected, each list with an icon. A subclass
 * fills its list in its constructor from the active AECC document, sorts it by name, and loads an
 * icon from the embedded resources. Each entry stores the object's ObjectID as its handle, the
 * owning list's GUID and a display name. Callers walk the entries through IEnumerable.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.Drawing;
using Autodesk.AECC.Interop.UiLand;
using Autodesk.AECC.Interop.Land;
using Autodesk.AECC.Interop.UiRoadway;
using Autodesk.AECC.Interop.Roadway;
using Autodesk.AutoCAD.Interop;
using Autodesk.AutoCAD.Interop.Common;
using System.Resources;


namespace BraveLix
{
    public class ObjectsForSelection : IObjectsForSelection, IEnumerable
    {
        private Guid m_id;
        private String m_name;
        private List<ObjectForSelection> m_objects;
        private Image m_icon;

        public Guid ID { get { return m_id; } set { m_id = value; } }
        public String Name { get { return m_name; } set { m_name = value; } }
        public Image Icon { get { return m_icon; } set { m_icon = value; } }
       
        public IEnumerator GetEnumerator()
        {
            // Enumerates the internal list in its current order, which is sorted only after a
            // subclass calls Sort.
            return m_objects.GetEnumerator();
        }

        public ObjectsForSelection(string name, Guid id)
        {
            m_objects = new List<ObjectForSelection>();
            this.Name = name;
            this.ID = id;
        }

        protected void AddObject(ObjectForSelection obj)
        {
            m_objects.Add(obj);
        }

        protected void Sort()
        {
            m_objects.Sort(delegate(ObjectForSelection o1, ObjectForSelection o2)
            {
                // Uses the Windows logical string comparison, so runs of digits compare as
                // numbers: "Pt2" sorts before "Pt10", whereas ordinal order would put "Pt10"
                // first.
                return SafeNativeMethods.StrCmpLogicalW(o1.Name, o2.Name);
            });
        }
     }

    public class ObjectForSelection
    {
        public Int64 Handle { get; private set; }
        /// <summary>
        /// ID is the GUID of the list that owns the entry, not an identifier for each object, so
        /// every entry in one list carries the same value.
        /// </summary>
        public Guid ID { get; private set; }
        public String Name { get; private set; }

        public ObjectForSelection(Int64 handle, Guid id, String name)
        {
            Handle = handle;
            ID = id;
            Name = name;
        }
    }

    public class AeccPointsSelection : ObjectsForSelection
    {
        public AeccPointsSelection() : base("Aecc Points", new Guid("{9EC0F2A1-5F25-4662-9851-F5624F153DAF}"))
        {
            // Any exception is swallowed. The list then keeps whatever was added before the
            // failure, and it may be unsorted and have no icon.
            try
            {
                AeccApplication app = ApplicationUtils.GetAeccApplication();
                AeccDocument doc = app.ActiveDocument as AeccDocument;
                AeccPoints points = doc.Points;

                if (points != null)
                {
                    foreach (AeccPoint point in points)
                    {
                        // A point with an empty name is listed under its point number; for
                        // example, an unnamed point 15 appears as "15".
                        AddObject(new ObjectForSelection(point.ObjectID, ID, (point.Name == string.Empty) ? point.Number.ToString() : point.Name));
                    }
                }

                Sort();

                // The icon is looked up under a fixed resource base name in the executing
                // assembly. A failure here also falls into the catch block below.
                ResourceManager resource = new ResourceManager("CADOnPlugin2011.resources.Resources", System.Reflection.Assembly.GetExecutingAssembly());
                Icon = (Bitmap)resource.GetObject("AeccPoint");
            }
            catch
            {
            }
        }
    }

    public class CorridorsSelection : ObjectsForSelection
    {
        public CorridorsSelection()
            : base("Corridors", new Guid("{6C553708-DB64-4679-A6B2-CB0D1183926B}"))
        {
            try
            {
                AeccRoadwayApplication app = ApplicationUtils.GetRoadApplication();
                AeccRoadwayDocument doc = app.ActiveDocument as AeccRoadwayDocument;
                // Follows the same pattern as the points list, but uses each corridor name
                // unchanged as the display name, with no fallback when it is empty.
                AeccCorridors corridors = doc.Corridors;

                if (corridors != null)
                {
                    foreach (AeccCorridor corridor in corridors)
                    {
                        AddObject(new ObjectForSelection(corridor.ObjectID, ID, corridor.Name));
                    }
                }

                Sort();

                ResourceManager resource = new ResourceManager("CADOnPlugin2011.resources.Resources", System.Reflection.Assembly.GetExecutingAssembly());
                Icon = (Bitmap)resource.GetObject("AeccCorridor");
            }
            catch
            {
            }
        }
    }    
}
