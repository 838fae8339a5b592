/*
 * Adds users through UploadDAL.Users and checks them against the database. Add inserts a user and
 * reads its new id back as text with raw SQL; the tests pass that id to selectUserById and
 * selectUserOfPwd.
 */
using System;
using Xunit;

namespace UploadTests
{
    public class UsersTests : Database
    {
        private readonly UploadDAL.Users dal = new UploadDAL.Users();

        private string Add(string name)
        {
            Assert.Equal(1, dal.AddUsers(new UploadModel.Users { User_Name = name, User_Pwd = "pw " + name, User_Desc_Pic = name + ".png" }));
            return Convert.ToString(Scalar("select User_ID from Users where User_Name=@p", name));
        }

        [Fact]
        public void AddedUserIsFoundById()
        {
            Add("ann");
            string id = Add("bob");
            UploadModel.Users user = Assert.Single(dal.selectUserById(int.Parse(id)));
            Assert.Equal((int.Parse(id), "bob", "pw bob", "bob.png"), (user.User_ID, user.User_Name, user.User_Pwd, user.User_Desc_Pic));
        }

        [Fact]
        public void LogInGivesIdAndPhotoOnlyForTheRightPassword()
        {
            string id = Add("cat");
            Assert.Equal(new[] { id, "cat.png" }, dal.selectUserOfPwd(id, "cat", "pw cat"));
            // new string[2] holds two nulls, so a wrong password must give neither id nor photo.
            Assert.Equal(new string[2], dal.selectUserOfPwd(id, "cat", "wrong"));
        }
    }
}
