create table Users
(
    User_ID int identity(1,1) primary key,
    User_Name nvarchar(50),
    User_Pwd nvarchar(50),
    User_Desc_Pic nvarchar(200)
);
create table Product
(
    Product_id int identity(1,1) primary key,
    Product_name nvarchar(100),
    Product_desc nvarchar(4000),
    Product_pic nvarchar(200),
    Category_no nvarchar(50),
    Supplier_id nvarchar(50),
    Delete_flag int,
    Price decimal(18,2),
    Real_quantity int,
    Release_flag int,
    Upload_flag int
);
create table ProductDescPic
(
    Product_Id int,
    DescPict nvarchar(200)
);
