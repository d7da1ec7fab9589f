-- The database objects that the library reads and writes, in PostgreSQL's dialect for the
-- stand-in; loaded after stubs/sqlserver.sql. R = 0 marks a live row, T = 0 a posted one.

CREATE TABLE SupportLog (
    SupportLogId citext PRIMARY KEY,
    MachineName citext,
    LogDt timestamp,
    Remarks citext
);

-- Head-office change records: one row for each row that a post adds (I), changes (U) or deletes (D).
CREATE TABLE HOUpdate (
    TableName citext,
    KeyValue citext,
    Action citext
);

CREATE TABLE ConfigMast (
    ConfigId citext,
    UserId citext,
    ConfigN integer,
    PRIMARY KEY (ConfigId, UserId)
);

CREATE TABLE Loc (
    LocId citext PRIMARY KEY,
    IsCore integer NOT NULL DEFAULT 0
);

CREATE TABLE Sec (
    SecId citext PRIMARY KEY,
    SecName citext,
    SecNameK citext
);

-- Accounts, heads and groups alike. AcShrinkType folds the day book: 0 none, 1 one line per
-- account, 2 one line per head.
CREATE TABLE Account (
    AcMastId citext PRIMARY KEY,
    Pfix citext,
    Account citext,
    AccountK citext,
    Pname citext,
    AcParentId citext,
    AcSuperId citext,
    Type citext,
    AcParentPrintOrder integer,
    PrintOrder integer,
    AcActId citext NOT NULL DEFAULT '',
    AcShrinkType integer NOT NULL DEFAULT 0,
    R integer NOT NULL DEFAULT 0
);

CREATE TABLE AccountGrp (
    AcMastId citext PRIMARY KEY,
    Account citext,
    AccountK citext
);

-- Sub-accounts: the parties under a head.
CREATE TABLE AcSub (
    AcMastId citext PRIMARY KEY,
    Account citext,
    ShortAc citext,
    LocId citext,
    Pfix citext,
    Pzero citext,
    Vcno numeric,
    Sfix citext,
    PartyMastId citext,
    Salute citext,
    Name citext,
    Prelation citext,
    Pname citext,
    DoorNo citext,
    Add1 citext,
    Add2 citext,
    Add3 citext,
    Post citext,
    PinCode citext,
    AcOpenDt date,
    EccNo citext,
    TaxNo citext,
    BrPfix citext,
    BrName citext,
    ContactPerson citext,
    AcSuperId citext,
    AcParentName citext,
    AcParentNameK citext,
    AcPfix citext,
    PrintOrder integer,
    PartyNoPfix citext,
    PartyNoVcno numeric,
    PartyNoSfix citext,
    PartyNo citext,
    MemHdPfix citext,
    MemNoVcNo numeric,
    MemberNo citext,
    R integer NOT NULL DEFAULT 0
);

-- A sub-account's names in the second language.
CREATE TABLE AcSubK (
    AcMastId citext PRIMARY KEY,
    Lang citext,
    PartyLang citext,
    NameK citext,
    PNameK citext,
    Add1K citext,
    Add2K citext,
    Add3K citext,
    PostK citext,
    SaluteK citext
);

-- VouchShrinkType folds a bill's lines: 0 none, 1 every line, 2 debit lines, 3 credit lines.
-- BillShrinkType folds bills: 0 none, 1 and 3 cash lines, 2 and 4 every line.
CREATE TABLE VoucherBillType (
    VoucherBillTypeId citext PRIMARY KEY,
    Pfix citext,
    VouchShrinkType integer NOT NULL DEFAULT 0,
    BillShrinkType integer NOT NULL DEFAULT 0,
    R integer NOT NULL DEFAULT 0
);

CREATE TABLE Nomast (
    NomastId citext PRIMARY KEY,
    Abrv citext,
    R integer NOT NULL DEFAULT 0
);

