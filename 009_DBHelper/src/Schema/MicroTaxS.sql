-- The system parameters (key "MicroTaxS").
CREATE TABLE IF NOT EXISTS System_Parameters (id INTEGER, Name TEXT, Value TEXT);
-- Where channel icons (006) and apps with a relative download address (012) are downloaded from: the download folder of the back-end stand-in (Client/App.config, port 8733).
INSERT INTO System_Parameters (id, Name, Value) SELECT 1, 'AppDownloadAddress', 'http://127.0.0.1:8733/Download' WHERE NOT EXISTS (SELECT 1 FROM System_Parameters WHERE Name='AppDownloadAddress');
-- The login panel's (005) information-centre and registration pages: no address for them is known, so they ship empty (README).
INSERT INTO System_Parameters (id, Name, Value) SELECT 2, 'InformationCenter', '' WHERE NOT EXISTS (SELECT 1 FROM System_Parameters WHERE Name='InformationCenter');
INSERT INTO System_Parameters (id, Name, Value) SELECT 3, 'RegisterUrl', '' WHERE NOT EXISTS (SELECT 1 FROM System_Parameters WHERE Name='RegisterUrl');
