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

-- 001 PRIVATO: the POS tables the handheld module reads and writes (tables, bills, dishes, operators, parameters;
-- also cybr_sys_parameter above).
alter table cybr_sys_parameter add column if not exists vch_explain varchar(200), add column if not exists vch_type varchar(20);
create table cybr_sys_operator (vch_operid varchar(20) primary key, vch_operator varchar(40), vch_password varchar(100),
    ch_modify_transprice varchar(1), ch_modify_stockprice varchar(1), disp_material_price_flag varchar(1),
    disp_inprice_flag varchar(1), display_trans_price varchar(1));
create table cybr_sys_emp (vch_empno varchar(20) primary key, vch_empname varchar(40), ch_state varchar(1) default 'Y');
create table cybr_sys_oper_purview (vch_operid varchar(20), ch_purviewno varchar(10), ch_detailflag varchar(1));
create table cybr_bt_table_area (ch_areano varchar(10) primary key, vch_areaname varchar(40));
create table cybr_bt_table_type (ch_typeno varchar(10) primary key, vch_typename varchar(40), vch_picname varchar(100));
create table cybr_bt_table (int_id serial, ch_tableno varchar(10) primary key, vch_tablename varchar(40),
    ch_temp varchar(1) default 'N', ch_typeno varchar(10), ch_areano varchar(10), int_person integer default 0,
    ch_billno varchar(20), ch_lockflag varchar(1) default 'N', ch_state varchar(1) default 'N', dt_opertime timestamp,
    ch_kind varchar(1), ch_wayno varchar(10), ch_lockman varchar(20), ch_stopflag varchar(1) default 'N',
    vch_banquettypeno varchar(10));
create table cybr_u_master (ch_billno varchar(20) primary key, ch_state varchar(1) default '1', vch_cancel varchar(20),
    dt_cancel timestamp);
create table cybr_u_tmp_master (ch_billno varchar(20) primary key, int_flowno integer default 0);
create table cybr_u_tmp_table (ch_billno varchar(20), ch_tableno varchar(10), ch_state varchar(1) default '1',
    num_cost numeric(12,2) default 0, num_deposit numeric(12,2) default 0, int_person integer default 0,
    int_print integer default 0, ch_payno varchar(20), ch_wayno varchar(10), vch_memo varchar(100),
    ch_workno varchar(20), vch_cancel varchar(20), dt_cancel timestamp, primary key (ch_billno, ch_tableno));
create table cybr_u_table (ch_billno varchar(20), ch_tableno varchar(10));
create table cybr_bt_dish_series (ch_seriesno varchar(10) primary key, vch_seriesname varchar(40));
create table cybr_bt_dish_type (ch_typeno varchar(10) primary key, vch_typename varchar(40), ch_seriesno varchar(10));
create table cybr_bt_dish_unit (ch_unitno varchar(10) primary key, vch_unitname varchar(20));
create table cybr_bt_dish (ch_dishno varchar(20) primary key, vch_dishname varchar(60), vch_spell varchar(20),
    vch_dcb_code varchar(10), ch_seriesno varchar(10), ch_typeno varchar(10), ch_unitno varchar(10),
    num_price1 numeric(12,2) default 0, ch_electscale varchar(1) default 'N', ch_suitflag varchar(1) default 'N',
    ch_curflag varchar(1) default 'N', vch_spec varchar(40), ch_stopflag varchar(1) default 'N',
    ch_downflag varchar(1) default 'Y');
create table cybr_bt_dish_self (ch_dishno varchar(20) primary key);
create table cybr_bt_dish_spec (ch_dishno varchar(20), vch_spec varchar(40));
create table cybr_bt_dish_suit (ch_suitno varchar(20), ch_dishno varchar(20), num_price_add numeric(12,2) default 0,
    ch_default varchar(1) default 'Y', num_num numeric(12,2) default 1, int_suititem integer default 1);
create table cybr_cp_dish_memo (ch_memono varchar(10), vch_memo varchar(40), num_price numeric(12,2) default 0,
    ch_dishno varchar(20));
create table cybr_cp_project (int_id serial primary key, vch_name varchar(40));
create table cybr_bt_reason (int_flowid serial primary key, vch_reason varchar(60), vch_type varchar(20));
create table cybr_u_tmp_orderdish (int_flowid bigserial primary key, ch_billno varchar(20), ch_tableno varchar(10),
    int_id integer default 0, ch_dishno varchar(20), vch_spec varchar(40), num_num numeric(12,2) default 0,
    num_back numeric(12,2) default 0, num_price numeric(12,2) default 0, num_price_org numeric(12,2) default 0,
    num_price_add numeric(12,2) default 0, int_discount integer default 100, vch_memberno varchar(20),
    ch_consult varchar(1), ch_suitflag varchar(1) default 'N', ch_suitno varchar(20), ch_specialflag varchar(1) default 'N',
    ch_faviurable varchar(1), ch_presentflag varchar(1) default 'N', ch_hungflag varchar(1), vch_operid varchar(20),
    dt_operdate timestamp default now(), vch_computer varchar(20), ch_payno varchar(20), wirless_no varchar(10),
    vch_orspe varchar(100), ch_ordishno varchar(20), ch_saveflag varchar(1), ch_alreadypay varchar(1),
    parent_flowid integer, ch_upflag varchar(1), int_suititem integer, num_price_add_suit numeric(12,2) default 0,
    ch_dishflag varchar(1), vch_table_print varchar(40), ch_hand varchar(1), ch_orderstate varchar(1),
    dt_orderdate timestamp, vch_chktext varchar(100), num_amount numeric(12,2) default 0, ch_specialflag_m varchar(1),
    ch_mcountflag varchar(1), num_mcount numeric(12,2) default 0, ch_allowanceflag varchar(1), ch_allowanceno varchar(20),
    num_allowance numeric(12,2) default 0, int_oldid integer default 0, num_changamt numeric(12,2) default 0,
    num_price_org1 numeric(12,2), ch_pageflag varchar(1), vch_reason varchar(60), ch_kitchenprintflag varchar(1),
    int_hasten integer default 0, ch_outflag varchar(1) default 'N');
create table cybr_u_orderdish_memo (ch_billno varchar(20), ch_tableno varchar(10), int_id integer, int_pm_id integer,
    ch_type varchar(1), ch_no varchar(10), vch_print_memo varchar(100), num_num numeric(12,2), num_price numeric(12,2));
create table cybr_bt_dish_warn (ch_dishno varchar(20) primary key, num_num numeric(12,2) default 0);
