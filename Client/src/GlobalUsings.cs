// 005 and 006 call the log helper by its bare name from their own namespaces; it is 009's DBHelper.LogHelper.
global using LogHelper = DBHelper.LogHelper;
