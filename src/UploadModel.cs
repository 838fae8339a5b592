/*
 * Plain data holders passed to and returned by the UploadDAL classes: a product, a product's
 * detail picture and a user, with no logic of their own.
 */
namespace UploadModel
{
    /// <summary>
    /// 商品
    /// </summary>
    public class Product
    {
        public int Product_id { get; set; }
        public string Product_name { get; set; }
        public string ProductDesc { get; set; }
        public string Product_pic { get; set; }
        public string Category_no { get; set; }
        public string Supplier_id { get; set; }
        /// <summary>
        /// Tests expect 0 here when the stored column is null, and likewise for Price and
        /// Real_quantity.
        /// </summary>
        public int Delete_flag { get; set; }
        public decimal Price { get; set; }
        public int Real_quantity { get; set; }
        public int Release_flag { get; set; }
        public int Upload_flag { get; set; }
    }

    /// <summary>
    /// 商品详细图片
    /// </summary>
    public class ProductDescPic
    {
        public int Product_Id { get; set; }
        public string DescPict { get; set; }
    }

    /// <summary>
    /// 用户
    /// </summary>
    public class Users
    {
        public int User_ID { get; set; }
        public string User_Name { get; set; }
        public string User_Pwd { get; set; }
        public string User_Desc_Pic { get; set; }
    }
}
