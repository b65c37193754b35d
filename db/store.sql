-- 010 upgrade tool: the system parameters, system settings and branch package versions that the upgrade helpers read
-- and seed (Global.GetDataBaseVersion, GetWebPort, GetReadDataBaseConnStr, GetTradeVersions, GetBoss3RegGuid,
-- GetMobilePos3Regist, GetSystemParaVale, GetDownClientNum).
CREATE TABLE IF NOT EXISTS cybr_sys_parameter (
    vch_parameter varchar(50) PRIMARY KEY,
    vch_value varchar(500)
);
CREATE TABLE IF NOT EXISTS t_sys_system (
    sys_var_id varchar(50) PRIMARY KEY,
    sys_var_name varchar(100),
    sys_var_value varchar(500),
    is_changed varchar(10),
    sys_var_desc varchar(200),
    sys_ver_flag varchar(10),
    sys_inited varchar(10),
    memo varchar(200),
    branch_no varchar(20)
);
CREATE TABLE IF NOT EXISTS t_hq_branch_info (
    vch_preupgrade_shopversion varchar(50),
    vch_shop_version varchar(50),
    vch_service_version varchar(50),
    vch_latest_packageversion varchar(50),
    IsAndroid varchar(10)
);
