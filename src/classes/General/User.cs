/*
 * Reads and writes user records in MySQL, and each method opens its own connection, runs one
 * stored procedure and closes it again. Save picks Insert, Update or UpdateWithPassword from the
 * object's id and password, and the two static readers turn result rows into new User objects.
 * AuthUser is a single static slot shared by the whole process.
 */
using MySql.Data.MySqlClient;
using ZenneLix.classes.helpers;
using System;
using System.Collections.Generic;

namespace ZenneLix.Classes.General
{
    public class User
    {
        /// <summary>
        /// Zero means the user has no stored row yet, and Save relies on this to choose Insert.
        /// </summary>
        public int id { get; set; }
        public string username { get; set; }
        public string name { get; set; }
        public string email { get; set; }
        public string phone { get; set; }
        public string role { get; set; }
        /// <summary>
        /// Holds the text that Insert and UpdateWithPassword hash before sending. SearchByName
        /// fills it from the row's password column, while GetAll leaves it null.
        /// </summary>
        public string password { get; set; }
        public bool is_active { get; set; }
        /// <summary>
        /// Only GetAll fills this, and no write method sends it.
        /// </summary>
        public DateTime updated_at { get; set; }
        /// <summary>
        /// Static, so every caller reads and replaces the same instance.
        /// </summary>
        public static User AuthUser { get; set; }

        /// <summary>
        /// The comparison is exact and case-sensitive, so a role of "administrador" gives false.
        /// The setter throws away whatever is assigned.
        /// </summary>
        public bool IsAdmin { get { return this.role == "Administrador"; } set { } }

        public override string ToString()
        {
            // Gives null when name is unset.
            return name;
        }

        public void Save()
        {
            // For example, id 0 goes to Insert. Id 5 with an empty password goes to Update, which
            // sends no password. Id 5 with password "abc" goes to UpdateWithPassword.
            if (this.id == 0)
            {
                Insert();
            }
            else
            {
                if (String.IsNullOrEmpty(this.password))
                    Update();
                else
                    UpdateWithPassword();
            }
        }

        /**
        * Para insertar utilizaremos el procedimiento almacenado user_insert
        */
        public void Insert()
        {
            // The using block disposes the connection even when Open or ExecuteNonQuery throws.
            using (MySqlConnection conn = new MySqlConnection(Connection.GetConnectionString()))
            {
                conn.Open();

                MySqlCommand cmd = new MySqlCommand("user_insert", conn);
                cmd.CommandType = System.Data.CommandType.StoredProcedure;
                // Parameter names, including the leading underscore, must match the procedure's
                // declared parameters.
                cmd.Parameters.AddWithValue("_username", this.username);
                cmd.Parameters.AddWithValue("_name", this.name);
                cmd.Parameters.AddWithValue("_email", this.email);
                cmd.Parameters.AddWithValue("_phone", this.phone);
                cmd.Parameters.AddWithValue("_role", this.role);
                // The procedure receives only the hash, never the plain password.
                cmd.Parameters.AddWithValue("_password", Encrypt.HashPassword(this.password));
                cmd.Parameters.AddWithValue("_is_active", this.is_active);
                // The affected-row count is ignored, so a write that changes nothing raises no
                // error here.
                cmd.ExecuteNonQuery();

                conn.Close();
            }
        }

        /**
        * Para actualizar con password utilizaremos el procedimiento almacenado user_update_password
        */
        public void UpdateWithPassword()
        {
            using (MySqlConnection conn = new MySqlConnection(Connection.GetConnectionString()))
            {
                conn.Open();

                MySqlCommand cmd = new MySqlCommand("user_update_password", conn);
                cmd.CommandType = System.Data.CommandType.StoredProcedure;
                // The row to change is chosen by _id. The other parameters carry the new values.
                cmd.Parameters.AddWithValue("_id", this.id);
                cmd.Parameters.AddWithValue("_username", this.username);
                cmd.Parameters.AddWithValue("_name", this.name);
                cmd.Parameters.AddWithValue("_email", this.email);
                cmd.Parameters.AddWithValue("_phone", this.phone);
                cmd.Parameters.AddWithValue("_role", this.role);
                cmd.Parameters.AddWithValue("_password", Encrypt.HashPassword(this.password));
                cmd.Parameters.AddWithValue("_is_active", this.is_active);
                cmd.ExecuteNonQuery();

                conn.Close();
            }
        }

