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
-- 004 mobile-shop configuration and download: the POS tables these jobs share with 001 (definitions as on branch
-- issue13, "if not exists" so that both blocks can stand) and the columns they lack (dt_modify: when a row last
-- changed, for the incremental download; a spec's own price; a branch's number and name), then the tables of
-- their own: the device a handheld bound to a branch, table ways, eat ways, tea fees, meal periods (ShiBie), material series,
-- queue types (as on branch issue12) and warehouses.
create table if not exists cybr_sys_operator (vch_operid varchar(20) primary key, vch_operator varchar(40), vch_password varchar(100),
    ch_modify_transprice varchar(1), ch_modify_stockprice varchar(1), disp_material_price_flag varchar(1),
    disp_inprice_flag varchar(1), display_trans_price varchar(1));
create table if not exists cybr_sys_emp (vch_empno varchar(20) primary key, vch_empname varchar(40), ch_state varchar(1) default 'Y');
create table if not exists cybr_sys_oper_purview (vch_operid varchar(20), ch_purviewno varchar(10), ch_detailflag varchar(1));
create table if not exists cybr_bt_table_area (ch_areano varchar(10) primary key, vch_areaname varchar(40));
create table if not exists cybr_bt_table_type (ch_typeno varchar(10) primary key, vch_typename varchar(40), vch_picname varchar(100));
create table if not exists cybr_bt_table (int_id serial, ch_tableno varchar(10) primary key, vch_tablename varchar(40),
    ch_temp varchar(1) default 'N', ch_typeno varchar(10), ch_areano varchar(10), int_person integer default 0,
    ch_billno varchar(20), ch_lockflag varchar(1) default 'N', ch_state varchar(1) default 'N', dt_opertime timestamp,
    ch_kind varchar(1), ch_wayno varchar(10), ch_lockman varchar(20), ch_stopflag varchar(1) default 'N',
    vch_banquettypeno varchar(10));
create table if not exists cybr_bt_dish_series (ch_seriesno varchar(10) primary key, vch_seriesname varchar(40));
create table if not exists cybr_bt_dish_type (ch_typeno varchar(10) primary key, vch_typename varchar(40), ch_seriesno varchar(10));
create table if not exists cybr_bt_dish_unit (ch_unitno varchar(10) primary key, vch_unitname varchar(20));
create table if not exists cybr_bt_dish (ch_dishno varchar(20) primary key, vch_dishname varchar(60), vch_spell varchar(20),
    vch_dcb_code varchar(10), ch_seriesno varchar(10), ch_typeno varchar(10), ch_unitno varchar(10),
    num_price1 numeric(12,2) default 0, ch_electscale varchar(1) default 'N', ch_suitflag varchar(1) default 'N',
    ch_curflag varchar(1) default 'N', vch_spec varchar(40), ch_stopflag varchar(1) default 'N',
    ch_downflag varchar(1) default 'Y');
create table if not exists cybr_bt_dish_spec (ch_dishno varchar(20), vch_spec varchar(40));
create table if not exists cybr_bt_dish_suit (ch_suitno varchar(20), ch_dishno varchar(20), num_price_add numeric(12,2) default 0,
    ch_default varchar(1) default 'Y', num_num numeric(12,2) default 1, int_suititem integer default 1);
create table if not exists cybr_cp_dish_memo (ch_memono varchar(10), vch_memo varchar(40), num_price numeric(12,2) default 0,
    ch_dishno varchar(20));
create table if not exists cybr_cp_project (int_id serial primary key, vch_name varchar(40));
alter table cybr_bt_table_type add column if not exists dt_modify timestamp default now();
alter table cybr_bt_table add column if not exists dt_modify timestamp default now();
alter table cybr_bt_dish_type add column if not exists dt_modify timestamp default now();
alter table cybr_bt_dish add column if not exists dt_modify timestamp default now();
alter table cybr_bt_dish_spec add column if not exists num_price numeric(12,2);
alter table t_hq_branch_info add column if not exists ch_branchno varchar(20), add column if not exists vch_company varchar(100);
create table t_mobile_device (vch_deviceno varchar(60) primary key, ch_branchno varchar(20), vch_operid varchar(20),
    dt_bind timestamp default now());
create table cybr_bt_table_way (ch_wayno varchar(10) primary key, vch_wayname varchar(40));
create table cybr_bt_eatway (ch_dishno varchar(20), ch_eatwayno varchar(10), vch_eatwayname varchar(40),
    num_price_add numeric(12,2) default 0, primary key (ch_dishno, ch_eatwayno));
create table cybr_bt_teafee (ch_teano varchar(10) primary key, vch_teaname varchar(40), num_price numeric(12,2) default 0,
    ch_mode varchar(1) default 'P');
create table cybr_bt_shibie (ch_shibieno varchar(10) primary key, vch_shibiename varchar(40), vch_begin varchar(5),
    vch_end varchar(5));
create table cybr_bt_material_series (ch_seriesno varchar(10) primary key, vch_seriesname varchar(40));
create table if not exists cybr_bt_queue_type (ch_typeno varchar(10) primary key, vch_typename varchar(40), int_minperson integer,
    int_maxperson integer);
create table cybr_bt_warehouse (ch_storeno varchar(10) primary key, vch_storename varchar(40), ch_default varchar(1) default 'N');
