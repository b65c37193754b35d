-- Store database (PostgreSQL; SQL Server in the product, reached through stubs/SqlServerStandIn by 008, 009,
-- 010 and 004, directly by 001). Only the tables and columns that the jobs use; the issues that reach a table
-- or a stored procedure (a PostgreSQL function of the same name) add it here.
create table cybr_sys_parameter (vch_parameter varchar(50) primary key, vch_value varchar(500));
create table t_hq_dish_mtq_use (id serial primary key, memo varchar(500));
create table t_sys_system (sys_var_id varchar(50) primary key, sys_var_name varchar(100), sys_var_value varchar(500),
  is_changed varchar(10), sys_var_desc varchar(200), sys_ver_flag varchar(10), sys_inited varchar(10), memo varchar(200),
  branch_no varchar(20));

-- 010 upgrade tool: the branch package versions that the upgrade helpers read (GetTradeVersions); also
-- cybr_sys_parameter and t_sys_system above. The branch's number and name are the mobile-shop branch list's.
create table t_hq_branch_info (vch_preupgrade_shopversion varchar(50), vch_shop_version varchar(50),
  vch_service_version varchar(50), vch_latest_packageversion varchar(50), IsAndroid varchar(10), ch_branchno varchar(20),
  vch_company varchar(100));

-- The POS tables that 001 (PRIVATO) and 004 (mobile shop) share: operators, employees, tables, dishes, bills.
-- dt_modify is when a row last changed, for the mobile shop's incremental download.
create table cybr_sys_operator (vch_operid varchar(20) primary key, vch_operator varchar(40), vch_password varchar(100),
    ch_modify_transprice varchar(1), ch_modify_stockprice varchar(1), disp_material_price_flag varchar(1),
    disp_inprice_flag varchar(1), display_trans_price varchar(1));
create table cybr_sys_emp (vch_empno varchar(20) primary key, vch_empname varchar(40), ch_state varchar(1) default 'Y');
create table cybr_sys_oper_purview (vch_operid varchar(20), ch_purviewno varchar(10), ch_detailflag varchar(1));
create table cybr_bt_table_area (ch_areano varchar(10) primary key, vch_areaname varchar(40));
create table cybr_bt_table_type (ch_typeno varchar(10) primary key, vch_typename varchar(40), vch_picname varchar(100), dt_modify timestamp default now());
create table cybr_bt_table (int_id serial, ch_tableno varchar(10) primary key, vch_tablename varchar(40),
    ch_temp varchar(1) default 'N', ch_typeno varchar(10), ch_areano varchar(10), int_person integer default 0,
    ch_billno varchar(20), ch_lockflag varchar(1) default 'N', ch_state varchar(1) default 'N', dt_opertime timestamp,
    ch_kind varchar(1), ch_wayno varchar(10), ch_lockman varchar(20), ch_stopflag varchar(1) default 'N',
    vch_banquettypeno varchar(10), dt_modify timestamp default now());
create table cybr_bt_dish_series (ch_seriesno varchar(10) primary key, vch_seriesname varchar(40));
create table cybr_bt_dish_type (ch_typeno varchar(10) primary key, vch_typename varchar(40), ch_seriesno varchar(10), dt_modify timestamp default now());
create table cybr_bt_dish_unit (ch_unitno varchar(10) primary key, vch_unitname varchar(20));
create table cybr_bt_dish (ch_dishno varchar(20) primary key, vch_dishname varchar(60), vch_spell varchar(20),
    vch_dcb_code varchar(10), ch_seriesno varchar(10), ch_typeno varchar(10), ch_unitno varchar(10),
    num_price1 numeric(12,2) default 0, ch_electscale varchar(1) default 'N', ch_suitflag varchar(1) default 'N',
    ch_curflag varchar(1) default 'N', vch_spec varchar(40), ch_stopflag varchar(1) default 'N',
    ch_downflag varchar(1) default 'Y', dt_modify timestamp default now());
create table cybr_bt_dish_spec (ch_dishno varchar(20), vch_spec varchar(40), num_price numeric(12,2));
create table cybr_bt_dish_suit (ch_suitno varchar(20), ch_dishno varchar(20), num_price_add numeric(12,2) default 0,
    ch_default varchar(1) default 'Y', num_num numeric(12,2) default 1, int_suititem integer default 1);
create table cybr_cp_dish_memo (ch_memono varchar(10), vch_memo varchar(40), num_price numeric(12,2) default 0,
    ch_dishno varchar(20));
create table cybr_cp_project (int_id serial primary key, vch_name varchar(40));
create table cybr_u_master (ch_billno varchar(20) primary key, ch_state varchar(1) default '1', vch_cancel varchar(20),
    dt_cancel timestamp, vch_operid varchar(20), dt_operdate timestamp default now());
