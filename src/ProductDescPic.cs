/*
 * Loads and stores the detail images of a product in the ProductDescPic table, with one row per
 * image. It wraps each command in the same connction, conOpen and conClose sequence on the
 * per-thread Sqlconnction connection as the other data classes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using UploadModel;
using System.Data.SqlClient;

namespace UploadDAL
{
    public class ProductDescPic
    {
        /// <summary>
        /// 得到详细图片
        /// </summary>
        public List<UploadModel.ProductDescPic> selectProductDescPic(int Product_Id)
        {
            StringBuilder sbuild = new StringBuilder();
            // Holds one entry per matching row: a product with three detail images yields three
            // entries, and a product with none yields an empty list.
            List<UploadModel.ProductDescPic> list = new List<UploadModel.ProductDescPic>();
            sbuild.Append("select * from ProductDescPic where Product_id=" + Product_Id);
            SqlCommand com = new SqlCommand(sbuild.ToString(),Sqlconnction.connction());
            Sqlconnction.conOpen();
            try
            {
                SqlDataReader sdr = com.ExecuteReader();
                while (sdr.Read())
                {
                    UploadModel.ProductDescPic productdescpic = new UploadModel.ProductDescPic();
                    productdescpic.Product_Id = Convert.ToInt32(sdr["Product_Id"].ToString());
                    productdescpic.DescPict = sdr["DescPict"].ToString();
                    list.Add(productdescpic);
                }
                sdr.Dispose();
            }
            finally
            {
                Sqlconnction.conClose();
            }
            return list;
        }
        /// <summary>
        /// 插入详细图片
        /// </summary>
        /// <param name="pro"></param>
        public int insertProductDescPic(UploadModel.ProductDescPic pro)
        {
            int i = 0;
            StringBuilder sbuild = new StringBuilder();
            // The product id is formatted into the text and only DescPict is a parameter; for
            // example, id 7 produces "values(7,@DescPict)".
            sbuild.Append("insert into ProductDescPic(Product_Id,DescPict)"+"values("+pro.Product_Id+",@DescPict)");
            SqlCommand com = new SqlCommand(sbuild.ToString(),Sqlconnction.connction());
            com.Parameters.AddWithValue("@DescPict", pro.DescPict ?? "");
            Sqlconnction.conOpen();
            try
            {
                // Returns 1 when the row is inserted; errors propagate after the finally block
                // closes the connection.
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
