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
-- 003 store services, dishes, offers, stock, tables, warnings and recharge gifts (DishServices).
-- (One spelling per name in the database: yunx_store_logs' memo and status are "Memo" and "Status" as in these tables.)
alter table yunx_store_logs rename column memo to "Memo";
alter table yunx_store_logs rename column status to "Status";
create table "Categories" ("Id" serial primary key, "TenantId" int, "BranchId" int, "Name" varchar(50), "PrinterNo" int,
  "Type" int, "IsDelete" varchar(1));
create table "ItemUnits" ("Id" serial primary key, "TenantId" int, "Name" varchar(20), "IsDelete" varchar(1));
create table "MaterialCategories" ("Id" serial primary key, "TenantId" int, "BranchId" int, "CategoryName" varchar(50));
create table "Items" ("Id" serial primary key, "TenantId" int, "BranchId" int, "Code" varchar(20), "Name" varchar(100),
  "Mnemonic" varchar(20), "UnitId" int, "CategoryId" int, "ItemType" int, "Price" numeric(18,2), "VipPrice" numeric(18,2),
  "Description" varchar(200), "Status" int, "LabelPrintOpened" varchar(1), "Discounted" varchar(1), "OrderDisplay" varchar(1),
  "Weighted" varchar(1), "AutoOffset" varchar(1), "IsCurrentPrice" varchar(1), "ImagePath" varchar(300), "PrinterNo" int,
  "OperId" varchar(50), "OperDate" timestamp, "LastOperId" varchar(50), "LastOperDate" timestamp);
create table "ItemStocks" ("Id" serial primary key, "TenantId" int, "BranchId" int, "ItemId" int, "StockQty" numeric(18,2),
  "StockExceedWarnQty" numeric(18,2), "StockUnderWarnQty" numeric(18,2));
create table "Specifications" ("Id" serial primary key, "TenantId" int, "BranchId" int, "Name" varchar(50), "Price" numeric(18,2));
create table "ItemSpecs" ("Id" serial primary key, "TenantId" int, "BranchId" int, "ItemId" int, "SpecId" int, "Price" numeric(18,2));
create table "SaleMasters" ("Id" serial primary key, "TenantId" int);
create table "SaleFlows" ("Id" serial primary key, "TenantId" int, "MasterId" int, "ItemId" int, "PackageItemId" int);
create table "PromotionSheets" ("Id" serial primary key, "TenantId" int, "SheetNo" varchar(30), "Name" varchar(100),
  "ModeType" int, "MemberCategoryId" int, "BeginDate" timestamp, "EndDate" timestamp, "Week" int, "Status" int, "OperId" int,
  "OperDate" timestamp, "Memo" varchar(200), "ScopeType" int, "FullReductionType" int, "BeginTime" int, "EndTime" int,
  "IsMultiple" int, "ApplyType" int);
create table "PromotionBranches" ("Id" serial primary key, "TenantId" int, "MasterId" int, "BranchId" int);
create table "PromotionDetails" ("Id" serial primary key, "TenantId" int, "MasterId" int, "ItemId" int, "SpecialPrice" numeric(18,2),
  "Status" int, "CategoryId" int, "OrignalPrice" numeric(18,2), "StopManId" int, "StopDate" timestamp);
create table "PromotionItems" ("Id" serial primary key, "TenantId" int, "BranchId" int, "MasterId" int, "ModeType" int,
  "MemberCategoryId" int, "BeginDate" timestamp, "EndDate" timestamp, "BeginTime" int, "EndTime" int, "Week" int, "ItemId" int,
  "OrignalPrice" numeric(18,2), "SpecialPrice" numeric(18,2), "ScopeType" int);
create table "StockChecks" ("Id" serial primary key, "TenantId" int, "BranchId" int, "SheetNo" varchar(30), "OperDate" timestamp,
  "ApproveDate" timestamp);
create table "StockCheckDetails" ("Id" serial primary key, "TenantId" int, "MasterId" int, "ItemId" int, "MaterialId" int);
create table "Materials" ("Id" serial primary key, "TenantId" int, "BranchId" int, "MaterialName" varchar(50), "CategoryId" int,
  "StockQty" numeric(18,2), "StockUnderWarnQty" numeric(18,2), "StockExceedWarnQty" numeric(18,2), "SpecConvert" numeric(18,2),
  "BuyingUnit" varchar(20), "StockUnit" varchar(20), "IsDelete" varchar(1));
create table "Areas" ("Id" serial primary key, "TenantId" int, "BranchId" int, "Name" varchar(50));
create table "Tables" ("Id" serial primary key, "TenantId" int, "BranchId" int, "AreaId" int, "Name" varchar(50), "Seats" int,
  "Receivable" numeric(18,2), "ConsumerCount" int, "UseState" int, "Status" int);
alter table "SaleFlowsBak" add column if not exists "ItemCode" varchar(20), add column if not exists "ItemName" varchar(100),
  add column if not exists "CategoryName" varchar(50), add column if not exists "Price" numeric(18,2),
  add column if not exists "Amount" numeric(18,2), add column if not exists "FlavorAddAmount" numeric(18,2);
create table "MemberCategories" ("Id" serial primary key, "TenantId" int, "BranchId" int, "Name" varchar(50));
create table "SavingGiftSheets" ("Id" serial primary key, "TenantId" int, "Name" varchar(100), "MemberCategoryId" int,
  "BeginDate" timestamp, "EndDate" timestamp, "Week" int, "Status" int, "OperId" int, "OperDate" timestamp, "Memo" varchar(200),
  "GiftType" int, "IsMultiple" int);
create table "SavingGiftDetails" ("Id" serial primary key, "TenantId" int, "MasterId" int, "SavingAmount" numeric(18,2),
  "GiftMoney" numeric(18,2), "GiftScore" numeric(18,2), "Status" int, "StopManId" int, "StopDate" timestamp);
create table "SavingGiftBranches" ("Id" serial primary key, "TenantId" int, "MasterId" int, "BranchId" int);
-- 003 store services, staff and permissions (EmployeesServices).
alter table "Operators" add column if not exists "BranchId" int, add column if not exists "Phone" varchar(20),
  add column if not exists "Status" int, add column if not exists "PosGrant" varchar(20);
create table "Roles" ("Id" serial primary key, "TenantId" int, "Name" varchar(50), "Branch" varchar(1));
create table "GrantSettings" ("Id" serial primary key, "TenantId" int, "RoleId" int, "Code" varchar(50), "Name" varchar(50),
  "Value" varchar(50), "Memo" varchar(200));
create table "Menus" ("Id" serial primary key, "Code" varchar(20), "Name" varchar(50), "ParentId" int, "IsEnabled" int);
create table "Actions" ("Id" serial primary key, "MenuId" int);
create table "RoleActions" ("Id" serial primary key, "TenantId" int, "RoleId" int, "ActionId" int, "IsEnabled" int);
-- 003 store services, reports (ReportServices): sales and payments, member savings, shift handovers, special operations.
alter table "SaleMastersBak" add column if not exists "FromType" int, add column if not exists "OriginalAmount" numeric(18,2),
  add column if not exists "SaleMoney" numeric(18,2), add column if not exists "CardNo" varchar(20), add column if not exists "ClientType" int,
  add column if not exists "CustNum" int, add column if not exists "Memo" varchar(200), add column if not exists "ReturnReason" varchar(200),
  add column if not exists "Qty" numeric(18,2), add column if not exists "ReturnQty" numeric(18,2);
alter table "SaleFlowsBak" add column if not exists "ItemSpecId" int, add column if not exists "ReturnQty" numeric(18,2);
alter table "PayFlowsBak" add column if not exists "RowNo" int, add column if not exists "CurrencyRate" numeric(18,4),
  add column if not exists "PayCardNo" varchar(50), add column if not exists "PaymentName" varchar(50),
  add column if not exists "PayCode" varchar(20), add column if not exists "Memo" varchar(200);
alter table "Members" add column if not exists "CardNo" varchar(50), add column if not exists "IsDelete" varchar(1),
  add column if not exists "BranchId" int;
alter table "Items" add column if not exists "CostPrice" numeric(18,2);
alter table "ItemSpecs" add column if not exists "CostPrice" numeric(18,2);
alter table "Branchs" add column if not exists "Code" varchar(20);
alter table "Settings" add column if not exists "BranchId" int;
alter table "SaleFlows" add column if not exists "Price" numeric(18,2), add column if not exists "Qty" numeric(18,2),
  add column if not exists "Amount" numeric(18,2);
alter table "SaleMasters" add column if not exists "BranchId" int, add column if not exists "OperId" int,
  add column if not exists "OperDate" timestamp;
create table "PayFlows" ("Id" serial primary key, "TenantId" int, "MasterId" int, "PaymentId" int, "PaymentName" varchar(50),
  "PayAmt" numeric(18,2));
create table "SavingFlows" ("Id" serial primary key, "TenantId" int, "BranchId" int, "MemberId" int, "OperId" int, "OperDate" timestamp,
  "TransType" int, "PaymentId" int, "BillNo" varchar(50), "SavingAmount" numeric(18,2), "RealAmount" numeric(18,2),
  "RemainSavingAmount" numeric(18,2), "ClientType" int);
create table "TransferShifts" ("Id" serial primary key, "TenantId" int, "BranchId" int, "OperId" int, "OperDate" timestamp,
  "BeginTime" timestamp, "EndTime" timestamp, "IncomeAmount" numeric(18,2), "ScorePayAmount" numeric(18,2), "SavingPayAmount" numeric(18,2));
create table "TransferShiftPaySums" ("Id" serial primary key, "MasterId" int, "PaymentName" varchar(50), "SaleAmt" numeric(18,2),
  "SavingAmt" numeric(18,2));
create table "SpecialOperLogs" ("Id" serial primary key, "TenantId" int, "BranchId" int, "LogType" int, "LogAction" int,
  "OperDate" timestamp, "OperId" int, "OperCode" varchar(20), "VerityCode" varchar(20), "MachineName" varchar(50), "BillType" int,
  "BillNo" varchar(50), "Message" varchar(500), "Version" varchar(20));