create table cybr_u_tmp_master (ch_billno varchar(20) primary key, int_flowno integer default 0);
create table cybr_u_tmp_table (ch_billno varchar(20), ch_tableno varchar(10), ch_state varchar(1) default '1',
    num_cost numeric(12,2) default 0, num_deposit numeric(12,2) default 0, int_person integer default 0,
    int_print integer default 0, ch_payno varchar(20), ch_wayno varchar(10), vch_memo varchar(100),
    ch_workno varchar(20), vch_cancel varchar(20), dt_cancel timestamp, primary key (ch_billno, ch_tableno));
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
    num_price_org1 numeric(12,2), ch_pageflag varchar(1), vch_reason varchar(60), ch_kitchenprintflag varchar(1));

-- 004 mobile-shop configuration and download: the device a handheld bound to a branch, table ways, eat ways, tea
-- fees, meal periods (ShiBie), material series, queue types and warehouses.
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
create table cybr_bt_queue_type (ch_typeno varchar(10) primary key, vch_typename varchar(40), int_minperson integer,
    int_maxperson integer);
create table cybr_bt_warehouse (ch_storeno varchar(10) primary key, vch_storename varchar(40), ch_default varchar(1) default 'N');

-- 004 mobile-shop reports, queue, reservations: checkouts and their payments (reports, handover), handovers, queue
-- numbers, meal pickup, reservations (local and those the WCT3 helper brings in), the print tasks the POS print
-- service takes, and the queue procedures.
create table cybr_bt_paymode (ch_paymodeno varchar(10) primary key, vch_paymodename varchar(40), ch_cashflag varchar(1) default 'N');
create table cybr_u_checkout_master (ch_payno varchar(20) primary key, ch_billno varchar(20), ch_tableno varchar(10),
    int_person integer default 0, num_cost numeric(12,2) default 0, num_discount numeric(12,2) default 0,
    num_realamt numeric(12,2) default 0, vch_operid varchar(20), vch_computer varchar(40), dt_operdate timestamp default now(),
    ch_state varchar(1) default '1');
create table cybr_u_checkout_detail (int_flowid serial primary key, ch_payno varchar(20), ch_paymodeno varchar(10),
    num_realamount numeric(12,2) default 0);
create table cybr_u_handover (int_flowid serial primary key, vch_computer varchar(40), ch_type varchar(10), dt_begin timestamp,
    dt_end timestamp, int_bills integer, num_realamt numeric(12,2), num_cash numeric(12,2), num_inputcash numeric(12,2),
    vch_memo varchar(200), vch_data text);
create table cybr_u_queue (int_flowid serial primary key, ch_queueno varchar(10), ch_typeno varchar(10), int_person integer,
    vch_mobile varchar(20), vch_memberno varchar(20), vch_sxid varchar(40), ch_state varchar(1) default '0',
    int_callcount integer default 0, dt_calltime timestamp, ch_billno varchar(20), ch_tableno varchar(10),
    vch_operid varchar(20), dt_operdate timestamp default now());
create table cybr_u_pickup (ch_billno varchar(20), ch_tableno varchar(10), vch_getfoodno varchar(10),
    ch_state varchar(1) default '0', int_callcount integer default 0, dt_calltime timestamp, dt_pickup timestamp,
    dt_operdate timestamp default now());
create table cybr_u_reserve (ch_reserveno varchar(20) primary key, ch_tableno varchar(10), dt_resdate date,
    ch_shibie varchar(1), vch_city varchar(40), vch_name varchar(40), vch_phone varchar(20), int_person integer,
    dt_arrive timestamp, dt_save timestamp, dt_showinfo timestamp, vch_operid varchar(20), vch_memo varchar(200),
    vch_marketerid varchar(20), ch_state varchar(1) default '0', vch_reason varchar(100), ch_billno varchar(20),
    vch_wct3_resno varchar(40), dt_operdate timestamp default now());
create table cybr_u_print_task (int_flowid serial primary key, vch_type varchar(20), vch_content text,
    ch_state varchar(1) default '0', dt_operdate timestamp default now());
insert into cybr_sys_parameter (vch_parameter, vch_value) values ('reserve_dinner_hour', '15'), ('reserve_keep_minutes', '30');
create or replace function pr_wct_queue_send(sxid text, memberno text, mobile text, tabletype text, person int)
returns table (flag text, queueno text, message text) as $$
declare t varchar(10);
begin
  select q.ch_typeno into t from cybr_bt_queue_type q
   where case when coalesce(tabletype, '') = '' then person between q.int_minperson and q.int_maxperson else q.ch_typeno = tabletype end
   order by q.ch_typeno limit 1;
  if t is null or person <= 0 then
    return query select 'N'::text, ''::text, '没有适合该人数的排号类型'::text;
    return;
  end if;
  queueno := t || lpad((select count(*) + 1 from cybr_u_queue u where u.ch_typeno = t and u.dt_operdate >= current_date)::text, 3, '0');
  insert into cybr_u_queue (ch_queueno, ch_typeno, int_person, vch_mobile, vch_memberno, vch_sxid) values (queueno, t, person, mobile, memberno, sxid);
  return query select 'Y'::text, queueno, '排号成功'::text;
