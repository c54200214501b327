-- The shop's database: the schema and its seed. The start and the tests create the database from
-- this file. Flags are 0/1 ints; the password is the MD5 of the member's password, in hex.
CREATE TABLE Config (UKeyEnabled int NOT NULL DEFAULT 0, UKeyCode nvarchar(50) NOT NULL DEFAULT '', Path nvarchar(100) NOT NULL DEFAULT '', SiteLogo ntext NOT NULL DEFAULT '', DefaultHeadAD ntext NOT NULL DEFAULT '', ProductPageSize int NOT NULL DEFAULT 20, Html nvarchar(50) NOT NULL DEFAULT '');

CREATE TABLE MemberGroup (MemberGroupID int PRIMARY KEY, Name nvarchar(50) NOT NULL);

CREATE TABLE Member (MemberID int PRIMARY KEY, Name nvarchar(50) NOT NULL UNIQUE, Password nvarchar(50) NOT NULL, Email nvarchar(100) NOT NULL DEFAULT '', GroupID int NOT NULL DEFAULT 1, Status int NOT NULL DEFAULT 1);

CREATE TABLE Admin (AdminID int PRIMARY KEY, MemberID int NOT NULL, Power ntext NOT NULL DEFAULT '', Flag int NOT NULL DEFAULT 1);

CREATE TABLE Category (CategoryID int PRIMARY KEY, Name nvarchar(100) NOT NULL, CustomField nvarchar(255) NOT NULL DEFAULT '', ParentID int NOT NULL DEFAULT 0, CanAdd int NOT NULL DEFAULT 1, ProductNum int NOT NULL DEFAULT 0, ProductPageSize int NOT NULL DEFAULT 20, InBar int NOT NULL DEFAULT 0, InNav int NOT NULL DEFAULT 1, PicsAndCSS ntext NOT NULL DEFAULT '', Logo ntext NOT NULL DEFAULT '', ProductAd ntext NOT NULL DEFAULT '', HeadAd ntext NOT NULL DEFAULT '', LastUpdate datetime, ParentPath nvarchar(255) NOT NULL DEFAULT '0', ChildIDs ntext NOT NULL DEFAULT '', Depth int NOT NULL DEFAULT 0, Child int NOT NULL DEFAULT 0, Sort int NOT NULL DEFAULT 0, IsDeleted int NOT NULL DEFAULT 0, IsShow int NOT NULL DEFAULT 1);

CREATE TABLE ProductField (ProductFieldID int PRIMARY KEY, FieldName nvarchar(50) NOT NULL, FieldValues ntext NOT NULL DEFAULT '', AddToAdvSearch int NOT NULL DEFAULT 0, IsMultiple int NOT NULL DEFAULT 0, IsChoice int NOT NULL DEFAULT 0);

CREATE TABLE Coupon (CouponID int PRIMARY KEY, Name nvarchar(100) NOT NULL DEFAULT '', Account nvarchar(50) NOT NULL DEFAULT '', Password nvarchar(50) NOT NULL DEFAULT '', Price nvarchar(50) NOT NULL DEFAULT '', LowestConsumption decimal(18,2) NOT NULL DEFAULT 0, ExpireDate datetime, Status int NOT NULL DEFAULT 0, MemberID int NOT NULL DEFAULT 0, ThumbnailImg nvarchar(255) NOT NULL DEFAULT '', GiftPic nvarchar(255) NOT NULL DEFAULT '', Score int NOT NULL DEFAULT 0, Memberdiscount nvarchar(255) NOT NULL DEFAULT '', Type int NOT NULL DEFAULT 0, Reviews ntext, Remake ntext, Conditions ntext, CouponType int NOT NULL DEFAULT 0, Exchangetime datetime, ExchangeExpireDate datetime, Usetime datetime, CouponCount int NOT NULL DEFAULT 0, ReadyExchangeCount int NOT NULL DEFAULT 0);

CREATE TABLE CouponMember (CouponMemberID int PRIMARY KEY, CouponID int NOT NULL, MemberID int NOT NULL, Exchangetime datetime, Usetime datetime);

CREATE TABLE Currency (CurrencyID int PRIMARY KEY, Name nvarchar(50) NOT NULL, Code nvarchar(10) NOT NULL, Sign nvarchar(10) NOT NULL, Rate decimal(18,4) NOT NULL DEFAULT 1, IsDefault int NOT NULL DEFAULT 0);

CREATE TABLE ReceiverAddress (ReceiverAddressID int PRIMARY KEY, ReceiverName nvarchar(50) NOT NULL, ReceiverAddress nvarchar(255) NOT NULL, ReceiverZip nvarchar(20) NOT NULL, ReceiverPhone nvarchar(50) NOT NULL, ReceiverMobile nvarchar(50) NOT NULL, MemberID int NOT NULL);

CREATE TABLE Review (ReviewID int PRIMARY KEY, ProductID int NOT NULL, UserName nvarchar(50) NOT NULL, Email nvarchar(100) NOT NULL, HideEmail int NOT NULL DEFAULT 0, Body ntext NOT NULL, Reply ntext NOT NULL DEFAULT '', AddTime datetime, IP nvarchar(50) NOT NULL DEFAULT '', MemberID int NOT NULL DEFAULT 0, Status int NOT NULL DEFAULT 0, Score int NOT NULL DEFAULT 0);

INSERT INTO Config (UKeyEnabled, UKeyCode, Path, SiteLogo, DefaultHeadAD, ProductPageSize, Html) VALUES (0, '', '', '<b>MeltaRo</b>', '', 20, '');
INSERT INTO MemberGroup (MemberGroupID, Name) VALUES (1, '普通会员');
-- Passwords: admin / admin, editor / editor, buyer / buyer.
INSERT INTO Member (MemberID, Name, Password, Email, GroupID, Status) VALUES (1, 'admin', '21232F297A57A5A743894A0E4A801FC3', 'admin@example.com', 1, 1);
INSERT INTO Member (MemberID, Name, Password, Email, GroupID, Status) VALUES (2, 'editor', '5AEE9DBD2A188839105073571BEE1B1F', 'editor@example.com', 1, 1);
INSERT INTO Member (MemberID, Name, Password, Email, GroupID, Status) VALUES (3, 'buyer', '794AAD24CBD58461011ED9094B7FA212', 'buyer@example.com', 1, 1);
INSERT INTO Admin (AdminID, MemberID, Power, Flag) VALUES (1, 1, 'OrderAll|OrderManage1|OrderManage2|OrderManage3|OrderManage4|OrderManage5|OrderAssign|OrderDelete|OrderNumberRule|OrderReview|ProductField|ProductCategory|ProductManage|ProductAdd|Manager|MemberManage|MemberGroup|AdvancePayment|Currency|Payment|Shipping|ShippingArea|ShippingPrice|Bulletin|HelpCategory|Help|ArticleCategory|Article|SystemConfig|SystemBackup|Template|UploadFile|Cache|Link|AD|Publication|ProductReview|GuestReview|Email|Poll|VisitStat|SaleStat|IP|GiftApply|Gift|Coupon|', 3);
INSERT INTO Admin (AdminID, MemberID, Power, Flag) VALUES (2, 2, 'Cache|', 1);
INSERT INTO ProductField (ProductFieldID, FieldName, FieldValues, AddToAdvSearch, IsMultiple, IsChoice) VALUES (1, '颜色', '红|绿|蓝', 1, 1, 1);
INSERT INTO ProductField (ProductFieldID, FieldName, FieldValues, AddToAdvSearch, IsMultiple, IsChoice) VALUES (2, '品牌', '', 0, 0, 0);
