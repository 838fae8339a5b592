/*
 * Reads and writes rows of the Product table, mapping each row to an UploadModel.Product. Every
 * method follows the same sequence: build the SQL text, create the command on a new connection
 * from Sqlconnction.connction(), open it with conOpen, run the command, and close it with conClose
 * in a finally block. That connection is kept per thread, so connction must be called before
 * conOpen. Read methods return lists, and write methods return the number of rows affected.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using UploadModel;
using System.Data.SqlClient;
namespace UploadDAL
{
    public class Product
    {
        /// <summary>
        /// 根据商品ID查询商品信息
        /// </summary>
        public List<UploadModel.Product> selectProduct(int Product_id)
        {
            // When no row matches, the list comes back empty rather than null, so callers should
            // test Count.
            List<UploadModel.Product> productList = new List<UploadModel.Product>();
            StringBuilder sbuild = new StringBuilder();
            // Product_id is an int, so the appended text is always a number; for example, 42 gives
            // "select * from Product where Product_id=42".
            sbuild.Append("select * from Product where Product_id=" + Product_id);
            // connction() builds a fresh connection for this thread, and conOpen below opens that
            // same object, so this call has to come first.
            SqlCommand com = new SqlCommand(sbuild.ToString(), Sqlconnction.connction());
            Sqlconnction.conOpen();
            try
            {
                SqlDataReader sdr = com.ExecuteReader();
                while (sdr.Read())
                {
                    UploadModel.Product pro = new UploadModel.Product();
                    // The id is converted through its string form; a NULL id would become an empty
                    // string, and Convert.ToInt32 would then throw FormatException.
                    pro.Product_id = Convert.ToInt32(sdr["Product_id"].ToString());
                    pro.Product_name = sdr["Product_name"].ToString();
                    pro.ProductDesc = sdr["Product_desc"].ToString();
                    pro.Product_pic = sdr["Product_pic"].ToString();
                    pro.Category_no = sdr["Category_no"].ToString();
                    pro.Supplier_id = sdr["Supplier_id"].ToString();
                    // A database NULL arrives as DBNull.Value, whose ToString is empty, so this
                    // test skips NULL columns and leaves the property at the model's own default.
                    // For example, a NULL Price leaves pro.Price untouched, while 12.50 is parsed
                    // into the decimal.
                    if (sdr["Delete_flag"]!= null&& sdr["Delete_flag"].ToString()!="")
                    {
                        pro.Delete_flag = Convert.ToInt32(sdr["Delete_flag"].ToString());
                    }
                    if (sdr["Price"]!= null && sdr["Price"].ToString()!="")
                    {
                        pro.Price = Convert.ToDecimal(sdr["Price"].ToString());
                    }
                    if(sdr["Real_quantity"]!= null && sdr["Real_quantity"].ToString()!="")
                    {
                        pro.Real_quantity = Convert.ToInt32(sdr["Real_quantity"].ToString());
                    }
                    if(sdr["Release_flag"]!= null && sdr["Release_flag"].ToString()!="")
                    {
                        pro.Release_flag = Convert.ToInt32(sdr["Release_flag"].ToString());
                    }
                    if(sdr["Upload_flag"]!= null && sdr["Upload_flag"].ToString()!="")
                    {
                        pro.Upload_flag = Convert.ToInt32(sdr["Upload_flag"].ToString());
                    }
                    productList.Add(pro);
                }
                // The reader is disposed here, before the finally block closes the connection it
                // reads from.
                sdr.Dispose();
            }
            finally
            {
                // Runs even when ExecuteReader or one of the conversions throws, so the thread's
                // connection is not left open.
                Sqlconnction.conClose();
            }
            return productList;
        }

        /// <summary>
        /// Maps rows exactly as the int overload does, but the caller supplies the whole condition
        /// that follows "where", for example "Delete_flag=0 and Release_flag=1". The text is
        /// appended unchanged, so it must be a complete SQL condition; an empty string leaves
        /// nothing after "where" and the query fails.
        /// </summary>
        public List<UploadModel.Product> selectProduct(string where)
        {
            List<UploadModel.Product> productList = new List<UploadModel.Product>();
            StringBuilder sbuild = new StringBuilder();
            sbuild.Append("select * from Product where ");
            sbuild.Append(where);
            SqlCommand com = new SqlCommand(sbuild.ToString(), Sqlconnction.connction());
            Sqlconnction.conOpen();
            try
            {
                SqlDataReader sdr = com.ExecuteReader();
                while (sdr.Read())
                {
                    UploadModel.Product pro = new UploadModel.Product();
                    pro.Product_id = Convert.ToInt32(sdr["Product_id"].ToString());
                    pro.Product_name = sdr["Product_name"].ToString();
                    pro.ProductDesc = sdr["Product_desc"].ToString();
                    pro.Product_pic = sdr["Product_pic"].ToString();
                    pro.Category_no = sdr["Category_no"].ToString();
                    pro.Supplier_id = sdr["Supplier_id"].ToString();
                    if (sdr["Delete_flag"] != null && sdr["Delete_flag"].ToString() != "")
                    {
                        pro.Delete_flag = Convert.ToInt32(sdr["Delete_flag"].ToString());
                    }
                    if (sdr["Price"] != null && sdr["Price"].ToString() != "")
                    {
                        pro.Price = Convert.ToDecimal(sdr["Price"].ToString());
                    }
                    if (sdr["Real_quantity"] != null && sdr["Real_quantity"].ToString() != "")
                    {
                        pro.Real_quantity = Convert.ToInt32(sdr["Real_quantity"].ToString());
                    }
                    if (sdr["Release_flag"] != null && sdr["Release_flag"].ToString() != "")
                    {
                        pro.Release_flag = Convert.ToInt32(sdr["Release_flag"].ToString());
                    }
                    if (sdr["Upload_flag"] != null && sdr["Upload_flag"].ToString() != "")
                    {
                        pro.Upload_flag = Convert.ToInt32(sdr["Upload_flag"].ToString());
                    }
                    // One model object is added per row read, in the order the reader returns
                    // them.
                    productList.Add(pro);
                }
                sdr.Dispose();
            }
            finally
            {
                Sqlconnction.conClose();
            }
            return productList;
        }

        /// <summary>
        /// 新增商品信息
        /// </summary>
        /// <param name="product"></param>
        public int addProduct(UploadModel.Product product)
        {
            // Receives the affected row count, which is 1 for a successful single-row insert;
            // errors surface as exceptions rather than as a returned 0.
            int flag = 0;
            StringBuilder sbuild = new StringBuilder();
            // Product_id is not in the column list, so its value is left to the database.
            sbuild.Append("insert into Product");
            sbuild.Append("(");
            sbuild.Append("Product_name");
            sbuild.Append(",Product_desc");
            sbuild.Append(",Product_pic");
            sbuild.Append(",Category_no");
            sbuild.Append(",Supplier_id");
            sbuild.Append(",Delete_flag");
            sbuild.Append(",Price");
            sbuild.Append(",Real_quantity");
            sbuild.Append(",Release_flag");
            sbuild.Append(",Upload_flag");
            sbuild.Append(")");
            sbuild.Append("values");
            sbuild.Append("(");
            // The five text columns are bound as parameters, while the numeric columns below are
            // written into the statement text itself.
            sbuild.Append("@Product_name");
            sbuild.Append(",@Product_desc");
            sbuild.Append(",@Product_pic");
            sbuild.Append(",@Category_no");
            sbuild.Append(",@Supplier_id");
            // The ints are formatted straight into the statement; for example, Delete_flag 0 and
            // Real_quantity 5 append ",0" and ",5". Price is wrapped in quotes, so 12.5 appends
            // ",'12.5'".
            sbuild.Append("," + product.Delete_flag );
            sbuild.Append(",'" + product.Price + "'");
            sbuild.Append("," + product.Real_quantity );
            sbuild.Append("," + product.Release_flag );
            sbuild.Append("," + product.Upload_flag );
            sbuild.Append(")");
            SqlCommand com = new SqlCommand(sbuild.ToString(), Sqlconnction.connction());
            // The ?? "" turns a null model string into an empty string, because a parameter added
            // with a null value would be treated as not supplied and the command would fail.
            com.Parameters.AddWithValue("@Product_name", product.Product_name ?? "");
            com.Parameters.AddWithValue("@Product_desc", product.ProductDesc ?? "");
            com.Parameters.AddWithValue("@Product_pic", product.Product_pic ?? "");
            com.Parameters.AddWithValue("@Category_no", product.Category_no ?? "");
            com.Parameters.AddWithValue("@Supplier_id", product.Supplier_id ?? "");
            // The connection is opened only after all parameters are set, keeping it open just for
            // the execution.
            Sqlconnction.conOpen();
            try
            {
                flag = com.ExecuteNonQuery();
            }
            finally
            {
                Sqlconnction.conClose();
            }
            return flag;
        }

        /// <summary>
        /// 修改商品信息
        /// </summary>
        /// <param name="product"></param>
        /// <param name="where"></param>
        public int updateProduct(UploadModel.Product product,string where)
        {
            // Every column is overwritten, so the caller must pass a fully populated product. Any
            // field left null or default replaces the stored value; for example, a null name
            // becomes an empty string.
            int flag = 0;
            StringBuilder sbuild = new StringBuilder();
            sbuild.Append("update Product set ");
            sbuild.Append("Product_name=@Product_name");
            // The parameter name @ProductDesc differs from the insert's @Product_desc; it only has
            // to match the AddWithValue call below.
            sbuild.Append(",Product_desc=@ProductDesc");
            sbuild.Append(",Product_pic=@Product_pic");
            sbuild.Append(",Category_no=@Category_no");
            sbuild.Append(",Supplier_id=@Supplier_id");
            sbuild.Append(",Delete_flag=" + product.Delete_flag );
            sbuild.Append(",Price='" + product.Price +"'");
            sbuild.Append(",Real_quantity=" + product.Real_quantity);
            sbuild.Append(",Release_flag=" + product.Release_flag );
            sbuild.Append(",Upload_flag=" + product.Upload_flag);
            // The caller's condition is appended as in selectProduct(string); for example,
            // "Product_id=42" limits the update to that id.
            sbuild.Append(" where ");
            sbuild.Append(where);
            SqlCommand com = new SqlCommand(sbuild.ToString(), Sqlconnction.connction());
            com.Parameters.AddWithValue("@Product_name", product.Product_name ?? "");
            com.Parameters.AddWithValue("@ProductDesc", product.ProductDesc ?? "");
            com.Parameters.AddWithValue("@Product_pic", product.Product_pic ?? "");
            com.Parameters.AddWithValue("@Category_no", product.Category_no ?? "");
            com.Parameters.AddWithValue("@Supplier_id", product.Supplier_id ?? "");
            Sqlconnction.conOpen();
            try
            {
                // flag is the number of rows the condition matched, so 0 means nothing was
                // updated.
                flag = com.ExecuteNonQuery();
            }
            finally
            {
                Sqlconnction.conClose();
            }
            return flag;
        }
    }
}
