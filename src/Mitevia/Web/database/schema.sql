-- Mitevia database: the SQLite schema and seed script.
-- The start script and the tests run `sqlite3 data.mdb < schema.sql` on an empty file to make
-- the database that the accessPath setting names (~/Web/database/data.mdb). The code opens that
-- file through the System.Data.OleDb stand-in, which hands its SQL on to SQLite.
--
-- Types follow what the code reads back through Mono.Data.Sqlite:
--   INTEGER      numbers the code compares as text "0"/"1"/"2" (ToString() == "1"), ids, flags
--                written as 1/0 (bd_stype.see, template.sel, config.look, info.cc, ...);
--   BIT          yes/no fields read as Boolean ("True"/"False"): Definitons.Required only;
--   DATETIME     dates, read back as DateTime; stored as 'yyyy-MM-dd HH:mm:ss' text;
--   NUMERIC      money;
--   TEXT/VARCHAR text; columns read unconditionally get '' defaults instead of NULL.
-- Where the code reads by position, the column order below is fixed (see the notes on
-- config and info).

PRAGMA encoding = 'UTF-8';

BEGIN TRANSACTION;

-- Administrators. Data_User.cs (CheckUser, AddUser, IsExistUser, UpdateUser, DeleteUser,
-- ViewAllUser, GetOneUser, GetOlePassWord, ChangePssWord, GetVisitList), admin/add_admin.aspx.cs.
-- pass: uppercase MD5 hex from FormsAuthentication.HashPasswordForStoringInConfigFile(pwd,"MD5").
-- Visits: comma-separated right ids "0".."9" (Buss_User.VisitList, BasePage.IsVisitCurrentPage).
CREATE TABLE admin (
    id      INTEGER PRIMARY KEY AUTOINCREMENT,
    admin   VARCHAR(50) NOT NULL DEFAULT '',
    pass    VARCHAR(50) NOT NULL DEFAULT '',
    Visits  VARCHAR(50) NOT NULL DEFAULT ''
);

