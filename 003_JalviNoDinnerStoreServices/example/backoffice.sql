-- The example's store (tenant 1001, branch 1) for the back-office jobs: its operator, categories, units, areas and
-- tables, a material, a member category and yesterday's sales. Run on the cloud database before `StoreServicesExample backoffice`.
insert into "Branchs" ("Id", "TenantId", "Name", "Code") values (1, 1001, '总店', '0001');
-- staff: the manager with every cashier right (PosOperatorGrant.All), a cashier with change price and single discount,
-- a foreman with none;
-- roles, the store menu 9900 with its actions, the shared (tenant 0) rights of the cashier role.
insert into "Roles" ("Id", "TenantId", "Name", "Branch") values (1, 0, '店长', ''), (2, 0, '收银员', ''), (3, 0, '总部', 'Z'), (901, 1001, '领班', '');
insert into "Operators" ("Id", "TenantId", "Code", "Name", "RoleId", "BranchId", "Phone", "Status", "PosGrant") values
  (901, 1001, '1001', '店长', 1, 1, '13800000001', 1, '134210527'), (902, 1001, '1002', '收银员', 2, 1, null, 1, '3'),
  (903, 1001, '1003', '领班', 901, 1, null, 1, '0');
insert into "GrantSettings" ("TenantId", "RoleId", "Code", "Name", "Value") values (0, 1, 'PosSettingGrant', '收银权限', 'None');
insert into "Menus" ("Id", "Code", "Name", "ParentId", "IsEnabled") values (9900, '9900', '门店', null, 1),
  (9901, '990001', '菜品管理', 9900, 1), (9902, '990002', '报表查询', 9900, 1), (9903, '990003', '员工管理', 9900, 1);
insert into "Actions" ("Id", "MenuId") values (9901, 9901), (9902, 9902), (9903, 9903);
insert into "RoleActions" ("TenantId", "RoleId", "ActionId", "IsEnabled") values (0, 2, 9902, 1);
insert into "Categories" ("Id", "TenantId", "BranchId", "Name", "PrinterNo", "Type", "IsDelete") values
  (901, 1001, 1, '热菜', 1, 1, 'N'), (902, 1001, 1, '酒水', 2, 1, 'N');
insert into "ItemUnits" ("Id", "TenantId", "Name", "IsDelete") values (901, 1001, '份', 'N'), (902, 1001, '瓶', 'N');
insert into "MaterialCategories" ("Id", "TenantId", "BranchId", "CategoryName") values (901, 1001, 1, '肉类');
insert into "Materials" ("Id", "TenantId", "BranchId", "MaterialName", "CategoryId", "StockQty", "StockUnderWarnQty",
  "StockExceedWarnQty", "SpecConvert", "BuyingUnit", "StockUnit", "IsDelete") values (901, 1001, 1, '鸡肉', 901, 20, 5, 100, 1, '斤', '斤', 'N');
insert into "Areas" ("Id", "TenantId", "BranchId", "Name") values (901, 1001, 1, '大厅'), (902, 1001, 1, '包间');
insert into "Tables" ("TenantId", "BranchId", "AreaId", "Name", "Seats", "Receivable", "ConsumerCount", "UseState", "Status") values
  (1001, 1, 901, 'A1', 4, 128, 3, 1, 1), (1001, 1, 901, 'A2', 4, 0, 0, 0, 1), (1001, 1, 902, 'V1', 10, 560, 8, 2, 1);
insert into "MemberCategories" ("Id", "TenantId", "BranchId", "Name") values (901, 1001, 1, '金卡');
-- yesterday's sales: B0001 eaten in by member 901 (cola, rice given), B0002 returns a cola of it, B0003 a Meituan
-- take-away paid with 思迅pay WeChat (0.50 rounded off); the member's saving; the evening's shift handover; the
-- special operations of the day; the day's bill in the live tables and the tenant's 思迅pay merchant.
insert into "Payments" ("Id", "TenantId", "Code", "Name", "CurrencyId", "PaymentType") values
  (901, 1001, 'CAS', '现金', 1, 0), (902, 1001, 'SXP_WX', '思迅pay微信支付', 1, 5), (903, 1001, 'SAV', '储值卡', 1, 3), (904, 1001, 'ML', '抹零', 1, 0);
insert into "Members" ("Id", "TenantId", "Name", "Code", "CategoryId", "Phone", "CardNo", "IsDelete", "BranchId") values
  (901, 1001, '会员一', 'M001', 901, '13900000001', 'C001', 'N', 1);
