-- The four tables that the entity model maps (CustomerItem, CustomerAddressItem, EmailAddressItem,
-- WebComLogItem), in SQLite's form for the SQL Server stand-in: sqlite3 <Initial Catalog>.db < Schema.sql
CREATE TABLE SVCUS (
    CUSNUM smallint NOT NULL PRIMARY KEY,
    NAME varchar(40), ADR1 varchar(40), ADRX varchar(40), ADR2 varchar(40), ADR3 varchar(40),
    PHONE varchar(15), FAX varchar(15), MOBILE varchar(15), CON varchar(30), GRP varchar(4),
    TERM smallint, TERMX bit, SURG numeric(14,5), DISC numeric(14,5),
    CLINE smallint, SLINE smallint, DLINE smallint, DKSTYLE char(1), DKPRICE char(1),
    ORCOP smallint, INCOP smallint, ROUND char(1), NOTE varchar(75), "USER" varchar(75),
    BILLTO smallint, RUNSEQ smallint, ROUTE smallint, ACCTYPE char(3), RETTYPE char(3), ORDTYPE char(3),
    MAPREF varchar(6), LASTDVY date, RESUDVY date,
    BNKDRAW varchar(30), BNKNAME varchar(10), BNKBRCH varchar(15), BNKTYPE char(3),
    RAMNUM int, TRANSNUM int, STATE char(3), ZIP1 varchar(5),
    MON bit, TUE bit, WED bit, THU bit, FRI bit, SAT bit, SUN bit,
    XSTREET varchar(32), DELDOOR varchar(32), STOREHRS varchar(32), DELWIND varchar(32),
    CREDLMT numeric(14,5), DRVMEMO text, COMCODE smallint, REBCODE smallint, INVDAY char(3),
    ABN varchar(15), EMAIL varchar(40), DWSEND char(1),
    MONRUN smallint, TUERUN smallint, WEDRUN smallint, THURUN smallint, FRIRUN smallint, SATRUN smallint, SUNRUN smallint,
    PDFINV bit, KEYCHANGE date, REBNOTIFY date, REBNOTFLG char(1), TRADEASSET char(1),
    MONRUNSEQ smallint, TUERUNSEQ smallint, WEDRUNSEQ smallint, THURUNSEQ smallint, FRIRUNSEQ smallint,
    SATRUNSEQ smallint, SUNRUNSEQ smallint,
    ORTIME varchar(6), CUSNUMIR smallint,
    AG1 char(1), AG2 char(1), AG3 char(1), AG4 char(1), AG5 char(1), AG6 char(1),
    RECONREBCODE int, POWERCUS char(3), OUTLETTYPE char(3), WEBACCESS bit,
    TEMPORDERSTART date, TEMPORDEREND date, SUSPENDREASON varchar(50), SERVFEETIER int,
    FORCESHOWCRATES bit, APPLYMINORDUNITS bit, DELIVERYPHONE char(15), DELIVERYPHONECSV bit,
    DELIVERYEMAIL char(128), DELIVERYEMAILCSV bit, CDLEXEMPT bit, ORDERNOTIFY bit, ORDERBLOCK bit
);

CREATE TABLE SVADR (
    CUSNUM smallint NOT NULL PRIMARY KEY,
    NAME varchar(40), STREET1 varchar(40), STREET2 varchar(40), SUBURB varchar(40), CITY varchar(40),
    STATE char(3), POSTCODE varchar(5), ABN varchar(15), OrderWarning text
);

CREATE TABLE SVEML (
    CUSNUM smallint NOT NULL PRIMARY KEY,
    EMAILTO varchar(128), ACTIVE bit, BROADCAST bit, WEBACCESS bit, ORDERNOTIFY bit
);

CREATE TABLE SVWEBCOMLOG (
    AUTOID INTEGER PRIMARY KEY,
    CHANGETIME datetime NOT NULL, CHANGETYPE int NOT NULL, ID0 int NOT NULL, ID1 int NOT NULL,
    DETAILTEXT varchar(255)
);