end $$ language plpgsql;
create or replace function pr_wct_queue_query(tabletype text, queueno text)
returns table (ch_queueno varchar, ch_typeno varchar, vch_typename varchar, int_person int, vch_mobile varchar,
    vch_memberno varchar, ch_state varchar, int_callcount int, int_wait bigint, dt_operdate timestamp) as $$
  select u.ch_queueno, u.ch_typeno, t.vch_typename, u.int_person, u.vch_mobile, u.vch_memberno, u.ch_state, u.int_callcount,
    (select count(*) from cybr_u_queue w where w.ch_typeno = u.ch_typeno and w.ch_state in ('0', '1')
       and w.dt_operdate >= current_date and w.int_flowid < u.int_flowid), u.dt_operdate
  from cybr_u_queue u left join cybr_bt_queue_type t on t.ch_typeno = u.ch_typeno
  where u.dt_operdate >= current_date and u.ch_state in ('0', '1')
    and (coalesce($1, '') = '' or u.ch_typeno = $1) and (coalesce($2, '') = '' or u.ch_queueno = $2)
  order by u.int_flowid
$$ language sql;

-- 001 PRIVATO: what the handheld module uses beyond the shared POS tables above: the parameters' explanation and
-- type, merged-table bills, recommended dishes, return reasons, cooking notes of the ordered dishes, rush count and
-- served flag of an ordered dish, and what is left of a sold-out dish.
alter table cybr_sys_parameter add column vch_explain varchar(200), add column vch_type varchar(20);
create table cybr_u_table (ch_billno varchar(20), ch_tableno varchar(10));
create table cybr_bt_dish_self (ch_dishno varchar(20) primary key);
create table cybr_bt_reason (int_flowid serial primary key, vch_reason varchar(60), vch_type varchar(20));
alter table cybr_u_tmp_orderdish add column int_hasten integer default 0, add column ch_outflag varchar(1) default 'N';
create table cybr_u_orderdish_memo (ch_billno varchar(20), ch_tableno varchar(10), int_id integer, int_pm_id integer,
    ch_type varchar(1), ch_no varchar(10), vch_print_memo varchar(100), num_num numeric(12,2), num_price numeric(12,2));
create table cybr_bt_dish_warn (ch_dishno varchar(20) primary key, num_num numeric(12,2) default 0);

