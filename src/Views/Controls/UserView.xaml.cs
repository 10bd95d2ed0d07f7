/*
 * WPF code-behind for a user administration screen: a grid lists every user, a search box shows
 * matches from User.SearchByName in a popup grid, and a form edits the chosen user or a new one.
 * The selectedUser field is the shared state; grid selection, search selection or New sets it, and
 * Save and Delete act on it. enableForm switches between browse mode (list and search usable,
 * fields locked) and edit mode (fields usable, list locked), while resetForm clears the fields and
 * reloads the list. Saving copies the fields, validates, saves, logs, then runs the cancel path to
 * return to browse mode.
 */
using ZenneLix.Classes.General;
using ZenneLix.Classes.helpers;
using System;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace ZenneLix.Views.Controls;

public partial class UserView : UserControl
{
  /// <summary>
  /// User the form acts on; null until a row is picked or New is pressed, and Save and Delete
  /// dereference it.
  /// </summary>
  private User selectedUser;

  public UserView()
  {
    this.InitializeComponent();
    // Role choices are loaded once here, so cbTipo keeps the same options for the life of the
    // control.
    this.cbTipo.ItemsSource = Setting.GetOption("USER_ROLE");
    // Starts in browse mode with empty fields and a freshly loaded list.
    this.enableForm(false);
    this.resetForm();
  }

  private void dagUsuarios_SelectionChanged(object sender, SelectionChangedEventArgs e)
  {
    // resetForm sets SelectedIndex to -1, which lands in the else branch and leaves only New
    // visible.
    if (this.dagUsuarios.SelectedIndex > -1)
    {
      this.selectedUser = (User) this.dagUsuarios.SelectedItem;
      this.DataContext = this.selectedUser;
      this.cbTipo.Text = this.selectedUser.role;
      this.ckIsActive.IsChecked = this.selectedUser.is_active;
      this.bnNuevo.Visibility = Visibility.Hidden;
      this.bnDelete.Visibility = Visibility.Visible;
      this.bnEditar.Visibility = Visibility.Visible;
      this.bnGuardar.Visibility = Visibility.Visible;
    }
    else
    {
      this.bnNuevo.Visibility = Visibility.Visible;
      this.bnDelete.Visibility = Visibility.Hidden;
      this.bnEditar.Visibility = Visibility.Hidden;
      this.bnGuardar.Visibility = Visibility.Hidden;
    }
  }

  private void bnBuscar_Click(object sender, RoutedEventArgs e)
  {
    this.boUserSearch.Visibility = Visibility.Visible;
    this.dagUserSearch.ItemsSource = User.SearchByName(this.tbBuscar.Text);
    // Seleccionar stays disabled until the results have a selected row;
    // dagUserSearch_SelectionChanged enables it later.
    this.bnSeleccionar.IsEnabled = this.dagUserSearch.Items.Count > 0 && this.dagUserSearch.SelectedIndex > -1;
    this.bnSeleccionar.Content = this.dagUserSearch.Items.Count == 0 ? "Sin resultados" : "Seleccionar";
  }

  private void dagUserSearch_SelectionChanged(object sender, SelectionChangedEventArgs e)
  {
    this.bnSeleccionar.IsEnabled = this.dagUserSearch.SelectedIndex > -1;
  }

  private void bnSeleccionar_Click(object sender, RoutedEventArgs e)
  {
    // Relies on Seleccionar being enabled only with a selection, so SelectedItem is non-null here.
    this.selectedUser = (User) this.dagUserSearch.SelectedItem;
    this.DataContext = this.selectedUser;
    this.cbTipo.Text = this.selectedUser.role;
    this.ckIsActive.IsChecked = this.selectedUser.is_active;
    this.bnNuevo.Visibility = Visibility.Hidden;
    this.bnEditar.Visibility = Visibility.Visible;
    this.bnGuardar.Visibility = Visibility.Visible;
    this.boUserSearch.Visibility = Visibility.Hidden;
    this.enableForm(false);
  }

