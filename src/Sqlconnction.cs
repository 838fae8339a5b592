/*
 * Keeps one SqlConnection per thread, built from the "connection" app setting; callers call
 * connction() first and then conOpen and conClose on that same connection.
 */
using System.Data.SqlClient;
using System.Configuration;

namespace UploadDAL
{
    public class Sqlconnction
    {
        [System.ThreadStatic]
        private static SqlConnection con = null;
        private static string connection = ConfigurationManager.AppSettings["connection"];

        public static SqlConnection connction()
        {
            // If the setting is missing or empty, the previous connection is returned, which is
            // null at first, and conOpen then throws NullReferenceException.
            if (connection != null && connection != "")
            {
                con = new SqlConnection(connection);
            }
            return con;
        }
        public static void conOpen()
        {
            con.Open();
        }
        public static void conClose()
        {
            con.Close();
        }
    }
}
