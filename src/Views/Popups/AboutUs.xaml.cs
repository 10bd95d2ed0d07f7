/*
 * Shows a fixed 400 by 600 modal about box with the executing assembly's version, closed by its
 * button.
 */
using System;
using System.Windows;
using System.Windows.Controls;

namespace ZenneLix.Views.Popups
{
    /// <summary>
    /// Interaction logic for AboutUs.xaml
    /// </summary>
    public partial class AboutUs : Window
    {
        public AboutUs()
        {
            InitializeComponent();
            // Set in code after InitializeComponent, so these sizes override any given in XAML.
            Width = 400;
            Height = 600;
            txVersion.Text = string.Format("Versión: {0}", System.Reflection.Assembly.GetExecutingAssembly().GetName().Version);
        }

        private void BtnCerrar_Click(object sender, RoutedEventArgs e)
        {
             Close();
        }   
    }
}