        /**
        * Para actualizar sin password utilizaremos el procedimiento almacenado user_update
        */
        public void Update()
        {
            using (MySqlConnection conn = new MySqlConnection(Connection.GetConnectionString()))
            {
                conn.Open();

                MySqlCommand cmd = new MySqlCommand("user_update", conn);
                cmd.CommandType = System.Data.CommandType.StoredProcedure;
                // Unlike UpdateWithPassword, no _password parameter is sent. Save takes this path
                // when password is null or empty.
                cmd.Parameters.AddWithValue("_id", this.id);
                cmd.Parameters.AddWithValue("_username", this.username);
                cmd.Parameters.AddWithValue("_name", this.name);
                cmd.Parameters.AddWithValue("_email", this.email);
                cmd.Parameters.AddWithValue("_phone", this.phone);
                cmd.Parameters.AddWithValue("_role", this.role);
                cmd.Parameters.AddWithValue("_is_active", this.is_active);
                cmd.ExecuteNonQuery();


                conn.Close();
            }
        }


        /**
        * Para buscar registros por nombre utilizaremos el procedimiento
        * almacenado user_search_by_name
        */
        public static List<User> SearchByName(string name)
        {

            List<User> list = new List<User>();

            using (MySqlConnection conn = new MySqlConnection(Connection.GetConnectionString()))
            {
                conn.Open();

                // The adapter runs the procedure on the already open connection and copies its
                // result into a DataSet.
                MySqlDataAdapter adapter = new MySqlDataAdapter("user_search_by_name", conn);
                adapter.SelectCommand.CommandType = System.Data.CommandType.StoredProcedure;
                // The name is passed unchanged, and how it is matched is decided inside the
                // procedure.
                adapter.SelectCommand.Parameters.AddWithValue("_name", name);
                var data = new System.Data.DataSet();
                adapter.Fill(data);

                // Only the first result set is read.
                foreach (System.Data.DataRow row in data.Tables[0].Rows)
                {
                    User obj = new User();
                    // The value goes through its text form. A NULL id becomes an empty string, and
                    // int.Parse throws a FormatException.
                    obj.id = int.Parse(row["id"].ToString());
                    obj.name = row["name"].ToString();
                    obj.username = row["username"].ToString();
                    obj.email = row["email"].ToString();
                    obj.phone = row["phone"].ToString();
                    obj.role = row["role"].ToString();
                    obj.password = row["password"].ToString();
                    // True only when the column's text is exactly "1". Any other value, including
                    // NULL, gives false.
                    obj.is_active = row["is_active"].ToString() == "1";
                    list.Add(obj);

                }

                conn.Close();
            }
            return list;
        }

        /**
        * Para listar todos los registros en la tabla utilizaremos el procedimiento
        * almacenado user_get_all
        */
        public static List<User> GetAll()
        {
            List<User> list = new List<User>();

            using (MySqlConnection conn = new MySqlConnection(Connection.GetConnectionString()))
            {
                conn.Open();


                MySqlDataAdapter adapter = new MySqlDataAdapter("user_get_all", conn);
                adapter.SelectCommand.CommandType = System.Data.CommandType.StoredProcedure;
                var data = new System.Data.DataSet();
                adapter.Fill(data);

                foreach (System.Data.DataRow row in data.Tables[0].Rows)
                {
                    User obj = new User();
                    obj.id = int.Parse(row["id"].ToString());
                    obj.name = row["name"].ToString();
                    obj.username = row["username"].ToString();
                    obj.email = row["email"].ToString();
                    obj.phone = row["phone"].ToString();
                    obj.role = row["role"].ToString();
                    obj.is_active = row["is_active"].ToString() == "1";
                    // A direct cast, so a NULL updated_at arrives as DBNull and throws an
                    // InvalidCastException.
                    obj.updated_at = (DateTime)row["updated_at"];
                    list.Add(obj);

                }

                conn.Close();
            }
            return list;
        }

        /**
         * Para eliminar un registro por id utilizaremos el procedimiento almacenado
         * user_delete
         */
        public void Delete()
        {
            using (MySqlConnection conn = new MySqlConnection(Connection.GetConnectionString()))
            {
                conn.Open();

                MySqlCommand cmd = new MySqlCommand("user_delete", conn);
                cmd.CommandType = System.Data.CommandType.StoredProcedure;
                // Only id is sent, so the row is chosen by id alone and the other fields play no
                // part.
                cmd.Parameters.AddWithValue("_id", this.id);
                cmd.ExecuteNonQuery();

                conn.Close();
            }
        }

    }
}
