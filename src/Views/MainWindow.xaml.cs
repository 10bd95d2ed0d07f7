/*
 * Hosts the main shell after sign-in. The constructor takes the signed-in user from User.AuthUser,
 * fills the status bar and shows the dashboard. Window_Loaded then either hides admin-only buttons
 * or loads the notification count. The menu handlers swap DataContext to a fresh view on each
 * click, and Window_Activated redisplays the count kept in a static field.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using ZenneLix.classes.helpers;
using ZenneLix.Classes.General;
using ZenneLix.Classes.helpers;
using ZenneLix.Views.Controls;
using ZenneLix.Views.Popups;

namespace ZenneLix.Views
{
    /// <summary>
    /// Lógica de interacción para MainWindow.xaml
    /// </summary>
    public partial class MainWindow : Window
    {
        public User authenticatedUser;

        /// <summary>
        /// Static copy of the signed-in user, set in the constructor from User.AuthUser.
        /// </summary>
        public static User AuthUser;

        /// <summary>
        /// Stays zero for non-admins, since only the admin branch of Window_Loaded fetches it.
        /// </summary>
        public static int NotificationCount;

        public MainWindow()
        {
            InitializeComponent();
            DataContext = new DashboardView(this);
            // Requires Login to have set User.AuthUser first; a null there fails when the status
            // bar reads its name below.
            authenticatedUser = User.AuthUser;
            AuthUser = authenticatedUser;
            NotificationCount = 0;

            sbiFecha.Content = DateTime.Today.ToString("dddd, d MMMM yyyy");
            sbiUsuario.Content = AuthUser.name + " (" + AuthUser.role + ")";
            sbiAbout.Content = string.Format("Desarrollado por Ejemplo Sistemas S. de R.L. de C.V. (Versión {0})", System.Reflection.Assembly.GetExecutingAssembly().GetName().Version);
        }

        private void bnClose_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            if (!authenticatedUser.IsAdmin)
            {
                bnEventos.Visibility = Visibility.Collapsed;
                bnCuartos.Visibility = Visibility.Collapsed;
                bnUsuarios.Visibility = Visibility.Collapsed;
                bnSistema.Visibility = Visibility.Collapsed;
                lblConfiguracion.Visibility = Visibility.Hidden;
                sbiNotificaciones.Visibility = Visibility.Collapsed;
            }
            else{
				// Fetched once per load; after that the status bar only reflects what the static
				// field holds.
				NotificationCount = Log.GetNotificationCount();
                if (NotificationCount > 0)
                {
                    sbiNotificaciones.Content = string.Format("{0} notificacion(es).", NotificationCount);
                }
                else
                {
                    sbiNotificaciones.Content = "";
                }
            }
        }
        
        private void Window_Activated(object sender, EventArgs e)
        {
            // Runs on every activation, so closing a dialog or returning from another window
            // re-renders the current static count.
            sbiNotificaciones.Content = NotificationCount > 0 ? string.Format("{0} notificacion(es).", NotificationCount) : "";
        }
        
        private void bnMenu_Click(object sender, RoutedEventArgs e)
        {
            Button clicked = (Button)sender;
			using (new WaitCursor())
			{
				// Dispatches on the x:Name of the clicked button. A name not listed leaves the
				// view unchanged, and each listed one builds a new instance, discarding the
				// previous view's state.
				switch (clicked.Name)
				{
					case "bnDashboard":
						DataContext = new DashboardView(this);
						break;
					case "bnUsuarios":
						DataContext = new UserView();
						break;
					case "bnClientes":
						DataContext = new ClientView();
						break;
					case "bnCuartos":
						DataContext = new RoomView();
						break;
					case "bnEventos":
						DataContext = new ActivityView(false);
						break;
					case "bnServicios":
						DataContext = new ServiceView();
						break;
					case "bnEntrada":
						DataContext = new CheckInView();
						break;
					case "bnSalida":
						DataContext = new CheckOutView();
						break;
					case "bnOcupacion":
						DataContext = new VacancyView();
						break;
					case "bnReportes":
						DataContext = new ReportView();
						break;
					case "bnSistema":
						DataContext = new SettingView();
						break;
					case "bnBalance":
						DataContext = new MovementView();
						break;
                    case "bnSoporte":
						// Opens modally without touching DataContext, so the current view stays in
						// place.
						AboutUs aboutWindow = new AboutUs();
						aboutWindow.ShowDialog();
						break;
				}
			}
        }

        private void btnNotificaciones_Click(object sender, RoutedEventArgs e)
        {
            // Builds the same view as the Eventos button, but with true instead of false.
            DataContext = new ActivityView(true);
        }
    }

}
