using System;
using System.Diagnostics;
using System.Drawing.Printing;
using System.Resources;
using System.Windows.Forms;
using App.Data;
namespace App.About
{
    public partial class AboutForm : Form
    {
        public AboutForm()
        {
            InitializeComponent();
        }
        
        /// <summary>
        /// Runs on the form's Load event, after InitializeComponent has created the labels.
        /// PadRight(8) pads each caption to eight characters, so every value starts after the same
        /// number of characters.
        /// </summary>
        void AboutForm_Load(object sender, EventArgs e)
        {
            this.ProductLabel.Text = "製品名".PadRight(8) + System.Windows.Forms.Application.ProductName;
            this.CompanyLabel.Text = "会社名".PadRight(8) + System.Windows.Forms.Application.CompanyName;
            this.VersionLabel.Text = "バージョン".PadRight(8) + System.Windows.Forms.Application.ProductVersion;
            System.Reflection.AssemblyCopyrightAttribute copyright = (System.Reflection.AssemblyCopyrightAttribute)Attribute.GetCustomAttribute(System.Reflection.Assembly.GetExecutingAssembly(), typeof(System.Reflection.AssemblyCopyrightAttribute));
            this.CopyRightLabel.Text = copyright.Copyright;
            this.InfLabel.Text = "本製品はCodePlexよりMicrosoft Public Licenseにて配布されるDotNetZip Libraryを使用しています。";
            this.URLLabel.Text = "BelvoNex ホームページを開く";

        }
        
        private void OKButton_Click(object sender, EventArgs e)
        {
            this.Close();
        }

        private void URLLabel_Click(object sender, EventArgs e)
        {
            System.Diagnostics.Process.Start("http://www.vendor-site.example/");
        }
    }
}