-- 004 mobile-shop orders, payment, discounts, warnings: the operators' lowest discount, the sold-out list's hours,
-- warning count and spec (the 001 block's cybr_bt_dish_warn), members, discount projects, store vouchers, the pay
-- orders of the scan-code and member-card payments, the coupons a bill used and the guests' feedback.
alter table cybr_sys_operator add column int_discount_limit integer default 100;
alter table cybr_bt_dish_warn add column vch_spec varchar(40) default '', add column int_begin integer default 0,
    add column int_end integer default 24, add column num_warn_inform numeric(12,2) default 0, add column vch_operid varchar(20);
create table cybr_m_member (vch_memberno varchar(20) primary key, vch_name varchar(40), vch_tel varchar(20), vch_openid varchar(60),
    int_discount integer default 100, num_point numeric(12,2) default 0, ch_tempflag varchar(1) default '0', ch_state varchar(1) default '1');
create table cybr_bt_dis_project (ch_projectno varchar(10) primary key, vch_name varchar(40), int_discount integer, ch_typeno varchar(10));
create table cybr_u_voucher (ch_ticketno varchar(40) primary key, num_amount numeric(12,2), num_minamount numeric(12,2) default 0,
    dt_end timestamp, ch_state varchar(1) default '0');
create table cybr_u_pay_order (ch_payno varchar(20) primary key, ch_billno varchar(20), ch_tableno varchar(10), num_amount numeric(12,2),
    vch_sxid varchar(60), vch_phone varchar(20), vch_ticketno varchar(40), num_ticketamt numeric(12,2) default 0, vch_payway varchar(20),
    vch_paycode varchar(60), ch_state varchar(1) default '0', vch_operid varchar(20), dt_operdate timestamp default now());
create table cybr_u_bill_ticket (int_flowid serial primary key, ch_billno varchar(20), ch_tableno varchar(10), vch_type varchar(10),
    vch_code varchar(60), ch_dishno varchar(20), num_amount numeric(12,2) default 0, dt_operdate timestamp default now());
create table cybr_u_feedback (int_flowid serial primary key, ch_billno varchar(20), ch_tableno varchar(10), int_score integer,
    vch_content varchar(500), vch_phone varchar(20), dt_operdate timestamp default now());

-- 008/009 WCT3 store helper: the helper's WCT3 account (wct3.accounts), and the dish price changes that
-- DishPriceFlowEffect publishes when they come due; the branch of modes 2/3 is t_hq_branch_info's.
create schema wct3;
create table wct3.accounts (shopid varchar(50), username varchar(100), password varchar(200), phoneno varchar(20),
    endtime timestamp, authstate int not null default 0);
create table t_wct_dish_price_flow (id serial primary key, ch_dishno varchar(20) not null, num_price1 numeric(12,2) not null,
    dt_effect timestamp not null, ch_state char(1) not null default 'N');
-- Each dish takes the latest of its due, unapplied price changes; the due changes are then marked applied ('Y').
create or replace function pr_wct_dish_price_flow_effect() returns void as $$
    update cybr_bt_dish d set num_price1 = f.num_price1
    from (select distinct on (ch_dishno) ch_dishno, num_price1 from t_wct_dish_price_flow
          where ch_state = 'N' and dt_effect <= now() order by ch_dishno, dt_effect desc, id desc) f
    where d.ch_dishno = f.ch_dishno;
    update t_wct_dish_price_flow set ch_state = 'Y' where ch_state = 'N' and dt_effect <= now();
$$ language sql;

-- 009 WCT3 helper's shop services (ShopServicecs): the product and version the helper reports, the bill check of a
-- table's bill, the takeaway pickup addresses and the invoice data of a checkout.
create table t_wxsf_prod_ver (int_id serial primary key, vch_prodname varchar(40) not null, vch_version varchar(20) not null,
    vch_prodcode varchar(20) not null);
insert into t_wxsf_prod_ver (vch_prodname, vch_version, vch_prodcode) values ('食通天8', '8.0', 'issrestv8');
create table t_wm_fixed_address_qrcode (code varchar(20) primary key, address varchar(200), shortname varchar(40),
    ch_stopflag varchar(1) not null default 'N');
create or replace function pr_wxsf_get_prod_ver()
returns table (int_id int, vch_prodname varchar, vch_version varchar, vch_prodcode varchar) as $$
  select int_id, vch_prodname, vch_version, vch_prodcode from t_wxsf_prod_ver order by int_id
$$ language sql;
-- flag 0: the bill is open (at the table, when one is given); 1: it is closed; 2: there is no such bill.
create or replace function pr_wct_billcheck(tableno text, billno text) returns table (flag text, message text) as $$
  select case when t.ch_billno is null then '2' when t.ch_state = '1' then '0' else '1' end,
         case when t.ch_billno is null then '账单不存在' when t.ch_state = '1' then '账单未结' else '账单已结账' end
  from (select 1) one left join lateral (select * from cybr_u_tmp_table b where b.ch_billno = $2
        and (coalesce($1, '') = '' or b.ch_tableno = $1) order by b.ch_state desc limit 1) t on true
$$ language sql;
create or replace function pr_wct_add_wm_fixed_address(code text, address text, shortname text) returns void as $$
  insert into t_wm_fixed_address_qrcode (code, address, shortname) values ($1, $2, $3)
  on conflict (code) do update set address = excluded.address, shortname = excluded.shortname, ch_stopflag = 'N'
$$ language sql;
create or replace function pr_wct_stop_wm_fixed_address(code text, stopflag text) returns void as $$
  update t_wm_fixed_address_qrcode set ch_stopflag = $2 where t_wm_fixed_address_qrcode.code = $1
$$ language sql;
create or replace function pr_wct_get_invoice_parameter(payno text)
returns table (retcode text, message text, ch_payno varchar, ch_billno varchar, ch_tableno varchar, num_realamt numeric,
    dt_operdate timestamp) as $$
  select case when m.ch_payno is null then '0' else '1' end, case when m.ch_payno is null then '付款单不存在' else '' end,
         m.ch_payno, m.ch_billno, m.ch_tableno, m.num_realamt, m.dt_operdate
  from (select 1) one left join cybr_u_checkout_master m on m.ch_payno = $1 and m.ch_state = '1'
$$ language sql;

-- 009 WCT3 helper's member service: a member's WeChat sxid, stored-value balance (num_realamount of it paid in) and
-- when the member last changed (MemberCacheMgr reloads a member whose dt_update is newer than its cached one).
alter table cybr_m_member add column vch_sxid varchar(60), add column num_amount numeric(12,2) not null default 0,
    add column num_realamount numeric(12,2) not null default 0, add column dt_update timestamp not null default now();
