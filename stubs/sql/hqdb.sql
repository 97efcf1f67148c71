-- Stand-in for the Forexter database (Oracle, service hqdb): Oracle's functions that the program's
-- statements use and PostgreSQL lacks, and only the tables and columns its queries name.

-- To_Date with one argument reads the session's default format, dd-Mon-yyyy here.
CREATE OR REPLACE FUNCTION to_date(text) RETURNS date
    AS 'SELECT to_date($1, ''DD-Mon-YYYY'')' LANGUAGE sql STABLE;

CREATE OR REPLACE FUNCTION nvl(anycompatible, anycompatible) RETURNS anycompatible
    AS 'SELECT coalesce($1, $2)' LANGUAGE sql IMMUTABLE;

CREATE TABLE IF NOT EXISTS branches (brcode varchar(6) PRIMARY KEY);

CREATE TABLE IF NOT EXISTS chartofaccounts (accountid varchar(20) PRIMARY KEY, accounttitle varchar(100));

CREATE TABLE IF NOT EXISTS bankdetail (
    bankid integer PRIMARY KEY,
    bankname varchar(100),
    currency varchar(3),
    bankbranch varchar(100),
    bankaccountno varchar(50)
);

CREATE TABLE IF NOT EXISTS vouchermaster (fkbrcode varchar(6), vno integer, vdate date, status integer);

CREATE TABLE IF NOT EXISTS voucherdetail (
    fkbrcode varchar(6),
    fkvno integer,
    vdate date,
    fkaccountid varchar(20),
    fkbankid integer,
    fkfccode varchar(3),
    fcdr numeric,
    fccr numeric,
    dr numeric,
    cr numeric,
    rate numeric,
    status integer
);

CREATE TABLE IF NOT EXISTS fctransaction (
    fkbrcode varchar(6),
    fkvno integer,
    createdate date,
    status integer,
    dealingwith varchar(50),
    transactiontype varchar(10),
    fccode varchar(3),
    fcqty numeric,
    fcrate numeric,
    equsd numeric,
    id_passportno varchar(30),
    customername varchar(100),
    address varchar(200),
    bank_excco varchar(100),
    bank_excco_location varchar(100),
    contrabranch varchar(6),
    customerpurpose varchar(50),
    residence varchar(20),
    fcinbankcode varchar(5),
    futuredate date,
    tom varchar(5)
);

CREATE TABLE IF NOT EXISTS applicationddtt (
    ddtt varchar(20),
    createdate date,
    senddate date,
    status integer,
    fkfccode varchar(3),
    fcamount numeric,
    fcrate numeric,
    lcamount numeric
);
