-- The system parameters (key "MicroTaxS").
CREATE TABLE IF NOT EXISTS System_Parameters (id INTEGER, Name TEXT, Value TEXT);
-- The login panel's (005) information-centre and registration pages, on the back-end's address by default.
INSERT INTO System_Parameters (id, Name, Value) SELECT 2, 'InformationCenter', 'http://127.0.0.1:8733/MicroTax/InformationCenter' WHERE NOT EXISTS (SELECT 1 FROM System_Parameters WHERE Name='InformationCenter');
INSERT INTO System_Parameters (id, Name, Value) SELECT 3, 'RegisterUrl', 'http://127.0.0.1:8733/MicroTax/Register' WHERE NOT EXISTS (SELECT 1 FROM System_Parameters WHERE Name='RegisterUrl');
