/*
 * Reads and adds rows of the Users table. It looks a user up by numeric ID, checks a login,
 * returning the ID and picture path, and inserts new users. Each method creates and opens the
 * thread's connection through Sqlconnction just before running its command and closes it in a
 * finally block.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using UploadModel;
using System.Data.SqlClient;

namespace UploadDAL
{
    public class Users
    {
        /// <summary>
        /// 根据User_ID获取用户信息
        /// </summary>
        /// <param name="user_id"></param>
        public List<UploadModel.Users> selectUserById(int user_id) {
            // Returns an empty list when no user has that ID.
            List<UploadModel.Users> userList = new List<UploadModel.Users>();
            StringBuilder sbuild = new StringBuilder();
            sbuild.Append("select * from Users where User_ID=" + user_id);
            SqlCommand com = new SqlCommand(sbuild.ToString(),Sqlconnction.connction());
            Sqlconnction.conOpen();
            try
            {
                SqlDataReader sdr = com.ExecuteReader();
                while (sdr.Read())
                {
                    UploadModel.Users users = new UploadModel.Users();
                    users.User_ID = Convert.ToInt32(sdr["User_ID"].ToString());
                    users.User_Name = sdr["User_Name"].ToString();
                    users.User_Pwd = sdr["User_Pwd"].ToString();
                    users.User_Desc_Pic = sdr["User_Desc_Pic"].ToString();
                    userList.Add(users);
                }
                sdr.Dispose();
            }
            finally
            {
                Sqlconnction.conClose();
            }
            return userList;
        }

        /// <summary>
        /// 用户登录，获取主键和照片
        /// </summary>
        /// <param name="uid"></param>
        /// <param name="username"></param>
        /// <param name="pwd"></param>
        public string[] selectUserOfPwd(string uid,string username, string pwd)
        {
            // Both elements stay null when no row matches, so callers can test str[0] for null to
            // detect a failed login. On a match, they hold the ID and the picture path as text.
            string[] str = new string[2];
            StringBuilder sbuild = new StringBuilder();
            // Name, password and ID must all match the same row for it to be returned.
            sbuild.Append("select * from Users where User_Name=@User_Name and User_Pwd=@User_Pwd and User_ID=@User_ID");
            SqlCommand com = new SqlCommand(sbuild.ToString(),Sqlconnction.connction());
            com.Parameters.AddWithValue("@User_Name", username ?? "");
            com.Parameters.AddWithValue("@User_Pwd", pwd ?? "");
            com.Parameters.AddWithValue("@User_ID", uid ?? "");
            Sqlconnction.conOpen();
            try
            {
                SqlDataReader sdr = com.ExecuteReader();
                // Uses if rather than while, so only the first matching row is read even if
                // several match.
                if (sdr.Read())
                {
                    str[0] = sdr["User_ID"].ToString();
                    str[1] = sdr["User_Desc_Pic"].ToString();
                }
                sdr.Dispose();
            }
            finally
            {
                Sqlconnction.conClose();
            }
            return str;
        }
        /// <summary>
        /// 添加用户
        /// </summary>
        /// <param name="users"></param>
        public int AddUsers(UploadModel.Users users)
        {
            int i = 0;
            StringBuilder sbuild = new StringBuilder();
            // User_ID is not in the column list, so its value comes from the database. Null model
            // strings are sent as empty strings.
            sbuild.Append("insert into Users(User_Name,User_Pwd,User_Desc_Pic)" + "values(@User_Name,@User_Pwd,@User_Desc_Pic)");
            SqlCommand com = new SqlCommand(sbuild.ToString(),Sqlconnction.connction());
            com.Parameters.AddWithValue("@User_Name", users.User_Name ?? "");
            com.Parameters.AddWithValue("@User_Pwd", users.User_Pwd ?? "");
            com.Parameters.AddWithValue("@User_Desc_Pic", users.User_Desc_Pic ?? "");
            Sqlconnction.conOpen();
            try
            {
                // Returns 1 when the user row is inserted.
                i = com.ExecuteNonQuery();
            }
            finally
            {
                Sqlconnction.conClose();
            }
            return i;
        }
    }
}
