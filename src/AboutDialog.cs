/*
 * A fixed-size About box: after the designer builds its controls, it fills the title and labels
 * from the running plug-in's assembly details, and its OK button closes it.
 */
using System;

namespace BraveLix
{
    public partial class AboutDialog : System.Windows.Forms.Form
    {
        /// <summary>
        /// Shows the plug-in's title, product, version, build date, copyright and description.
        /// </summary>
        public AboutDialog()
        {
            // This must come first, because the labels and text box set below are created here and
            // are null before it.
            InitializeComponent();

            PluginExtension extension = PluginExtension.Instance;
            this.Text = String.Format("About {0}", extension.AssemblyTitle);
            this.labelProductName.Text = extension.AssemblyProduct;
            this.labelVersion.Text = String.Format("Version {0}", extension.AssemblyVersion);
            this.labelBuildDate.Text = extension.AssemblyBuildDate;
            this.labelCopyright.Text = extension.AssemblyCopyright;
            this.textBoxDescription.Text = extension.AssemblyDescription;
        }

        private void okButton_Click(object sender, EventArgs e)
        {
            Close();
        }
    }
}
