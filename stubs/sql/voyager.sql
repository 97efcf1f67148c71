-- Stand-in for the Voyager database (Western Union's back office, on SQL Server): only the tables and
-- columns the program's queries name. The customer columns are stored encrypted with the stand-in's
-- own key, which cert_id('VOY22cert') names; decryptbykeyautocert gives NULL where it cannot decrypt.

CREATE EXTENSION IF NOT EXISTS pgcrypto;

CREATE TABLE IF NOT EXISTS stand_in_certificate (id integer PRIMARY KEY, name text UNIQUE, secret text);
INSERT INTO stand_in_certificate VALUES (256, 'VOY22cert', encode(gen_random_bytes(24), 'base64')) ON CONFLICT DO NOTHING;

CREATE OR REPLACE FUNCTION cert_id(text) RETURNS integer
    AS 'SELECT id FROM stand_in_certificate WHERE name = $1' LANGUAGE sql STABLE;

-- Encrypts a value as the Voyager columns hold it (for seeding rows).
CREATE OR REPLACE FUNCTION stand_in_encrypt(text) RETURNS bytea
    AS 'SELECT pgp_sym_encrypt($1, (SELECT secret FROM stand_in_certificate WHERE name = ''VOY22cert''))' LANGUAGE sql VOLATILE;

-- The password argument is whatever the statement carries: the stand-in's key decides.
CREATE OR REPLACE FUNCTION decryptbykeyautocert(certificate integer, password text, data bytea) RETURNS text AS $$
BEGIN
    RETURN pgp_sym_decrypt(data, (SELECT secret FROM stand_in_certificate WHERE id = certificate));
EXCEPTION WHEN others THEN
    RETURN NULL;
END
$$ LANGUAGE plpgsql STABLE;

CREATE TABLE IF NOT EXISTS txnEntry (
    ID integer PRIMARY KEY,
    RepDate varchar(20),
    Account varchar(30),
    Source varchar(5),
    Direction varchar(1),
    SendPayIndicator varchar(1),
    RecCountryCode varchar(3),
    RecCurrencyCode varchar(3),
    PayCountryCode varchar(3),
    PayDateLOC timestamp,
    MTCN bytea,
    ClearPrincipalPay numeric,
    ClearPrincipalRec numeric,
    ClearPrincipalUSD numeric,
    ClearChargesPay numeric,
    ClearChargesRec numeric,
    ClearChargesUSD numeric,
    ClearFXPay numeric,
    ClearFXRec numeric,
    ClearFXUSD numeric,
    Adjustment_ID integer
);

CREATE TABLE IF NOT EXISTS txnTemplate (
    Entry_ID integer,
    P_REC_IDNUMBER bytea,
    P_REC_FIRSTNAME bytea,
    P_REC_LASTNAME bytea,
    P_REC_ADDRESS bytea,
    P_REC_ADDRESS_2 bytea,
    P_REC_Purpose_Trans bytea,
    S_SEN_IDNUMBER bytea,
    S_SEN_FIRSTNAME bytea,
    S_SEN_LASTNAME bytea,
    S_SEN_ADDRESS bytea,
    S_SEN_REASON bytea
);

CREATE TABLE IF NOT EXISTS nacAccount (Number varchar(20), Location_ID integer);
CREATE TABLE IF NOT EXISTS nacLocation (ID integer);
CREATE TABLE IF NOT EXISTS txnAdjustment (ID integer, Reason_Id integer, Type_Id integer);
CREATE TABLE IF NOT EXISTS txnAdjustmentReason (ID integer, Explanation_ID integer);
CREATE TABLE IF NOT EXISTS txnAdjustmentType (ID integer, Explanation_ID integer);
CREATE TABLE IF NOT EXISTS qryExplanation1000 (ID integer);
CREATE TABLE IF NOT EXISTS qryCountry (ISOCode varchar(3), Explanation_ID integer);
