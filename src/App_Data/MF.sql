-- The MF and OM database
CREATE TABLE Users (UserId PRIMARY KEY, GroupId, XPlazaGroupId, UserName, IsAdmin INTEGER, LoginThruOdin);
CREATE TABLE Exchanges (ExchangeCode INTEGER PRIMARY KEY, ExchangeName);
CREATE TABLE Schemes (SchemeCode, ExchangeCode INTEGER, AMCCode, SchemeName);
CREATE TABLE SchemeSIP (SchemeCode, Frequency, MinAmount DOUBLE, MinInstallments INTEGER);
CREATE TABLE Holdings (UserId, GroupId, SchemeCode, AMCCode, ExchangeCode INTEGER, FolioNo);
CREATE TABLE SIPOrders (TransactionSeqNo INTEGER PRIMARY KEY, BaseTransactionSeqNo, TransactionType, TransactionMode, UserId, GroupId, ExchangeCode, SchemeCode,
  AMCCode, FolioNo, Amount DOUBLE, OldAmount DOUBLE, Frequency, EnrolmentPeriod INTEGER, RemainingDues INTEGER, StartingDate, LastUpdateTime);
CREATE TABLE Funds (UserId, GroupId, SegmentId INTEGER, AvailableBalance DOUBLE);
CREATE TABLE Messages (MsgCode PRIMARY KEY, MsgText);

INSERT INTO Users VALUES ('C1001', 'G1', 'X1', 'Asha Rao', 0, '0'), ('C1002', 'G1', 'X1', 'Vikram Shah', 0, '1'), ('ADMIN', 'G0', 'X1', 'Dealer', 1, '0');
INSERT INTO Exchanges VALUES (1, 'BSE');
INSERT INTO Schemes VALUES ('EQG01', 1, 'AMC01', 'Equity Growth Fund');
INSERT INTO SchemeSIP VALUES ('EQG01', 'Monthly', 500, 6), ('EQG01', 'Quarterly', 1500, 4);
INSERT INTO Holdings VALUES ('C1001', 'G1', 'EQG01', 'AMC01', 1, 'F100'), ('C1002', 'G1', 'EQG01', 'AMC01', 1, 'F300'), ('C1002', 'G1', 'EQG01', 'AMC01', 1, 'F301');
INSERT INTO SIPOrders VALUES (1, '', 'SIP', '1', 'C1001', 'G1', '1', 'EQG01', 'AMC01', 'F100', 2000, NULL, 'Monthly', 12, 11, '2027-01-05', '2026-12-01T10:00:00');
INSERT INTO Funds VALUES ('C1002', 'G1', 2, 25000);
INSERT INTO Messages VALUES ('MF19', 'Scheme not found.'), ('MF37', 'Transaction number missing.'), ('MF38', 'Parameters missing.'), ('MF39', 'Choose a client.'),
  ('MF40', 'Enter an amount.'), ('MF41', 'Amount below minimum.'), ('MF42', 'Installments below minimum.'), ('MF43', 'Enter a start date.'),
  ('MF44', 'Order changed since opened.'), ('MF45', 'Order not placed.'), ('MF46', 'SIP order placed.'), ('MF47', 'Details not loaded.'), ('MF145', 'SIP order modified.');
