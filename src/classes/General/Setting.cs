/*
 * Reads and updates configuration settings stored in MySQL. GetOption runs a stored procedure with
 * the option asked for and maps every returned row into a Setting, so the caller receives a list
 * that may be empty or hold several entries. ToString yields the stored value, so a setting shows
 * as that value wherever it is turned into text. Update writes back only the value, matched by id.
 */
using ZenneLix.classes.helpers;
using System;
using System.Collections.Generic;
using System.Data;
using System.Windows;

namespace ZenneLix.Classes.General
{
    /// <summary>
    /// Declared without an access modifier, so it is internal and usable only inside this assembly.
    /// </summary>
    class Setting
    {
        public int id { get; set; }
        public string field_name { get; set; }
        public string field_description { get; set; }
        public string default_value { get; set; }
        /// <summary>
        /// The current value; default_value is read alongside it, but nothing here falls back to it
        /// when value is empty.
        /// </summary>
        public string value { get; set; }
        public bool is_active { get; set; }
        public DateTime updated_at { get; set; }

        #region Consultas

        /// <summary>
        /// Which rows count as a match for option is decided by the procedure; callers must handle
        /// zero or several results.
        /// </summary>
        public static List<Setting> GetOption(string option)
        {
            List<Setting> setting = new List<Setting>();

            using (var connection = new MySql.Data.MySqlClient.MySqlConnection(Connection.GetConnectionString()))
            {
                connection.Open();
                //Invocar el procedimiento almacenado
                MySql.Data.MySqlClient.MySqlDataAdapter adapter = new MySql.Data.MySqlClient.MySqlDataAdapter("setting_get_option", connection)
                {
                    SelectCommand =
                    {
                        CommandType = CommandType.StoredProcedure
                    }
                };
                adapter.SelectCommand.Parameters.AddWithValue("_option", option);
                DataSet dataSet = new DataSet();
                adapter.Fill(dataSet);

                foreach (DataRow row in dataSet.Tables[0].Rows)
                {
                    Setting set = new Setting();
                    set.id = int.Parse(row["id"].ToString());
                    set.field_name = row["field_name"].ToString();
                    set.field_description = row["field_description"].ToString();
                    set.value = row["value"].ToString();
                    set.default_value = row["default_value"].ToString();
                    // Active only when the text is exactly "1".
                    set.is_active = row["is_active"].ToString() == "1";
                    // A NULL updated_at arrives as DBNull, and the cast throws
                    // InvalidCastException.
                    set.updated_at = (DateTime)row["updated_at"];

                    setting.Add(set);
                }
                connection.Close();
            }


            return setting;
        }

        public override string ToString()
        {
            // Returns null for a Setting whose value was never set.
            return value;
        }

        #endregion

        #region Actualización
        /// <summary>
        /// Only id and value are sent, so changes to any other field of the object are not stored;
        /// there is no catch, so errors reach the caller.
        /// </summary>
        public void Update()
        {
            //Conexión
            using (var connection = new MySql.Data.MySqlClient.MySqlConnection(Connection.GetConnectionString()))
            {
                connection.Open();
                MySql.Data.MySqlClient.MySqlCommand command = new MySql.Data.MySqlClient.MySqlCommand("setting_update", connection)
                {
                    CommandType = CommandType.StoredProcedure//Especificamos que la consulta es por medio de la base de datos. 
                };
                command.Parameters.AddWithValue("_id", this.id);
                command.Parameters.AddWithValue("_value", this.value);
                
                command.ExecuteNonQuery();

                connection.Close();
            }
        }
        #endregion

    }
    
}
