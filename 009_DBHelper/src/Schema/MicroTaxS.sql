-- The system parameters (key "MicroTaxS").
CREATE TABLE IF NOT EXISTS System_Parameters (id INTEGER, Name TEXT, Value TEXT);
