/*
 * Form that EnterpriseMethodCaller shows as a hidden owner window; the constructor only builds the
 * designer layout, and Load does nothing.
 */
using System;
using Autodesk.AutoCAD.Interop;
using Autodesk.AutoCAD.Interop.Common;

namespace BraveLix
{
    public partial class EnterpriseAuxiliaryForm : System.Windows.Forms.Form
    {
        public EnterpriseAuxiliaryForm()
        {
            InitializeComponent();
        }

        private void EnterpriseAuxiliaryForm_Load(object sender, EventArgs e)
        {
        }
    }
}
