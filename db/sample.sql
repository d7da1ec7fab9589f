-- Sample data: a few accounts and parties, and two days of vouchers at location L1.
-- Load it into the started stand-in with the psql line in README.md.
INSERT INTO Loc (LocId, IsCore) VALUES ('L1', 0), ('L2', 0), ('CORE', 1);
INSERT INTO Sec (SecId, SecName, SecNameK) VALUES ('S1', 'Main', 'Main-K');
INSERT INTO Nomast (NomastId, Abrv) VALUES ('N1', 'CB');
INSERT INTO VoucherBillType (VoucherBillTypeId, Pfix) VALUES ('RCPT', 'R'), ('JNL', 'J');
INSERT INTO AccountGrp (AcMastId, Account, AccountK) VALUES ('G1', 'Current Assets', 'Current Assets-K'), ('G2', 'Income', 'Income-K');
INSERT INTO Account (AcMastId, Pfix, Account, AccountK, Pname, AcParentId, AcSuperId, Type, AcParentPrintOrder, PrintOrder, AcActId) VALUES
    ('CASH', 'C', 'Cash', 'Cash-K', 'Cash', 'G1', 'G1', 'A', 1, 1, '#ACACTCASH'),
    ('DEBTORS', 'D', 'Sundry Debtors', 'Sundry Debtors-K', 'Sundry Debtors', 'G1', 'G1', 'A', 1, 2, ''),
    ('SALES', 'S', 'Sales', 'Sales-K', 'Sales', 'G2', 'G2', 'I', 2, 3, '');
INSERT INTO AcSub (AcMastId, Account, ShortAc, LocId, Pfix, Pzero, Vcno, Sfix, Name, Pname, Add1, BrPfix, AcSuperId, AcParentName, TaxNo, PrintOrder) VALUES
    ('P1', 'D1', 'AN', 'L1', 'D', '', 1, '', 'Anand', 'Anand', 'North St', 'B', 'DEBTORS', 'Sundry Debtors', 'T1', 1),
    ('P2', 'D2', 'BA', 'L1', 'D', '', 2, '', 'Bala', 'Bala', 'South St', 'B', 'DEBTORS', 'Sundry Debtors', 'T2', 2);
INSERT INTO AcSubK (AcMastId, Lang, NameK) VALUES ('P1', 'ta', 'Anand-K');

-- B1: Anand pays 100 in cash. B2: Bala buys 250 on credit.
INSERT INTO Billmast (BillMastId, BillNo, Pfix, VcNo, Sfix, Dt, TNo, VcTypeSubId, NomastId, LocId, SecId) VALUES
    ('B1', 'R1', 'R', 1, '', '2026-04-01', 1, 'RCPT', 'N1', 'L1', 'S1'),
    ('B2', 'J1', 'J', 1, '', '2026-04-02', 2, 'JNL', 'N1', 'L1', 'S1');
INSERT INTO Narration (BillmastId, Narration) VALUES ('B1', 'Received from Anand'), ('B2', 'Credit sale');
INSERT INTO Voucher (VoucherId, BillMastId, slno, AcMastId, AcHeadId, AcSubId, DescAcMastId, Dr, Cr, Dt, LocId, SecId) VALUES
    ('V1', 'B1', 1, 'CASH', 'CASH', 'CASH', 'DEBTORS', 100, 0, '2026-04-01', 'L1', 'S1'),
    ('V2', 'B1', 2, 'DEBTORS', 'DEBTORS', 'P1', 'CASH', 0, 100, '2026-04-01', 'L1', 'S1'),
    ('V3', 'B2', 1, 'DEBTORS', 'DEBTORS', 'P2', 'SALES', 250, 0, '2026-04-02', 'L1', 'S1'),
    ('V4', 'B2', 2, 'SALES', 'SALES', 'SALES', 'DEBTORS', 0, 250, '2026-04-02', 'L1', 'S1');
