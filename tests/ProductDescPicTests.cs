/*
 * Checks that pictures added with insertProductDescPic come back from selectProductDescPic for
 * their own product only.
 */
using Xunit;

namespace UploadTests
{
    public class ProductDescPicTests : Database
    {
        [Fact]
        public void AddedPicturesAreListedForTheirProductOnly()
        {
            UploadDAL.ProductDescPic dal = new UploadDAL.ProductDescPic();
            Assert.Equal(1, dal.insertProductDescPic(new UploadModel.ProductDescPic { Product_Id = 7, DescPict = "a.jpg" }));
            dal.insertProductDescPic(new UploadModel.ProductDescPic { Product_Id = 7, DescPict = "b.jpg" });
            dal.insertProductDescPic(new UploadModel.ProductDescPic { Product_Id = 8, DescPict = "c.jpg" });
            // Sequence equality also requires product 7's two pictures in insertion order.
            Assert.Equal(new[] { (7, "a.jpg"), (7, "b.jpg") }, dal.selectProductDescPic(7).ConvertAll(p => (p.Product_Id, p.DescPict)));
        }
    }
}
