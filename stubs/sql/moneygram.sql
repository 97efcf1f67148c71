-- Stand-in for the MoneyGram database (on SQL Server): only the tables and columns the program's
-- queries name.

CREATE TABLE IF NOT EXISTS Trans (
    TransId integer PRIMARY KEY,
    activitydate timestamp,
    TransType varchar(3),
    OrigCountry varchar(3),
    LegancyId varchar(20),
    ReferenceNo varchar(20),
    PrincipalPKR numeric,
    PrincipalUSD numeric,
    FXRateUSD numeric,
    CommissionAmtUSD numeric,
    MKT1USD numeric,
    MKT2USD numeric
);

CREATE TABLE IF NOT EXISTS CustomerData (
    ActivitySno integer,
    ReceiverID varchar(30),
    ReceiverName varchar(60),
    ReceiverAddress varchar(100)
);

CREATE TABLE IF NOT EXISTS branch_mapping (LegacyId varchar(20), ReportingBranch varchar(20));