  private void tbBuscar_KeyUp(object sender, KeyEventArgs e)
  {
    this.bnBuscar.IsEnabled = this.tbBuscar.Text.Length > 0;
    // Enter runs the same search as the button, but only when the box has text.
    if (!this.bnBuscar.IsEnabled || e.Key != Key.Return)
      return;
    this.bnBuscar_Click(sender, e);
  }

  private void tbBuscar_GotFocus(object sender, RoutedEventArgs e)
  {
    this.boUserSearch.Visibility = Visibility.Hidden;
  }

  private void bnNuevo_Click(object sender, RoutedEventArgs e)
  {
    this.resetForm();
    this.enableForm(true);
    // ValidarUsuario applies its new-user password and uniqueness checks while the user's id is 0.
    this.selectedUser = new User();
    this.bnGuardar.Visibility = Visibility.Visible;
    this.tbUsername.Focus();
  }

  private void bnEditar_Click(object sender, RoutedEventArgs e)
  {
    this.enableForm(true);
    // Username stays locked when editing an existing user.
    this.tbUsername.IsEnabled = false;
    this.tbName.Focus();
  }

  private void bnGuardar_Click(object sender, RoutedEventArgs e)
  {
    try
    {
      // Fields are copied before validation, so a failed check leaves these values on the
      // in-memory user.
      this.selectedUser.username = this.tbUsername.Text;
      this.selectedUser.name = this.tbName.Text;
      this.selectedUser.email = this.tbEmail.Text;
      this.selectedUser.phone = this.tbPhone.Text;
      this.selectedUser.role = this.cbTipo.Text;
      this.selectedUser.password = this.tbPassword.Password;
      this.selectedUser.is_active = this.ckIsActive.IsChecked == true;
      this.ValidarUsuario();
      this.selectedUser.Save();
      Log.Event(MainWindow.AuthUser.id, null, null, null, "Registro Usuario", "Se actualizó el usuario " + this.selectedUser.name, false);
      MessageBox.Show("Información del cliente ha sido guardada exitosamente", "Atención", MessageBoxButton.OK, MessageBoxImage.Asterisk);
      // Reuses the cancel path to lock the form and reload the list.
      this.bnCancelar_Click(sender, e);
    }
    catch (Exception ex)
    {
      // Any failure from validation or Save is shown as a message and the form stays in edit mode.
      MessageBox.Show(ex.Message, "Atención", MessageBoxButton.OK, MessageBoxImage.Hand);
    }
  }

  private void bnCancelar_Click(object sender, RoutedEventArgs e)
  {
    this.enableForm(false);
    this.resetForm();
  }

  public void enableForm(bool toggle = true)
  {
    this.cbTipo.IsEnabled = this.ckIsActive.IsEnabled = this.tbEmail.IsEnabled = this.tbPhone.IsEnabled = this.tbUsername.IsEnabled = this.tbName.IsEnabled = this.tbPasswordConfirm.IsEnabled = this.tbPassword.IsEnabled = toggle;
    // The list and the form are never usable at once.
    this.dagUsuarios.IsEnabled = !toggle;
    this.tbBuscar.IsEnabled = this.bnBuscar.IsEnabled = !toggle;
    this.bnNuevo.IsEnabled = !toggle;
    this.bnEditar.IsEnabled = !toggle;
    this.bnGuardar.IsEnabled = toggle;
  }

  public void resetForm()
  {
    this.tbEmail.Text = this.tbPhone.Text = this.tbName.Text = this.tbUsername.Text = this.tbPasswordConfirm.Password = this.tbPassword.Password = "";
    this.cbTipo.SelectedIndex = -1;
    this.ckIsActive.IsChecked = true;
    this.bnNuevo.Visibility = Visibility.Visible;
    this.bnEditar.Visibility = this.bnGuardar.Visibility = Visibility.Hidden;
    // Clearing the selection fires dagUsuarios_SelectionChanged, which resets button visibility.
    this.dagUsuarios.SelectedIndex = -1;
    this.dagUsuarios.IsEnabled = true;
    this.tbBuscar.Text = "";
    this.tbBuscar.Focus();
    this.bnBuscar.IsEnabled = true;
    this.boUserSearch.Visibility = Visibility.Hidden;
    // The list is reloaded from User.GetAll on every reset, and the count label reflects it.
    this.dagUsuarios.ItemsSource = User.GetAll();
    this.lblTitleHint.Content = this.dagUsuarios.Items.Count.ToString() + " Usuarios en la lista";
  }

