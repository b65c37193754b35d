-- Example data of the PRIVATO example (after db/store.sql): a small store with two areas, six tables (A03 and A04
-- open), dishes in three series (01 and 02 downloadable to the handhelds), a package, cooking notes, return reasons,
-- operator 0001 (password 123, allowed to change and cancel tables) and the system operator 0000 (password 8888);
-- passwords as SIEncrypt.IsscyEncrypt stores them.
insert into cybr_sys_parameter (vch_parameter, vch_value, vch_explain, vch_type) values
    ('bl_system_password', 'cXRVJg==', '系统管理员密码', 'PRIVATO'),
    ('bill_query_mode', '0', '账单查询方式(0:显示菜品明细)', 'PRIVATO'),
    ('dcb_download_series_bl', '01,02', '点菜宝可下载大类', 'PRIVATO');
insert into cybr_sys_operator (vch_operid, vch_operator, vch_password) values ('0001', '张三', 'eH5e');
insert into cybr_sys_oper_purview values ('0001', '0704', 'Y'), ('0001', '0707', 'Y');
insert into cybr_sys_emp (vch_empno, vch_empname, ch_state) values ('0001', '张三', 'Y'), ('0002', '李四', 'N');
insert into cybr_bt_table_area values ('01', '大厅'), ('02', '包房');
insert into cybr_bt_table_type values ('01', '四人台', ''), ('02', '包厢', '');
insert into cybr_bt_table (ch_tableno, vch_tablename, ch_typeno, ch_areano, int_person, ch_billno, ch_state) values
    ('A01', '大厅1', '01', '01', 4, null, 'N'), ('A02', '大厅2', '01', '01', 4, null, 'N'),
    ('A03', '大厅3', '01', '01', 4, 'B0001', 'Y'), ('A04', '大厅4', '01', '01', 4, 'B0002', 'Y'),
    ('B01', '牡丹厅', '02', '02', 10, null, 'N'), ('B02', '芙蓉厅', '02', '02', 10, null, 'N');
insert into cybr_u_master (ch_billno) values ('B0001'), ('B0002');
insert into cybr_u_tmp_master (ch_billno, int_flowno) values ('B0001', 1), ('B0002', 2);
insert into cybr_u_tmp_table (ch_billno, ch_tableno, num_cost, int_person) values ('B0001', 'A03', 66, 3), ('B0002', 'A04', 0, 2);
insert into cybr_bt_dish_series values ('01', '热菜'), ('02', '凉菜'), ('03', '酒水');
insert into cybr_bt_dish_unit values ('01', '份'), ('02', '瓶');
insert into cybr_bt_dish (ch_dishno, vch_dishname, vch_spell, vch_dcb_code, ch_seriesno, ch_unitno, num_price1, ch_suitflag) values
    ('10001', '宫保鸡丁', 'GBJD', '101', '01', '01', 38, 'N'), ('10002', '麻婆豆腐', 'MPDF', '102', '01', '01', 28, 'N'),
    ('20001', '拍黄瓜', 'PHG', '201', '02', '01', 12, 'N'), ('30001', '啤酒', 'PJ', '301', '03', '02', 10, 'N'),
    ('90001', '双人套餐', 'SRTC', '91', '01', '01', 88, 'Y');
insert into cybr_bt_dish_suit (ch_suitno, ch_dishno, num_num, int_suititem) values ('90001', '10001', 1, 1), ('90001', '20001', 1, 2);
insert into cybr_bt_dish_self values ('10001');
insert into cybr_cp_dish_memo values ('001', '少辣', 0, '10001'), ('002', '不要葱', 0, '10002');
insert into cybr_bt_reason (vch_reason, vch_type) values ('上菜太慢', '退项原因'), ('菜品不满意', '退项原因');
insert into cybr_u_tmp_orderdish (ch_billno, ch_tableno, int_id, ch_dishno, num_num, num_price, vch_operid) values
    ('B0001', 'A03', 1, '10001', 1, 38, '0001'), ('B0001', 'A03', 2, '10002', 1, 28, '0001');
insert into cybr_bt_dish_warn values ('20001', 2);
