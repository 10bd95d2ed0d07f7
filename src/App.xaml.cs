using System.Windows;
using System.Windows;

namespace ZenneLix
{
    /// <summary>
    /// Lógica de interacción para App.xaml
    /// </summary>
    public partial class App : Application
    {
    }
}