CREATE TABLE Billmast (
    BillMastId citext PRIMARY KEY,
    BillNo citext,
    RefNo citext,
    Pfix citext,
    VcNo numeric,
    Sfix citext,
    Dt date,
    MId citext,
    PhId citext,
    TNo integer,
    VcTypeSubId citext,
    NomastId citext,
    LocId citext,
    SecId citext,
    R integer NOT NULL DEFAULT 0,
    T integer NOT NULL DEFAULT 0
);

-- One posting line of a bill. DescAcMastId is the contra account.
CREATE TABLE Voucher (
    VoucherId citext PRIMARY KEY,
    BillMastId citext,
    slno integer,
    AcMastId citext,
    AcHeadId citext,
    AcSubId citext,
    DescAcMastId citext,
    Dr numeric NOT NULL DEFAULT 0,
    Cr numeric NOT NULL DEFAULT 0,
    Dt date,
    Remark citext,
    CqLeafNo citext,
    UC citext,
    UN citext,
    AP citext,
    LocId citext,
    SecId citext,
    R integer NOT NULL DEFAULT 0,
    T integer NOT NULL DEFAULT 0
);

CREATE TABLE Narration (
    BillmastId citext,
    Narration citext,
    R integer NOT NULL DEFAULT 0
);

CREATE TABLE BillAdd (
    BillmastId citext,
    Name citext,
    R integer NOT NULL DEFAULT 0
);

CREATE VIEW Achead AS SELECT AcMastId, Account, AccountK, Pfix, AcActId, R FROM Account;
CREATE VIEW DescACMast AS SELECT AcMastId, Account, AccountK, Pfix, AcActId, R FROM Account;
CREATE VIEW AcSubAll AS SELECT * FROM AcSub;

-- Live, posted voucher rows, the source of every summary below.
CREATE VIEW LiveVoucher AS SELECT * FROM Voucher WHERE R = 0 AND T = 0;

CREATE VIEW AcSum AS
    SELECT AcMastId, Dt, LocId, SecId, SUM(Dr) AS Dr, SUM(Cr) AS Cr
    FROM LiveVoucher GROUP BY AcMastId, Dt, LocId, SecId;

CREATE VIEW AcSubSum AS
    SELECT AcMastId, AcHeadId, AcSubId, Dt, LocId, SecId, Dr - Cr AS Bal FROM LiveVoucher;

CREATE VIEW Trig_DayAc AS
    SELECT AcHeadId, Dt, LocId, SecId, SUM(Dr) AS Dr, SUM(Cr) AS Cr
    FROM LiveVoucher GROUP BY AcHeadId, Dt, LocId, SecId;

CREATE VIEW DayBookView AS
    SELECT v.Dt, v.AcMastId, v.UC, v.UN, v.AP, v.AcHeadId, v.AcSubId, v.VoucherId, v.slno,
        n.Abrv AS Abrivation, na.Narration, v.BillMastId, a.Account, a.AccountK, a.PrintOrder,
        a.Pname, a.AcShrinkType, h.Pfix AS AcHeadPfix, s.Account AS AcNo, s.ShortAc,
        s.Pfix AS AcSubPfix, s.Pzero AS AcSubPzero, s.Vcno AS AcSubVcNo, s.Sfix AS AcSubSfix,
        s.Name, k.NameK, v.Remark AS Remarks, b.BillNo, b.Pfix AS BillPfix, b.VcNo AS BillVcNo,
        b.Sfix AS BillSfix, b.MId, b.PhId, v.SecId, v.LocId, s.PartyNoPfix, s.PartyNoVcno,
        s.PartyNoSfix, s.PartyNo, s.MemHdPfix, s.MemNoVcNo, s.MemberNo, v.CqLeafNo, sc.SecName,
        sc.SecNameK, v.Dr, v.Cr, d.AcActId AS DescAcActId, t.VouchShrinkType, t.BillShrinkType
    FROM LiveVoucher v
    INNER JOIN Billmast b ON b.BillMastId = v.BillMastId
    INNER JOIN Account a ON a.AcMastId = v.AcMastId
    LEFT JOIN Achead h ON h.AcMastId = v.AcHeadId
    LEFT JOIN AcSub s ON s.AcMastId = v.AcSubId
    LEFT JOIN AcSubK k ON k.AcMastId = v.AcSubId
    LEFT JOIN DescACMast d ON d.AcMastId = v.DescAcMastId
    LEFT JOIN VoucherBillType t ON t.VoucherBillTypeId = b.VcTypeSubId
    LEFT JOIN Nomast n ON n.NomastId = b.NomastId
    LEFT JOIN Narration na ON na.BillmastId = v.BillMastId AND na.R = 0
    LEFT JOIN Sec sc ON sc.SecId = v.SecId;

