-- The system parameters (key "MicroTaxS").
CREATE TABLE IF NOT EXISTS System_Parameters (id INTEGER, Name TEXT, Value TEXT);
-- The login panel's (005) information-centre and registration pages: no address for them is known, so they ship empty (README).
INSERT INTO System_Parameters (id, Name, Value) SELECT 2, 'InformationCenter', '' WHERE NOT EXISTS (SELECT 1 FROM System_Parameters WHERE Name='InformationCenter');
INSERT INTO System_Parameters (id, Name, Value) SELECT 3, 'RegisterUrl', '' WHERE NOT EXISTS (SELECT 1 FROM System_Parameters WHERE Name='RegisterUrl');
