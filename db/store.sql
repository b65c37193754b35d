-- Store database (PostgreSQL; SQL Server in the product, reached through stubs/SqlServerStandIn by 008, 009,
-- 010 and 004, directly by 001). Only the tables and columns that the jobs use; the issues that reach a table
-- or a stored procedure (a PostgreSQL function of the same name) add it here.
create table cybr_sys_parameter (vch_parameter varchar(50) primary key, vch_value varchar(500));
create table t_hq_dish_mtq_use (id serial primary key, memo varchar(500));
create table t_sys_system (sys_var_id varchar(50) primary key, sys_var_name varchar(100), sys_var_value varchar(500),
  is_changed varchar(10), sys_var_desc varchar(200), sys_ver_flag varchar(10), sys_inited varchar(10), memo varchar(200),
  branch_no varchar(20));

-- 010 upgrade tool: the branch package versions that the upgrade helpers read (GetTradeVersions); also
-- cybr_sys_parameter and t_sys_system above.
create table t_hq_branch_info (vch_preupgrade_shopversion varchar(50), vch_shop_version varchar(50),
  vch_service_version varchar(50), vch_latest_packageversion varchar(50), IsAndroid varchar(10));
