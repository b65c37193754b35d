-- 003 store services: the cloud-print tables beside yunx_store_devices (007 Models, written through Dapper.Contrib),
-- the WeChat operators bound to a store, and the branch names the printer lists show.
-- (One spelling per name in the database: yunx_store_orders.branchId is "BranchId" as in the other tables.)
-- yunx_store_devices is also made by the block above this one where that block has it; "if not exists" keeps one.
create table if not exists yunx_store_devices (
  "Id" bigserial primary key, created timestamp, "TenantId" bigint, p_no varchar(50), p_name varchar(100),
  "BranchId" int, statue int, copies int, voice int, mode int, voice_type int, kitchen_setting varchar(500),
  devices_type int, "Is_LablePrint" int, "LablePrintTmp" varchar(2000), branch_code varchar(50), "PageSize" varchar(20),
  receviving_mode int);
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
