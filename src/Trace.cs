using System;
using Autodesk.AutoCAD.ApplicationServices;

namespace BraveLix
{
    /// <summary>
    /// Writes to the active drawing's command line; with no drawing open nothing is written.
    /// </summary>
    static class Trace
    {
        public static void Message(string message)
        {
            Document doc = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
            if (doc != null)
            {
                doc.Editor.WriteMessage("\n" + message);
            }
        }

        public static void Message(Exception ex)
        {
            Message(ex.GetType().Name + ": " + ex.Message);
        }
    }
}