insert into "SaleMastersBak" ("Id", "TenantId", "BranchId", "BillNo", "OperId", "MemberId", "OperDate", "SaleWay", "FromType", "OriginalAmount",
  "SaleMoney", "CardNo", "ClientType", "CustNum", "Memo", "ReturnReason", "Qty", "ReturnQty") values
  (901, 1001, 1, 'B0001', 901, 901, current_date - 1 + time '11:30', 0, 5, 12, 10, 'A1', 0, 2, '', null, 3, 0),
  (902, 1001, 1, 'B0002', 901, null, current_date - 1 + time '11:45', 1, 5, -5, -5, 'A1', 0, 0, '', '上错菜', -1, 1),
  (903, 1001, 1, 'B0003', 901, null, current_date - 1 + time '18:20', 0, 3, 30, 30, '', 0, 1, '', null, 1, 0);
insert into "SaleFlowsBak" ("TenantId", "MasterId", "ItemId", "ItemCode", "ItemName", "CategoryName", "Qty", "Price", "OriginalPrice",
  "Amount", "FlavorAddAmount", "OriginalFlavorAddAmount", "IngredientAmount", "DiscountType", "ItemSaleType") values
  (1001, 901, 0, '101', '可乐', '酒水', 2, 5, 5, 10, 0, 0, 0, 0, 0), (1001, 901, 0, '102', '米饭', '主食', 1, 0, 2, 0, 0, 0, 0, 5, 0),
  (1001, 902, 0, '101', '可乐', '酒水', -1, 5, 5, -5, 0, 0, 0, 0, 0), (1001, 903, 0, '103', '外卖套餐', '套餐', 1, 30, 30, 30, 0, 0, 0, 0, 0);
insert into "PayFlowsBak" ("TenantId", "MasterId", "RowNo", "PaymentId", "CurrencyId", "CurrencyRate", "PayFlag", "PayAmt", "PaymentName", "PayCode") values
  (1001, 901, 1, 901, 1, 1, 0, 10, '现金', 'CAS'), (1001, 902, 1, 901, 1, 1, 0, -5, '现金', 'CAS'),
  (1001, 903, 1, 902, 1, 1, 0, 29.5, '思迅pay微信支付', 'SXP_WX'), (1001, 903, 2, 904, 1, 1, 1, 0.5, '抹零', 'ML');
insert into "SavingFlows" ("TenantId", "BranchId", "MemberId", "OperId", "OperDate", "TransType", "PaymentId", "BillNo", "SavingAmount",
  "RealAmount", "RemainSavingAmount", "ClientType") values (1001, 1, 901, 901, current_date - 1 + time '15:00', 1, 901, 'S0001', 120, 100, 120, 0);
insert into "TransferShifts" ("Id", "TenantId", "BranchId", "OperId", "OperDate", "BeginTime", "EndTime", "IncomeAmount", "ScorePayAmount",
  "SavingPayAmount") values (901, 1001, 1, 901, current_date - 1 + time '22:00', current_date - 1, current_date, 134.5, 0, 0);
insert into "TransferShiftPaySums" ("MasterId", "PaymentName", "SaleAmt", "SavingAmt") values
  (901, '现金', 5, 100), (901, '思迅pay微信支付', 29.5, 0), (901, '小计', 34.5, 100);
insert into "SpecialOperLogs" ("TenantId", "BranchId", "LogType", "LogAction", "OperDate", "OperId", "OperCode", "MachineName", "BillType",
  "BillNo", "Message", "Version") values
  (1001, 1, 1, 0, current_date - 1 + time '11:40', 901, '1001', 'POS01', 0, 'B0001', '删除菜品 可乐', '1.0'),
  (1001, 1, 1, 0, current_date - 1 + time '18:10', 901, '1001', 'POS01', 0, 'B0003', '删除菜品 米饭', '1.0'),
  (1001, 1, 1, 1, current_date - 1 + time '11:45', 901, '1001', 'POS01', 0, 'B0002', '退单 B0001', '1.0'),
  (1001, 1, 1, 9, current_date - 1 + time '19:00', 901, '1001', 'POS01', 0, 'B0004', '免单', '1.0');
insert into "SaleMasters" ("Id", "TenantId", "BranchId", "OperId", "OperDate") values (901, 1001, 1, 901, current_date - 1 + time '11:30');
insert into "PayFlows" ("TenantId", "MasterId", "PaymentId", "PaymentName", "PayAmt") values (1001, 901, 901, '现金', 10);
insert into "SaleFlows" ("TenantId", "MasterId", "ItemId", "Price", "Qty", "Amount") values (1001, 901, 0, 5, 2, 10);
insert into "Settings" ("TenantId", "BranchId", "Code", "Value") values (1001, 0, 'EvmetorPayCode', 'M1001');
