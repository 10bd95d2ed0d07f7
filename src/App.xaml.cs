/*
 * Turns on PDFsharp's use of the Windows font folder once, when the application object is
 * constructed at startup.
 */
using System.Windows;

namespace ZenneLix
{
    /// <summary>
    /// Lógica de interacción para App.xaml
    /// </summary>
    public partial class App : Application
    {
        public App()
        {
            // PDFsharp 6 takes its fonts from the Windows font folder.
            PdfSharp.Fonts.GlobalFontSettings.UseWindowsFontsUnderWindows = true;
        }
    }
}
