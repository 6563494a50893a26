-- The per-user cache (key "MicroTaxU"): every table the client's DALs read or write, columns as their SQL names them.
CREATE TABLE IF NOT EXISTS AppHintLog (userId TEXT, channelId INTEGER, isNew INTEGER);
CREATE TABLE IF NOT EXISTS APPSTORE (userId TEXT, id INTEGER, category INTEGER, icon TEXT, name TEXT, discription TEXT, objLink TEXT, appLink TEXT, size INTEGER, version TEXT, updateTime DATETIME, downloadCount INTEGER, rate INTEGER, level INTEGER);
CREATE TABLE IF NOT EXISTS AdvertisementPage (UserId TEXT, id INTEGER, description TEXT, type INTEGER, url TEXT, sequence INTEGER, keepTime INTEGER, createTime DATETIME, expireTime DATETIME, flag INTEGER, link TEXT, serverId INTEGER, jumpObjId INTEGER);
CREATE TABLE IF NOT EXISTS AdvertisementInfo (UserId TEXT, id INTEGER, description TEXT, link TEXT, text TEXT, picture TEXT, type INTEGER, updateTime DATETIME, position INTEGER);
CREATE TABLE IF NOT EXISTS Channel (userId TEXT, id INTEGER, iconName TEXT, isMax INTEGER, title TEXT, isVisible BOOLEAN, sequence INTEGER, sidebarMode INTEGER, targetURL TEXT, parameters TEXT, isNewest BOOLEAN);
CREATE TABLE IF NOT EXISTS CustomerServiceInfo (UserId TEXT, qqAccount TEXT, BusinessType TEXT, Name TEXT);
CREATE TABLE IF NOT EXISTS INSTANT_MSG (id INTEGER, UserId TEXT, msgType INTEGER, sender TEXT, sendTime DATETIME, isRead INTEGER, content TEXT, size TEXT, richFileName TEXT);
CREATE TABLE IF NOT EXISTS NOTIFICATION (Id INTEGER, UserId TEXT, Title TEXT, IsRead INTEGER, SendTime DATETIME, size TEXT, richFileName TEXT);
CREATE TABLE IF NOT EXISTS USERS (id TEXT PRIMARY KEY, UserName TEXT, Password TEXT, TaxCode TEXT, CompanyShortName TEXT, CompanyFullName TEXT, ServiceCompany TEXT, ServiceId INTEGER, IstaxCard INTEGER);
CREATE TABLE IF NOT EXISTS DESKTOP_CATEGORY (userId TEXT, channelId INTEGER, categoryID INTEGER, category TEXT, sequence INTEGER);
CREATE TABLE IF NOT EXISTS APP_OBJ (userId TEXT, objId INTEGER, title TEXT, summary TEXT, type INTEGER, objLink TEXT, iconName TEXT, parameters TEXT, DLLFileName TEXT, LabelIndex INTEGER, isMax INTEGER, DownloadAddress TEXT, Authority TEXT, level INTEGER, CommodityId INTEGER, fk_material INTEGER, PluginVersion TEXT, LocalPluginVersion TEXT, ClientMinVersion TEXT);
CREATE TABLE IF NOT EXISTS ICON_POSITION (userID TEXT, channelId INTEGER, categoryID INTEGER, objID INTEGER, sequence INTEGER, LabelIndex INTEGER);
CREATE TABLE IF NOT EXISTS Commodity (id INTEGER, UserId TEXT, title TEXT, salePrice DECIMAL, outline TEXT, localVersion TEXT, serverVersion TEXT, sizeByte INTEGER, downloadCount INTEGER, rate INTEGER, isDownload INTEGER, registryLocation TEXT, showIndex INTEGER, icon TEXT, description TEXT, isBuy INTEGER, isSupportTrial INTEGER, useOutStartDate DATETIME, useOutEndDate DATETIME, overdueDay INTEGER, type INTEGER, fk_material INTEGER);
CREATE TABLE IF NOT EXISTS commodityGroup (id INTEGER, UserId TEXT, CommodityId INTEGER, ChildrenCommodityId INTEGER);
CREATE TABLE IF NOT EXISTS CommodityPic (id INTEGER, UserId TEXT, CommodityId INTEGER, title TEXT, imageUrl TEXT, showIndex INTEGER);
CREATE TABLE IF NOT EXISTS PayBy (id INTEGER, UserId TEXT, title TEXT, payUrl TEXT, Runtime INTEGER);
CREATE TABLE IF NOT EXISTS BuyContactInformation (id INTEGER, UserId TEXT, tel TEXT, mobile TEXT, address TEXT, qq TEXT, weChat TEXT, email TEXT, linkman TEXT, otherWay TEXT);
CREATE TABLE IF NOT EXISTS TaxWebURL (id INTEGER, userID TEXT, name TEXT, url TEXT);
