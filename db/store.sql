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

-- 008/009 WCT3 store helper: the helper's WCT3 account (wct3.accounts), the store's branch (Bootup modes 2/3) and
-- the dish price changes that DishPriceFlowEffect publishes when they come due.
CREATE SCHEMA IF NOT EXISTS wct3;
CREATE TABLE IF NOT EXISTS wct3.accounts (
    shopid varchar(50),
    username varchar(100),
    password varchar(200),
    phoneno varchar(20),
    endtime timestamp,
    authstate int NOT NULL DEFAULT 0
);
CREATE TABLE IF NOT EXISTS t_hq_branch_info (ch_branchno varchar(20));
ALTER TABLE t_hq_branch_info ADD COLUMN IF NOT EXISTS ch_branchno varchar(20);
ALTER TABLE t_hq_branch_info ADD COLUMN IF NOT EXISTS vch_company varchar(100);
CREATE TABLE IF NOT EXISTS cybr_bt_dish (ch_dishno varchar(20) PRIMARY KEY);
ALTER TABLE cybr_bt_dish ADD COLUMN IF NOT EXISTS vch_dishname varchar(100);
ALTER TABLE cybr_bt_dish ADD COLUMN IF NOT EXISTS num_price1 numeric(12,2);
CREATE TABLE IF NOT EXISTS t_wct_dish_price_flow (
    id serial PRIMARY KEY,
    ch_dishno varchar(20) NOT NULL,
    num_price1 numeric(12,2) NOT NULL,
    dt_effect timestamp NOT NULL,
    ch_state char(1) NOT NULL DEFAULT 'N'
);
-- Each dish takes the latest of its due, unapplied price changes; the due changes are then marked applied ('Y').
CREATE OR REPLACE FUNCTION pr_wct_dish_price_flow_effect() RETURNS void AS $$
    UPDATE cybr_bt_dish d SET num_price1 = f.num_price1
    FROM (SELECT DISTINCT ON (ch_dishno) ch_dishno, num_price1 FROM t_wct_dish_price_flow
          WHERE ch_state = 'N' AND dt_effect <= now() ORDER BY ch_dishno, dt_effect DESC, id DESC) f
    WHERE d.ch_dishno = f.ch_dishno;
    UPDATE t_wct_dish_price_flow SET ch_state = 'Y' WHERE ch_state = 'N' AND dt_effect <= now();
$$ LANGUAGE sql;
