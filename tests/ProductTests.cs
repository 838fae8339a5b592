/*
 * Tests UploadDAL.Product against the shared database: each test adds products with names and
 * categories unique to it, finds their ids by name with raw SQL, and checks what addProduct,
 * selectProduct and updateProduct store and return. Two tests also check Sqlconnction: that a
 * failed call leaves its connection closed, and that each thread gets its own connection.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Threading;
using Xunit;

namespace UploadTests
{
    public class ProductTests : Database
    {
        private readonly UploadDAL.Product dal = new UploadDAL.Product();

        /// <summary>
        /// Fixed field values let the asserts check every column; Delete_flag is left at 0.
        /// </summary>
        private static UploadModel.Product NewProduct(string name, string category)
        {
            return new UploadModel.Product { Product_name = name, ProductDesc = "desc " + name, Product_pic = name + ".jpg", Category_no = category, Supplier_id = "s1", Price = 12.5m, Real_quantity = 3, Release_flag = 1, Upload_flag = 1 };
        }

        /// <summary>
        /// Names must be unique across all tests, as rows added by other tests stay in the shared
        /// database.
        /// </summary>
        private static int IdOf(string name)
        {
            return Convert.ToInt32(Scalar("select Product_id from Product where Product_name=@p", name));
        }

        [Fact]
        public void AddProductStoresEveryField()
        {
            Assert.Equal(1, dal.addProduct(NewProduct("add", "c-add")));
            UploadModel.Product pro = Assert.Single(dal.selectProduct("Product_name='add'"));
            // Delete_flag is expected as 0 since NewProduct never sets it.
            Assert.Equal(("desc add", "add.jpg", "c-add", "s1", 12.5m, 3, 1, 1, 0), (pro.ProductDesc, pro.Product_pic, pro.Category_no, pro.Supplier_id, pro.Price, pro.Real_quantity, pro.Release_flag, pro.Upload_flag, pro.Delete_flag));
        }

        [Fact]
        public void SelectProductByIdReadsTheDescription()
        {
            dal.addProduct(NewProduct("byid", "c-id"));
            dal.addProduct(NewProduct("other", "c-id"));
            UploadModel.Product pro = Assert.Single(dal.selectProduct(IdOf("byid")));
            Assert.Equal(("byid", "desc byid", 12.5m), (pro.Product_name, pro.ProductDesc, pro.Price));
        }

        [Fact]
        public void SelectProductByWhereListsEveryMatch()
        {
            dal.addProduct(NewProduct("w1", "c-where"));
            dal.addProduct(NewProduct("w2", "c-where"));
            dal.addProduct(NewProduct("w3", "c-else"));
            // The where text carries its own order by, so w1 and w2 are compared in insertion
            // order.
            Assert.Equal(new[] { "w1", "w2" }, dal.selectProduct("Category_no='c-where' order by Product_id").ConvertAll(p => p.Product_name));
        }

        [Fact]
        public void UpdateProductChangesOnlyTheMatchingRows()
        {
            dal.addProduct(NewProduct("u1", "c-upd"));
            dal.addProduct(NewProduct("u2", "c-upd"));
            UploadModel.Product changed = NewProduct("u1 new", "c-upd2");
            changed.ProductDesc = "new desc";
            changed.Delete_flag = 1;
            Assert.Equal(1, dal.updateProduct(changed, "Product_id=" + IdOf("u1")));
            UploadModel.Product pro = Assert.Single(dal.selectProduct(IdOf("u1 new")));
            Assert.Equal(("new desc", "c-upd2", 1), (pro.ProductDesc, pro.Category_no, pro.Delete_flag));
            // u2 keeps its old description, showing that the where clause limited the update.
            Assert.Equal("desc u2", Assert.Single(dal.selectProduct(IdOf("u2"))).ProductDesc);
        }

        [Fact]
        public void NullNumberColumnsReadAsZero()
        {
            // Only the name is set, so every other column of this row is null in the table.
            Scalar("insert into Product(Product_name) values(@p)", "bare");
            UploadModel.Product pro = Assert.Single(dal.selectProduct(IdOf("bare")));
            Assert.Equal(("bare", "", 0m, 0, 0), (pro.Product_name, pro.ProductDesc, pro.Price, pro.Real_quantity, pro.Delete_flag));
        }

        [Fact]
        public void FailedSelectOrUpdateClosesTheConnection()
        {
            Assert.ThrowsAny<SqlException>(() => dal.selectProduct("No_such_column=1"));
            // The test relies on conOpen and conClose succeeding right after the failure to show
            // that the failed call left the connection closed.
            UploadDAL.Sqlconnction.conOpen();
            UploadDAL.Sqlconnction.conClose();
            Assert.ThrowsAny<SqlException>(() => dal.updateProduct(NewProduct("none", "c-none"), "No_such_column=1"));
            UploadDAL.Sqlconnction.conOpen();
            UploadDAL.Sqlconnction.conClose();
        }

        [Fact]
        public void EachThreadOpensItsOwnConnection()
        {
            SqlConnection mine = UploadDAL.Sqlconnction.connction();
            // The other thread's call must not replace this thread's connection, so conOpen below
            // still opens mine.
            Thread other = new Thread(() => UploadDAL.Sqlconnction.connction());
            other.Start();
            other.Join();
            UploadDAL.Sqlconnction.conOpen();
            Assert.Equal(ConnectionState.Open, mine.State);
            UploadDAL.Sqlconnction.conClose();
        }
    }
}
