/*
 * Base class for the test classes: its static constructor starts one TdsServer for the whole run,
 * and Scalar runs raw SQL on the same UploadDAL connection the tested code uses. Parallel runs are
 * off because every test shares that database.
 */
using System.Configuration;
using System.Data.SqlClient;
using SqlServerStub;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace UploadTests
{
    /// <summary>
    /// 测试的基类：整个运行只启动一次 SQL Server 替身，端口取自 App.config 的 connection
    /// </summary>
    public abstract class Database
    {
        static Database()
        {
            new TdsServer(int.Parse(new SqlConnectionStringBuilder(ConfigurationManager.AppSettings["connection"]).DataSource.Split(',')[1]), "schema.sql");
        }

        /// <summary>
        /// 执行一条带参数 @p 的语句，返回第一行第一列
        /// </summary>
        protected static object Scalar(string sql, string p)
        {
            SqlCommand com = new SqlCommand(sql, UploadDAL.Sqlconnction.connction());
            com.Parameters.AddWithValue("@p", p);
            UploadDAL.Sqlconnction.conOpen();
            object value = com.ExecuteScalar();
            UploadDAL.Sqlconnction.conClose();
            return value;
        }
    }
}
