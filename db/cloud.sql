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

-- 003 store services: the cloud-print tables beside yunx_store_devices (007 Models, written through Dapper.Contrib),
-- the WeChat operators bound to a store, and the branch names the printer lists show.
-- (One spelling per name in the database: yunx_store_orders.branchId is "BranchId" as in the other tables.)
create table yunx_store_logs (
  "Id" bigserial primary key, created timestamp, device_id bigint, memo varchar(500), opt_type int, "orderId" varchar(50),
  "printId" varchar(50), status int, is_read int);
create table yunx_store_bind_oper ("Id" bigserial primary key, "TenantId" bigint, "BranchId" bigint, sxid varchar(50), "openId" varchar(100));
create table yunx_store_orders (
  "Id" bigserial primary key, created timestamp, "shopId" varchar(50), "BranchId" varchar(50), source int, "orderId" varchar(50), print_times int);
create table yunx_store_orders_log ("Id" bigserial primary key, order_cache text, "orderId" varchar(50), creted timestamp not null, times int, state int);
create table yunx_store_orders_map (
  "Id" bigserial primary key, created timestamp, device_id bigint, "printId" varchar(50), "orderId" varchar(50), "logId" bigint,
  state int, get_reason varchar(500));
create table t_bd_branch_info (branch_no varchar(20) primary key, branch_name varchar(100), trade_type int);
create table t_hq_branch_info (ch_branchno varchar(20) primary key, vch_company varchar(100));
-- 003 store services, online orders: the payments and the member a bill commit and a receipt read, the tenant's pay
-- settings.
alter table "Payments" add column if not exists "Code" varchar(20), add column if not exists "CurrencyId" int,
  add column if not exists "PaymentType" int;
alter table "Members" add column if not exists "Code" varchar(50), add column if not exists "CategoryId" int,
  add column if not exists "Phone" varchar(20), add column if not exists "RemainScore" numeric(18,2),
  add column if not exists "SavingRemainAmt" numeric(18,2);
create table if not exists "Settings" ("Id" serial primary key, "TenantId" int, "Code" varchar(50), "Value" varchar(200));