-- Payment settings. Buss_Config.cs, admin/Config.aspx.cs, Template/index.aspx.cs (GetConfig fills
-- the visitor's payment drop-down), the pay pages (GetOneConfig by jk).
-- Column order is fixed: admin/Config.aspx.cs reads Rows[0][6] of the '货到付款' row with
-- int.Parse, so index 6 must be look, and it must have a default because
-- Buss_Config.insertconfig inserts a row with jk only.
CREATE TABLE config (
    id            INTEGER PRIMARY KEY AUTOINCREMENT,   -- 0
    jk            VARCHAR(50)  NOT NULL DEFAULT '',    -- 1 gateway name, looked up by exact text
    merchant_id   VARCHAR(100) NOT NULL DEFAULT '',    -- 2
    merchant_key  VARCHAR(255) NOT NULL DEFAULT '',    -- 3
    seller_email  VARCHAR(100) NOT NULL DEFAULT '',    -- 4 Alipay only
    px            INTEGER      NOT NULL DEFAULT 0,     -- 5 order in the settings list
    look          INTEGER      NOT NULL DEFAULT 0,     -- 6 1 = offered to visitors
    [user]        VARCHAR(100) NOT NULL DEFAULT '',    -- 7 PayPal account
    vendor        VARCHAR(50)  NOT NULL DEFAULT '',    -- 8 PayPal currencies, e.g. 'CNY,USD'
    partner       VARCHAR(100) NOT NULL DEFAULT '',    -- 9
    [password]    VARCHAR(100) NOT NULL DEFAULT ''     -- 10
);

-- Order form categories. Data_FormType.cs, Buss_FormType.cs (GetOneFormTypeId),
-- Data_template.cs (getSeletetemplate_id), admin/Add_FormType.aspx.cs, Template/index.aspx.cs,
-- Template/Template1/open.aspx.cs, the pay pages, admin/FeedBack_Record.aspx.cs,
-- admin/feedBackState.aspx.cs.
-- advshow/see/ad_view/fj are written as 1/0 and compared with ToString() == "1": INTEGER.
-- template_id 0 means the default template (the one with template.sel = 1).
-- Add_FormType passes its arguments so that url holds "aa" and template_id the chosen template.
CREATE TABLE bd_stype (
    id           INTEGER PRIMARY KEY AUTOINCREMENT,
    name         VARCHAR(50)  NOT NULL DEFAULT '',
    title        VARCHAR(50)  NOT NULL DEFAULT '',
    body         TEXT         NOT NULL DEFAULT '',
    zt           VARCHAR(50)  NOT NULL DEFAULT '',
    jg           VARCHAR(50)  NOT NULL DEFAULT '',     -- price, as text ('' = no payment)
    advshow      INTEGER      NOT NULL DEFAULT 0,      -- 1 = online payment
    see          INTEGER      NOT NULL DEFAULT 1,      -- 1 = listed for visitors
    url          VARCHAR(255) NOT NULL DEFAULT '',
    ad_view      INTEGER      NOT NULL DEFAULT 0,
    ad           TEXT         NOT NULL DEFAULT '',     -- editor HTML shown on open.aspx
    fj           INTEGER      NOT NULL DEFAULT 0,      -- 1 = file upload allowed
    px           INTEGER      NOT NULL DEFAULT 0,
    template_id  INTEGER      NOT NULL DEFAULT 0
);

-- Form fields of a category (bid = bd_stype.id). Data_Form.cs, admin/Form.aspx.cs,
-- admin/FeedBack.aspx.cs, admin/FeedBack_Edit.aspx.cs, Template/index.aspx.cs.
-- Type: 't' text, 'm' multi-line, 'r' radio, 'c' check boxes, 'l' drop-down, 'shortTime' date.
-- Required is a yes/no field: Template/index.aspx.cs compares the bound cell with "True".
-- The short Data_Form.AddForm overload (types r/c/l) writes none of height, width, gaoji,
-- tmaxlength, kq, px: they take the defaults here. kq must not be NULL because the order form
-- turns it into an SQL number (Buss_Records.AddRecords); gaoji is the validation kind
-- (0 none, 1 number, 2 email, 3 ID card, 4 date); kq 1/2 marks the name/product fields the pay
-- pages show.
CREATE TABLE Definitons (
    id          INTEGER PRIMARY KEY AUTOINCREMENT,
    Label       VARCHAR(50)  NOT NULL DEFAULT '',
    Type        VARCHAR(50)  NOT NULL DEFAULT '',
    Required    BIT          NOT NULL DEFAULT 0,
    FieldName   VARCHAR(50)  NOT NULL DEFAULT '',
    height      INTEGER      DEFAULT 0,
    width       INTEGER      DEFAULT 0,
    Labe2       VARCHAR(50)  NOT NULL DEFAULT '',
    gaoji       INTEGER      DEFAULT 0,
    tmaxlength  INTEGER      DEFAULT 0,
    kq          INTEGER      DEFAULT 0,
    bid         INTEGER      NOT NULL DEFAULT 0,
    px          INTEGER      DEFAULT 0
);

-- Options of a radio/check/drop-down field. Data_Form.cs, admin/add_FormList.aspx.cs,
-- admin/Form.aspx.cs, admin/FeedBack_Edit.aspx.cs, Template/index.aspx.cs.
-- Linked to Definitons by FieldName: the pages store and look up the field's Definitons.id
-- (as text) here; Data_Form.UpdateForm renames by Definitons.FieldName.
CREATE TABLE Lists (
    id         INTEGER PRIMARY KEY AUTOINCREMENT,
    FieldName  VARCHAR(50)  NOT NULL DEFAULT '',
    [Value]    VARCHAR(50)  NOT NULL DEFAULT '',
    Label      VARCHAR(50)  NOT NULL DEFAULT ''
);

-- Orders. Data_Records.cs, Data_Form.getInfo, Buss_Records.DeleteInfo, admin/FeedBack.aspx.cs
-- (paged list via Data_FormType.DataTablePageSplit, date range on riqi), admin/FeedBack_Record,
-- admin/feedBackState, admin/FeedBack_Edit, pay/kq/receive.aspx.cs (UpdatePay),
-- 001 IosUpdate (ALTER COLUMN upload Memo).
-- name is the order number text (Template/index GetRecNum); bid = bd_stype.id.
-- Column order is fixed: admin/FeedBack_Record.aspx.cs reads GetInt32(8) = v_result and
-- GetString(9) = jk on every order, so both are NOT NULL with defaults.
-- riqi is not written by the inserts: it defaults to the local time of the insert.
-- cc is always inserted as 1 and listed with cc=1; view is set to 1 when the order is opened.
CREATE TABLE info (
    id         INTEGER PRIMARY KEY AUTOINCREMENT,                       -- 0
    name       VARCHAR(50)  NOT NULL DEFAULT '',                        -- 1
    bid        INTEGER      NOT NULL DEFAULT 0,                         -- 2
    upload     VARCHAR(50)  NOT NULL DEFAULT '',                        -- 3 uploaded file name; IosUpdate makes it Memo
    riqi       DATETIME     NOT NULL DEFAULT (datetime('now','localtime')), -- 4
    cc         INTEGER      NOT NULL DEFAULT 1,                         -- 5
    [view]     INTEGER      NOT NULL DEFAULT 0,                         -- 6 1 = read by an admin
    amount     NUMERIC      DEFAULT 0,                                  -- 7 paid amount
    v_result   INTEGER      NOT NULL DEFAULT 0,                         -- 8 1 = paid
    jk         VARCHAR(50)  NOT NULL DEFAULT '',                        -- 9 payment way
    zfrq       DATETIME,                                                -- 10 payment date
    goodState  VARCHAR(50)  NOT NULL DEFAULT ''                         -- 11 order state text
);

-- Field values of an order. Data_Records.cs, Buss_Records.cs (AddRecords, DeleteInfo),
-- admin/FeedBack.aspx.cs, admin/FeedBack_Record, admin/feedBackState, admin/FeedBack_Edit,
-- the pay pages (kq 1 = name field, 2 = product field).
-- bid holds the order's name (info.name, text); name is the field's label; cid = info.id.
CREATE TABLE records (
    id      INTEGER PRIMARY KEY AUTOINCREMENT,
    record  TEXT         NOT NULL DEFAULT '',
    name    VARCHAR(50)  NOT NULL DEFAULT '',
    bid     VARCHAR(50)  NOT NULL DEFAULT '',
    kq      INTEGER      NOT NULL DEFAULT 0,
    cid     INTEGER      NOT NULL DEFAULT 0
);

-- Templates. Data_template.cs, admin/Template.aspx.cs, admin/AddTemplate.aspx.cs,
-- admin/Add_FormType.aspx.cs, the site folder's index.aspx.cs and open.aspx.cs, and Template/index.aspx.cs (Folder, Name).
-- sel is compared with ToString() == "1" and filtered with sel<>1, so it is an INTEGER that is
-- never NULL (AddTemplate does not write it).
CREATE TABLE template (
    id      INTEGER PRIMARY KEY AUTOINCREMENT,
    name    VARCHAR(50) NOT NULL DEFAULT '',
    folder  VARCHAR(50) NOT NULL DEFAULT '',
    sel     INTEGER     NOT NULL DEFAULT 0
);

-- Licence code. Data_template.cs (GetShqCode, UpdateShqCode): one row.
CREATE TABLE shouquan (
    id    INTEGER PRIMARY KEY AUTOINCREMENT,
    code  VARCHAR(50) NOT NULL DEFAULT ''
);

-- IP of each order. Data_IpRecords.cs (Add_IpRecords, Get_IP; Get_IpRecords has no caller),
-- admin/FeedBack.aspx.cs. Iid = info.id.
CREATE TABLE db_ip (
    ID       INTEGER PRIMARY KEY AUTOINCREMENT,
    Iid      INTEGER      NOT NULL DEFAULT 0,
    Ip       VARCHAR(50)  NOT NULL DEFAULT '',
    AddTime  VARCHAR(50)  NOT NULL DEFAULT ''          -- DateTime.Now.ToString(), kept as written
);

-- Source products for ShopProductSync.ImportProducts (src/DataAccess/ShopProductSync.cs).
-- Prices are converted with Convert.ToDecimal/ToDouble, so they are never NULL.
CREATE TABLE content (
    id               INTEGER PRIMARY KEY AUTOINCREMENT,
    shopxpptname     VARCHAR(255) NOT NULL DEFAULT '',
    zhuang           VARCHAR(255) NOT NULL DEFAULT '',
    isbn             VARCHAR(255) NOT NULL DEFAULT '',
    shopxpptcontent  TEXT         NOT NULL DEFAULT '',
    shichangjia      NUMERIC      NOT NULL DEFAULT 0,   -- market price
    shopxphyjia      NUMERIC      NOT NULL DEFAULT 0,   -- member price
    shopxpvjia       NUMERIC      NOT NULL DEFAULT 0,
    kucun            INTEGER      NOT NULL DEFAULT 0,
    dazhe            REAL         NOT NULL DEFAULT 0,
    shopxpse_id      INTEGER      NOT NULL DEFAULT 0,
    shopxpbe_id      INTEGER      NOT NULL DEFAULT 0,
    upfilepic        VARCHAR(255) NOT NULL DEFAULT '',
    bh               VARCHAR(50)  NOT NULL DEFAULT ''
);

-- Target products for ShopProductSync.ImportProducts and ApplyDiscount.
CREATE TABLE shopxp_product (
    id               INTEGER PRIMARY KEY AUTOINCREMENT,
    shopxpptname     VARCHAR(255) NOT NULL DEFAULT '',
    zhuang           VARCHAR(255) NOT NULL DEFAULT '',
    isbn             VARCHAR(255) NOT NULL DEFAULT '',
    shopxpptcontent  TEXT         NOT NULL DEFAULT '',
    shichangjia      NUMERIC      NOT NULL DEFAULT 0,
    shopxphyjia      NUMERIC      NOT NULL DEFAULT 0,
    shopxpvjia       NUMERIC      NOT NULL DEFAULT 0,
    kucun            INTEGER      NOT NULL DEFAULT 0,
    dazhe            REAL         NOT NULL DEFAULT 0,   -- discount, in tenths then scaled by 0.1
    shopxpse_id      INTEGER      NOT NULL DEFAULT 0,
    shopxpbe_id      INTEGER      NOT NULL DEFAULT 0,
    upfilepic        VARCHAR(255) NOT NULL DEFAULT '',
    p1               VARCHAR(255) NOT NULL DEFAULT '',
    p2               VARCHAR(255) NOT NULL DEFAULT '',
    p3               VARCHAR(255) NOT NULL DEFAULT '',
    p4               VARCHAR(255) NOT NULL DEFAULT '',
    bh               VARCHAR(50)  NOT NULL DEFAULT '',
    productdanwei    VARCHAR(50)  NOT NULL DEFAULT '',
    mch              VARCHAR(50)  NOT NULL DEFAULT '',
    pp               VARCHAR(50)  NOT NULL DEFAULT '',
    jj               VARCHAR(50)  NOT NULL DEFAULT '',
    jg               VARCHAR(50)  NOT NULL DEFAULT '',
    zl               VARCHAR(50)  NOT NULL DEFAULT '',
    isbn1            VARCHAR(50)  NOT NULL DEFAULT '',
    tp               VARCHAR(50)  NOT NULL DEFAULT '',
    nr               VARCHAR(50)  NOT NULL DEFAULT '',
    prosize          VARCHAR(50)  NOT NULL DEFAULT '',
    procolor         VARCHAR(50)  NOT NULL DEFAULT '',
    bh1              VARCHAR(50)  NOT NULL DEFAULT ''
);

-- ---------------------------------------------------------------------------------------------
-- Seed
-- ---------------------------------------------------------------------------------------------

-- Administrator admin / admin with every right (0 orders view ... 9 administrators).
INSERT INTO admin (admin, pass, Visits)
VALUES ('admin', '21232F297A57A5A743894A0E4A801FC3', '0,1,2,3,4,5,6,7,8,9');

-- The default template: Template/default/, selected. Categories with template_id 0 use it.
INSERT INTO template (name, folder, sel) VALUES ('default.css', 'default', 1);

-- No licence code.
INSERT INTO shouquan (code) VALUES ('');

-- Payment ways, by the exact names the code looks up:
--   '支付宝' (Config.aspx, pay/alipay), '快钱支付' / '网银在线' / '财付通' (Config.aspx list via
--   GetConfigInfo, pay/kq, pay/chinabank, pay/tenpay), 'paypal' (Config.aspx, and the order form
--   sends payOption 'paypal' to pay/paypals), '货到付款' (cash on delivery; Config.aspx getLook).
-- Only cash on delivery is offered at first: the gateways need the merchant's id and key,
-- entered in admin/Config.aspx, which also switches them on. At least one row must have look=1,
-- because the order form reads ddlJk.SelectedItem on every submit.
INSERT INTO config (jk, merchant_id, merchant_key, seller_email, px, look, [user], vendor, partner, [password])
VALUES ('支付宝',   '', '', '', 1, 0, '', '', '', '');
INSERT INTO config (jk, merchant_id, merchant_key, seller_email, px, look, [user], vendor, partner, [password])
VALUES ('快钱支付', '', '', '', 2, 0, '', '', '', '');
INSERT INTO config (jk, merchant_id, merchant_key, seller_email, px, look, [user], vendor, partner, [password])
VALUES ('网银在线', '', '', '', 3, 0, '', '', '', '');
INSERT INTO config (jk, merchant_id, merchant_key, seller_email, px, look, [user], vendor, partner, [password])
VALUES ('财付通',   '', '', '', 4, 0, '', '', '', '');
INSERT INTO config (jk, merchant_id, merchant_key, seller_email, px, look, [user], vendor, partner, [password])
VALUES ('paypal',   '', '', '', 5, 0, '', '', '', '');
INSERT INTO config (jk, merchant_id, merchant_key, seller_email, px, look, [user], vendor, partner, [password])
VALUES ('货到付款', '', '', '', 6, 1, '', '', '', '');

COMMIT;
