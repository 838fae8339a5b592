/*
 * Runs the UploadDAL classes end to end against a live database and prints each result. It adds
 * two users, reads the newest User_ID with raw SQL on the shared Sqlconnction connection, then
 * looks that user up and tries a right and a wrong password. It then adds products, finds, updates
 * and re-reads one, and lists two pictures attached to it.
 */
using System;
using System.Data.SqlClient;
using UploadDAL;

namespace UploadExample
{
    /// <summary>
    /// UploadDAL 的示例：先启动 SQL Server 替身，再运行本程序
    /// </summary>
    public class Program
    {
        public static void Main()
        {
            Users users = new Users();
            users.AddUsers(new UploadModel.Users { User_Name = "ann", User_Pwd = "ann-pwd", User_Desc_Pic = "ann.png" });
            Console.WriteLine("add user: " + users.AddUsers(new UploadModel.Users { User_Name = "bob", User_Pwd = "bob-pwd", User_Desc_Pic = "bob.png" }));
            // The newest user's id is read with raw SQL; max(User_ID) is bob's id only if ids grow
            // with each insert and no later user was added.
            SqlCommand com = new SqlCommand("select max(User_ID) from Users", Sqlconnction.connction());
            // The command was built on Sqlconnction.connction(), so conOpen must open that
            // connection before ExecuteScalar, and conClose leaves it closed again for the DAL
            // calls below.
            Sqlconnction.conOpen();
            string id = com.ExecuteScalar().ToString();
            Sqlconnction.conClose();
            foreach (UploadModel.Users user in users.selectUserById(int.Parse(id)))
            {
                Console.WriteLine("user " + id + ": " + user.User_Name + ", " + user.User_Desc_Pic);
            }
            Console.WriteLine("log in: " + string.Join(", ", users.selectUserOfPwd(id, "bob", "bob-pwd")));
            // A wrong password is expected to give a null first entry, which prints as no id.
            Console.WriteLine("log in, wrong password: " + (users.selectUserOfPwd(id, "bob", "wrong")[0] ?? "no id"));

            Product product = new Product();
            product.addProduct(new UploadModel.Product { Product_name = "tea", ProductDesc = "green tea", Category_no = "drink", Price = 3.5m, Real_quantity = 10 });
            Console.WriteLine("add product: " + product.addProduct(new UploadModel.Product { Product_name = "cup", Category_no = "drink", Price = 2m, Real_quantity = 4 }));
            foreach (UploadModel.Product pro in product.selectProduct("Category_no='drink'"))
            {
                Console.WriteLine("product " + pro.Product_id + ": " + pro.Product_name + ", '" + pro.ProductDesc + "', " + pro.Price + " x " + pro.Real_quantity);
            }
            UploadModel.Product cup = product.selectProduct("Product_name='cup'")[0];
            Console.WriteLine("by id " + cup.Product_id + ": " + product.selectProduct(cup.Product_id)[0].Product_name);
            cup.ProductDesc = "white cup";
            cup.Price = 2.5m;
            // The where text is built from cup's id so only that row is meant to change; the row
            // is read back below to show what was stored.
            Console.WriteLine("update: " + product.updateProduct(cup, "Product_id=" + cup.Product_id));
            cup = product.selectProduct(cup.Product_id)[0];
            Console.WriteLine("updated: " + cup.Product_name + ", '" + cup.ProductDesc + "', " + cup.Price);

            ProductDescPic pics = new ProductDescPic();
            pics.insertProductDescPic(new UploadModel.ProductDescPic { Product_Id = cup.Product_id, DescPict = "cup-1.jpg" });
            pics.insertProductDescPic(new UploadModel.ProductDescPic { Product_Id = cup.Product_id, DescPict = "cup-2.jpg" });
            foreach (UploadModel.ProductDescPic pic in pics.selectProductDescPic(cup.Product_id))
            {
                Console.WriteLine("picture of " + pic.Product_Id + ": " + pic.DescPict);
            }
        }
    }
}
