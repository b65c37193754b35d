-- Cloud store database (PostgreSQL; SQL Server in the product, reached through stubs/SqlServerStandIn).
-- Only the tables and columns that the jobs use; the issues that reach a table add it here.
-- Names are written as the code spells them, mixed case quoted, one spelling per name in the database: the
-- stand-in quotes them wherever the T-SQL names them in any case, so that results carry the code's spelling.

-- Local cloud-print tables (007 Models, written through Dapper.Contrib).
create table yunx_store_devices (
  "Id" bigserial primary key, created timestamp, "TenantId" bigint, p_no varchar(50), p_name varchar(100),
  "BranchId" int, statue int, copies int, voice int, mode int, voice_type int, kitchen_setting varchar(500),
  devices_type int, "Is_LablePrint" int, "LablePrintTmp" varchar(2000), branch_code varchar(50), "PageSize" varchar(20),
  receviving_mode int);

-- Cloud POS tables (EF-style names).
create table "KitchenPrintSchemes" ("Id" serial primary key, "TenantId" int, "BranchId" int, "KitPrintSchemeNo" int, "KitPrintSchemeName" varchar(50));
create table "ItemExceptSaleQtySettings" ("Id" serial primary key, "TenantId" int, "BranchId" int, "ItemId" int,
  "InitQty" numeric(18,2), "CurrentQty" numeric(18,2), "EndDate" timestamp);
create table "SaleMastersBak" ("Id" serial primary key, "TenantId" int, "BranchId" int, "BillNo" varchar(50), "OperId" int,
  "MemberId" int, "OperDate" timestamp, "SaleWay" int);
create table "SaleFlowsBak" ("Id" serial primary key, "TenantId" int, "MasterId" int, "ItemId" int, "Qty" numeric(18,2),
  "OriginalPrice" numeric(18,2), "OriginalFlavorAddAmount" numeric(18,2), "IngredientAmount" numeric(18,2),
  "DiscountType" int, "ItemSaleType" int);
create table "PayFlowsBak" ("Id" serial primary key, "TenantId" int, "MasterId" int, "PaymentId" int, "CurrencyId" int,
  "PayFlag" int, "PayAmt" numeric(18,2));
create table "Payments" ("Id" serial primary key, "TenantId" int, "Name" varchar(50));
create table "Currencies" ("Id" serial primary key, "TenantId" int, "Name" varchar(50));
create table "Branchs" ("Id" serial primary key, "TenantId" int, "Name" varchar(100));
create table "Operators" ("Id" serial primary key, "TenantId" int, "Code" varchar(50), "Name" varchar(50), "RoleId" int);
create table "Members" ("Id" serial primary key, "TenantId" int, "Name" varchar(50));
