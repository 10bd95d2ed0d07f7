/*
 * Signs a user in by first checking that both fields are filled. It then loads the account by
 * username through the user_login stored procedure and checks the typed password against the
 * stored hash with Encrypt.VerifyPassword. On success it publishes the user in User.AuthUser, then
 * opens MainWindow and closes itself. Every failure, from validation to the database, surfaces
 * through one message box.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using MySql.Data.MySqlClient;
using ZenneLix.Classes.General;
using ZenneLix.classes.helpers;

namespace ZenneLix.Views
{
    /// <summary>
    /// Lógica de interacción para Login.xaml
    /// </summary>
    public partial class Login : Window
    {
        public Login()
        {
            InitializeComponent();
            // Shows the executing assembly's version in the login footer.
            lbVersion.Content = string.Format("Ejemplo Sistemas S. de R.L.de C.V. (Versión: {0})", System.Reflection.Assembly.GetExecutingAssembly().GetName().Version);
        }

        private void BtnLogin_Click(object sender, RoutedEventArgs e)
        {
			try 
            {
                // Throws when a field is empty, so the database is never queried with blank input;
                // the catch below shows its message.
                ValidarCampos();
                
                string username = txtUsername.Text;
                string password = txtPassword.Password;
                using (new WaitCursor())
                {
                    using (MySqlConnection con = new MySqlConnection(Connection.GetConnectionString()))
                    {
                        con.Open();
                        // Only the username goes to the procedure; the password is never sent and
                        // is compared locally against the returned hash.
                        MySqlDataAdapter da = new MySqlDataAdapter("user_login", con);
                        da.SelectCommand.CommandType = System.Data.CommandType.StoredProcedure;
                        da.SelectCommand.Parameters.AddWithValue("_username", username);
                        System.Data.DataSet ds = new System.Data.DataSet();
                        // Fill returns the number of rows added; if several rows come back, only
                        // the first is used.
                        if (da.Fill(ds) > 0)
                        {
                            User user = new User
                            {
                                id = int.Parse(ds.Tables[0].Rows[0]["id"].ToString()),
                                name = ds.Tables[0].Rows[0]["name"].ToString(),
                                username = ds.Tables[0].Rows[0]["username"].ToString(),
                                email = ds.Tables[0].Rows[0]["email"].ToString(),
                                role = ds.Tables[0].Rows[0]["role"].ToString(),
                                password = ds.Tables[0].Rows[0]["password"].ToString()
                            };
                            if (Encrypt.VerifyPassword(password, user.password))
                            {
                                // Set before MainWindow is constructed, because its constructor
                                // reads User.AuthUser to fill the status bar.
                                User.AuthUser = user;
                                MainWindow main = new MainWindow();
                                main.authenticatedUser = user;
                                main.Show();
                                this.Close();
                            }else{
                                // Thrown into the catch below, so unlike the no-row branch the
                                // password box is left as typed.
                                throw new Exception("Usuario o contraseña incorrecta!");
                            }
                        }
                        else
                        {
                            MessageBox.Show("Usuario o contraseña incorrecta", "Atención", MessageBoxButton.OK, MessageBoxImage.Hand);
                            txtPassword.Password = "";
                            txtPassword.Focus();
                        }
                        // If anything throws earlier, the using block still disposes the
                        // connection.
                        con.Close();
                    }
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, "No fue posible conectarse a la base de datos", MessageBoxButton.OK, MessageBoxImage.Hand);
            }
        }

        private void BtnSalir_Click(object sender, RoutedEventArgs e)
        {
			this.Close();
        }

        private void ValidarCampos()
        {
			if(txtUsername.Text == "")
            {
                throw new Exception("Debe escribir su nombre de usuario");
            }
            if(txtPassword.Password == "")
            {
                throw new Exception("Debe indicar una contraseña");
            }
        }
    }
}
