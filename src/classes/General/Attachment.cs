/*
 * Uploads a local file to an attachment web service and records it in MySQL, and undoes both steps
 * on delete. Upload reads FileName as a path and reduces it to a plain name. It posts the file,
 * stores the name the service returns through a stored procedure, and copies the new row's id and
 * filename back onto the object. Delete uses those two fields, so it fits an object that went
 * through Upload or was filled from stored data.
 */
using MySql.Data.MySqlClient;
using Newtonsoft.Json.Linq;
using System.Net.Http;
using System.Text;
using System.Data;
using System.Threading.Tasks;
using ZenneLix.classes.helpers;

namespace ZenneLix.Classes.General
{
    public class Attachment
    {
        /// <summary>
        /// Set from the id column that attachments_insert returns; Delete uses it to remove the
        /// database row.
        /// </summary>
        public int Id { get; set; }
        /// <summary>
        /// Holds a local path before Upload, then the reduced name, and finally the filename column
        /// returned by the database; Delete sends this last value to the web service.
        /// </summary>
        public string FileName { get; set; }
        public int ClientId { get; set; }
        public string Type { get; set; }

        public async Task<string> Upload()
        {
            // FileName must still be a readable local path here, and the whole file is loaded into
            // memory before any request is made.
            byte[] fileBytes = System.IO.File.ReadAllBytes(FileName);
            HttpContent content = new ByteArrayContent(fileBytes);

            using (var client = new HttpClient())
            {
                using (var formData = new MultipartFormDataContent())
                {
                    // Only the part after the last backslash is kept, and within it only ASCII
                    // letters, digits, dots and underscores survive; for example C:\docs\Mi foto
                    // (1).jpg becomes Mifoto1.jpg.
                    string[] pathParts = FileName.Split('\\');
                    StringBuilder sanitizedName = new StringBuilder();
                    foreach (char item in pathParts[pathParts.Length - 1])
                    {
                        if ((item >= '0' && item <= '9')
                        || (item >= 'A' && item <= 'Z')
                        || (item >= 'a' && item <= 'z')
                        || (item == '.' || item == '_'))
                        {
                            sanitizedName.Append(item);
                        }
                    }
                    FileName = sanitizedName.ToString();
                    formData.Add(content, "avatar", FileName);
                    HttpResponseMessage response = await client.PostAsync(Connection.GetAttachmentString() + "archive/", formData);
                    // On a failed status nothing is written to the database and the caller gets
                    // null instead of the response body.
                    if (!response.IsSuccessStatusCode)
                    {
                        return null;
                    }

                    string responseString = await response.Content.ReadAsStringAsync();
                    dynamic decoded = JObject.Parse(responseString);
                    // The service's data.name value, not the local name, is what gets stored.
                    string storedName = decoded.data.name;

                    using (var conn = new MySqlConnection(Connection.GetConnectionString()))
                    {
                        conn.Open();
                        var command = new MySqlDataAdapter("attachments_insert", conn) { SelectCommand = { CommandType = CommandType.StoredProcedure } };
                        command.SelectCommand.Parameters.AddWithValue("_client", ClientId);
                        command.SelectCommand.Parameters.AddWithValue("_type", Type);
                        command.SelectCommand.Parameters.AddWithValue("_filename", storedName);
                        DataSet dataSet = new DataSet();
                        command.Fill(dataSet);

                        // Both values come from the first row the procedure returns, so FileName
                        // ends up holding the database's value.
                        this.Id = int.Parse(dataSet.Tables[0].Rows[0]["id"].ToString());
                        this.FileName = dataSet.Tables[0].Rows[0]["filename"].ToString();
                        conn.Close();
                    }
        

                    // The raw JSON body is returned, not the stored name.
                    return responseString;

                }
            }
        }

        public async Task<bool> Delete()
        {
            HttpContent content = new StringContent(FileName);

            using (var client = new HttpClient())
            {
                using (var formData = new MultipartFormDataContent())
                {
                    // FileName is sent twice: as the toDelete form field and as the toDestroy
                    // query value.
                    formData.Add(content, "toDelete", FileName);
                    await client.PostAsync($"{Connection.GetAttachmentString()}peace/?toDestroy={FileName}", formData);
                }
            }
               
            // The service's response is not inspected, so this row is deleted whatever the service
            // answered.
            using (var conn = new MySqlConnection(Connection.GetConnectionString()))
            {
                conn.Open();
                var command = new MySqlCommand("attachments_delete_by_id", conn) { CommandType = CommandType.StoredProcedure };
                command.Parameters.AddWithValue("_id", this.Id);
                command.ExecuteNonQuery();

                conn.Close();
            }

            // Reached, and true returned, whenever neither step threw.
            return true;
        }
    }
}
