/*
 * Runs the administration features against the live MySQL database: the login lookup, user
 * accounts with their password hashing, and the editable settings. LoginRow goes straight to the
 * user_login stored procedure, the same data the login screen reads. Each test can therefore check
 * what was actually stored, not what the User object holds. Tests that change shared rows either
 * use names from Db.Unique or, for the hotel header, put the old value back in a finally block.
 */
using System;
using System.Data;
using System.Linq;
using MySql.Data.MySqlClient;
using Xunit;
using ZenneLix.Classes.General;
using ZenneLix.Classes.helpers;
using ZenneLix.classes.helpers;

namespace ZenneLix.Tests
{
    /// <summary>Login, users and the hotel texts.</summary>
    public class AdministrationTests
    {
        /// <summary>The row the login screen reads for a username, or null.</summary>
        private static DataRow LoginRow(string username)
        {
            using (MySqlConnection con = new MySqlConnection(Connection.GetConnectionString()))
            {
                MySqlDataAdapter da = new MySqlDataAdapter("user_login", con);
                da.SelectCommand.CommandType = CommandType.StoredProcedure;
                da.SelectCommand.Parameters.AddWithValue("_username", username);
                DataSet ds = new DataSet();
                // Fill returns the number of rows read, so an unknown username, or an inactive one
                // as InactiveUserCannotLogIn shows, yields null instead of an index error.
                return da.Fill(ds) > 0 ? ds.Tables[0].Rows[0] : null;
            }
        }

        [Fact]
        public void SeededAdministratorLogsInWithItsPasswordOnly()
        {
            DataRow row = LoginRow("admin");
            Assert.Equal("Administrador", row["role"].ToString());
            Assert.True(Encrypt.VerifyPassword("admin", row["password"].ToString()));
            // Verification is case sensitive: "Admin" differs from the seeded "admin" only in its
            // first letter and is refused.
            Assert.False(Encrypt.VerifyPassword("Admin", row["password"].ToString()));
        }

        [Fact]
        public void UserIsCreatedEditedGivenANewPasswordFoundAndDeleted()
        {
            string username = Db.Unique("usuario");
            var user = new User { username = username, name = "Nuevo " + username, email = "u@hotel.mx", phone = "1", role = "Recepcionista", password = "secreta", is_active = true };
            user.Save();
            string stored = LoginRow(username)["password"].ToString();
            Assert.True(Encrypt.VerifyPassword("secreta", stored));
            // Stored salted: not the plain SHA-256, and another account with the same password
            // gets another hash.
            Assert.NotEqual(Encrypt.GetSHA256("secreta"), stored);
            string other = Db.Unique("usuario");
            new User { username = other, name = other, email = "", phone = "", role = "Recepcionista", password = "secreta", is_active = true }.Save();
            Assert.NotEqual(stored, LoginRow(other)["password"].ToString());

            // The screen saves an edit with an empty password box, which keeps the password.
            User found = User.SearchByName(username).Single();
            found.name = "Editado " + username;
            found.password = "";
            found.Save();
            // GetAll reads the name back from the database, so the edit is checked as saved, not
            // as held on the object.
            Assert.Equal("Editado " + username, User.GetAll().Single(u => u.username == username).name);
            Assert.True(Encrypt.VerifyPassword("secreta", LoginRow(username)["password"].ToString()));

            // Accented letters count: "contraseña" does not also let "contraseÑa" in.
            found.password = "contraseña";
            found.Save();
            stored = LoginRow(username)["password"].ToString();
            Assert.True(Encrypt.VerifyPassword("contraseña", stored));
            Assert.False(Encrypt.VerifyPassword("contraseÑa", stored));

            // An event is logged for the user first, so Delete is shown to still remove an account
            // that already has history.
            Log.Event(found.id, null, null, null, "Prueba", "Historial del usuario");
            found.Delete();
            Assert.Empty(User.SearchByName(username));
        }

        [Fact]
        public void InactiveUserCannotLogIn()
        {
            string username = Db.Unique("inactivo");
            new User { username = username, name = username, email = "", phone = "", role = "Revisor", password = "secreta", is_active = false }.Save();
            Assert.Null(LoginRow(username));
            // The account is stored and listed as inactive; only the login lookup refuses it.
            Assert.False(User.SearchByName(username).Single().is_active);
        }

        [Fact]
        public void HotelTextIsReadAndUpdated()
        {
            // Asking for "HOTEL" returns the HOTEL_HEADER row first, and that row is the one
            // edited and restored.
            Setting header = Setting.GetOption("HOTEL").First();
            Assert.Equal("HOTEL_HEADER", header.field_name);
            string original = header.value;
            try
            {
                header.value = "Hotel de prueba\r\nOtra calle 5";
                header.Update();
                // ToString on a Setting gives its value, CRLF line break included.
                Assert.Equal("Hotel de prueba\r\nOtra calle 5", Setting.GetOption("HOTEL_HEADER").Single().ToString());
            }
            finally
            {
                // Restores the seeded header so later runs and other tests read the original text.
                header.value = original;
                header.Update();
            }
            // The roles come back in exactly this order, and the user tests use these same
            // strings.
            Assert.Equal(new[] { "Administrador", "Recepcionista", "Revisor" }, Setting.GetOption("USER_ROLE").Select(s => s.value));
        }
    }
}
