using System;
using Autodesk.AECC.Interop.UiLand;
using Autodesk.AECC.Interop.UiRoadway;
using Autodesk.AutoCAD.Interop;

namespace BraveLix
{
    /// <summary>
    /// The host's Civil applications, from its COM application object.
    /// </summary>
    static class ApplicationUtils
    {
        public static AeccApplication GetAeccApplication()
        {
            AcadApplication acad = (AcadApplication)Autodesk.AutoCAD.ApplicationServices.Application.AcadApplication;
            return (AeccApplication)acad.GetInterfaceObject("AeccXUiLand.AeccApplication.8.0");
        }

        public static AeccRoadwayApplication GetRoadApplication()
        {
            AcadApplication acad = (AcadApplication)Autodesk.AutoCAD.ApplicationServices.Application.AcadApplication;
            return (AeccRoadwayApplication)acad.GetInterfaceObject("AeccXUiRoadway.AeccRoadwayApplication.8.0");
        }

        /// <summary>
        /// The Selvatro Tools configuration for this host: Civil3D when the Civil application can
        /// be had, else AutoCAD.
        /// </summary>
        public static string GetConfigurationName()
        {
            try
            {
                if (GetAeccApplication() != null)
                {
                    return "Civil3D";
                }
            }
            catch (Exception)
            {
            }

            return "AutoCAD";
        }
    }
}
