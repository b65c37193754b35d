-- The example's store (tenant 1001, branch 1) for the back-office jobs: its operator, categories, units, areas and
-- tables, a material, a member category and yesterday's sales. Run on the cloud database before `StoreServicesExample backoffice`.
insert into "Branchs" ("Id", "TenantId", "Name") values (1, 1001, '总店');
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
insert into "SaleMastersBak" ("Id", "TenantId", "BranchId", "BillNo", "OperId", "OperDate", "SaleWay") values
  (901, 1001, 1, 'B0001', 901, localtimestamp - interval '1 day', 0), (902, 1001, 1, 'B0002', 901, localtimestamp - interval '1 day', 1);
insert into "SaleFlowsBak" ("TenantId", "MasterId", "ItemId", "ItemCode", "ItemName", "CategoryName", "Qty", "Price", "OriginalPrice",
  "Amount", "FlavorAddAmount", "IngredientAmount", "DiscountType", "ItemSaleType") values
  (1001, 901, 0, '101', '可乐', '酒水', 2, 5, 5, 10, 0, 0, 0, 0), (1001, 901, 0, '102', '米饭', '主食', 1, 0, 2, 0, 0, 0, 5, 0),
  (1001, 902, 0, '101', '可乐', '酒水', -1, 5, 5, -5, 0, 0, 0, 0);