CREATE VIEW DayBookViewCore AS SELECT * FROM DayBookView;

-- An account's live, posted vouchers between two dates, at one location and section or at
-- '#ALL' of them: the debits, the credits and how many there are.
CREATE FUNCTION dbo.AcTotals(acMastId citext, fromDt date, toDt date, locId citext, secId citext,
        OUT dr numeric, OUT cr numeric, OUT n integer) AS $$
    SELECT SUM(v.Dr), SUM(v.Cr), COUNT(*)::integer FROM LiveVoucher v
    WHERE v.AcMastId = $1 AND v.Dt >= $2 AND v.Dt <= $3
      AND ($4 = '#ALL' OR v.LocId = $4) AND ($5 = '#ALL' OR v.SecId = $5)
$$ LANGUAGE sql STABLE;

-- Opening figures: from the year's start to the day before fromDate.
CREATE FUNCTION dbo.AcOpBal(acMastId citext, fromDt date, yearStartDt date, locId citext, secId citext)
    RETURNS numeric AS 'SELECT dr - cr FROM dbo.AcTotals($1, $3, $2 - 1, $4, $5)' LANGUAGE sql STABLE;
CREATE FUNCTION dbo.AcOpDr(acMastId citext, fromDt date, yearStartDt date, locId citext, secId citext)
    RETURNS numeric AS 'SELECT dr FROM dbo.AcTotals($1, $3, $2 - 1, $4, $5)' LANGUAGE sql STABLE;
CREATE FUNCTION dbo.AcOpCr(acMastId citext, fromDt date, yearStartDt date, locId citext, secId citext)
    RETURNS numeric AS 'SELECT cr FROM dbo.AcTotals($1, $3, $2 - 1, $4, $5)' LANGUAGE sql STABLE;

-- Closing balance: from the year's start to toDate.
CREATE FUNCTION dbo.AcClBal(acMastId citext, toDt date, yearStartDt date, locId citext, secId citext)
    RETURNS numeric AS 'SELECT dr - cr FROM dbo.AcTotals($1, $3, $2, $4, $5)' LANGUAGE sql STABLE;

CREATE FUNCTION dbo.RecCount(acMastId citext, toDt date, locId citext, secId citext)
    RETURNS integer AS 'SELECT n FROM dbo.AcTotals($1, ''-infinity'', $2, $3, $4)' LANGUAGE sql STABLE;

-- The latest day, on or before dt, on which the sub-account was credited, as 'yyyy-MM-dd'.
CREATE FUNCTION dbo.getLastCrVoucherDt(acSubId citext, dt date, locId citext, secId citext)
    RETURNS text AS $$
    SELECT to_char(MAX(v.Dt), 'YYYY-MM-DD') FROM LiveVoucher v
    WHERE v.AcSubId = $1 AND v.Cr <> 0 AND v.Dt <= $2
      AND ($3 = '#ALL' OR v.LocId = $3) AND ($4 = '#ALL' OR v.SecId = $4)
$$ LANGUAGE sql STABLE;
