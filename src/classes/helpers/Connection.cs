/*
 * Builds a MySQL connection string and an attachment URL from five lines read in order from
 * config/conn_server.txt: server, port, database, user, password.
 */
using System.IO;
using System.Windows;
using System.Windows.Controls;

namespace ZenneLix.classes.helpers
{
    static class Connection
    {
        private static readonly string path = "config/conn_server.txt";
        /// <summary>
        /// Static initializers run in textual order, so the reader consumes the five lines before
        /// the static constructor closes it. A missing file makes the first use of the class fail.
        /// </summary>
        private static readonly StreamReader lector = new StreamReader(path);
        public static string server = lector.ReadLine();
        public static string port = lector.ReadLine();
        public static string database = lector.ReadLine();
        public static string user = lector.ReadLine();
        public static string password = lector.ReadLine();

        static Connection()
        {
            lector.Close();
        }

        public static string GetConnectionString()
        {
            return "server=" + Connection.server + ";port=" + Connection.port + ";database=" + Connection.database + ";uid=" + Connection.user + ";pwd=" + Connection.password + ";";
        }
        
        public static string GetAttachmentString()
        {
            string stringUri = "http://";
            stringUri += Connection.server;
            if(Connection.port == "3306")
            {
				stringUri += ":2999/";
            }
            else
            {
				stringUri += ":8001/";
			}
            
            return stringUri;
        }
        
        
    }
}