  private void ValidarUsuario()
  {
    // New user: password of at least 6 characters ("abcde" fails, "abcdef" passes), matching
    // confirmation, and a username not already in GetAll by exact string comparison.
    if (this.selectedUser.id == 0)
    {
      if (this.tbPassword.Password.Length <= 5)
        throw new Exception("Su contraseña es obligatoria y debe ser mínimo de 6 caracteres");
      if (this.tbPassword.Password != this.tbPasswordConfirm.Password)
        throw new Exception("La contraseña que ha escrito debe coincidir");
      if (User.GetAll().Where(u => u.username == this.selectedUser.username).Count() > 0)
      {
        this.tbUsername.Focus();
        throw new Exception("El nombre de usuario '" + this.selectedUser.username + "' ya existe, seleccione otro.");
      }
    }
    else if (this.tbPassword.Password != "")
    {
      if (this.tbPassword.Password.Length <= 5)
        throw new Exception("Su contraseña es demasiado corta, indique mínimo 5 caracteres");
      if (this.tbPassword.Password != this.tbPasswordConfirm.Password)
        throw new Exception("La contraseña que ha escrito debe coincidir");
    }
    // Username needs at least 4 characters, so "ana" fails and "anam" passes.
    if (this.tbUsername.Text == "" || this.tbUsername.Text.Length <= 3)
      throw new Exception("El nombre es requerido y debe ser mayor a 3 letras");
    if (this.tbName.Text == "" || this.tbName.Text.Length <= 5)
      throw new Exception("El nombre es requerido y debe incluir apellidos");
    // Length counts the parentheses and hyphens the input filter allows, so "(55)12-345" passes
    // with 10 characters.
    if (this.tbPhone.Text == "" || this.tbPhone.Text.Length < 10)
      throw new Exception("Debe especificar un teléfono en formato de 10 dígitos");
    if (this.cbTipo.Text == "")
      throw new Exception("Debe indicar el tipo de usuario");
  }

  private void tbUsername_LostFocus(object sender, RoutedEventArgs e)
  {
    // Removes every whitespace run, inner spaces included.
    this.tbUsername.Text = Regex.Replace(this.tbUsername.Text, "\\s+", "");
  }

  private void tbPhone_PreviewTextInput(object sender, TextCompositionEventArgs e)
  {
    // Rejects a typed chunk holding any character other than digits, parentheses or hyphen.
    e.Handled = new Regex("[^0-9()-]+").IsMatch(e.Text);
  }

  private void bnDelete_Click(object sender, RoutedEventArgs e)
  {
    try
    {
      // Anything but Yes leaves the user untouched.
      if (MessageBox.Show("¿Esta seguro que quiere eliminar a " + this.selectedUser.name + " de su lista de usuarios?", "Advertencia", MessageBoxButton.YesNo, MessageBoxImage.Exclamation) != MessageBoxResult.Yes)
        return;
      this.selectedUser.Delete();
      this.bnCancelar_Click(sender, e);
    }
    catch (InvalidOperationException ex)
    {
      MessageBox.Show("Hubo un error, intentelo de nuevo: " + ex.Message);
    }
  }

  private void tbName_LostFocus(object sender, RoutedEventArgs e)
  {
  }

  private void tbName_PreviewTextInput(object sender, TextCompositionEventArgs e)
  {
    // Rejects a typed chunk containing anything but ASCII letters, ñ or Ñ, so accented vowels such
    // as á are blocked too.
    e.Handled = new Regex("[^a-zA-ZñÑ]").IsMatch(e.Text);
  }
}
