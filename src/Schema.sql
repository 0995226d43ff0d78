-- Tables that the Sql*Repository classes read and write (MariaDB/MySQL, lower_case_table_names=1).

CREATE TABLE Compania (
    rfc VARCHAR(13) NOT NULL PRIMARY KEY,
    nombre VARCHAR(255),
    direccion VARCHAR(255),
    logo VARCHAR(255),
    uri VARCHAR(255),
    banco VARCHAR(100),
    cuenta VARCHAR(50)
);

CREATE TABLE usuarios (
    nombre VARCHAR(50) NOT NULL PRIMARY KEY,
    password VARCHAR(64) NOT NULL
);

CREATE TABLE Cuentas (
    listid VARCHAR(50) NOT NULL,
    rfc VARCHAR(13) NOT NULL,
    account VARCHAR(50),
    nombre VARCHAR(255),
    descripcion VARCHAR(255),
    nivel INT,
    fecha DATETIME,
    naturaleza VARCHAR(1),
    ctaBanco VARCHAR(50),
    banco VARCHAR(100),
    tipo VARCHAR(50),
    specialAccount VARCHAR(50),
    padre VARCHAR(50),
    PRIMARY KEY (rfc, listid)
);

CREATE TABLE CuentasAgrupadas (
    listid VARCHAR(50) NOT NULL,
    rfc VARCHAR(13) NOT NULL,
    cuentaSat VARCHAR(20),
    activo INT NOT NULL DEFAULT 0,
    padre VARCHAR(50),
    PRIMARY KEY (rfc, listid)
);

CREATE TABLE listaSat (
    account VARCHAR(20) NOT NULL PRIMARY KEY,
    name VARCHAR(255)
);

CREATE TABLE Balanza (
    ListID VARCHAR(50) NOT NULL,
    rfc VARCHAR(13) NOT NULL,
    finicial DATE NOT NULL,
    ffinal DATE NOT NULL,
    inicial VARCHAR(30),
    debito VARCHAR(30),
    credito VARCHAR(30),
    final VARCHAR(30)
);

CREATE TABLE CfdisPorPeriodo (
    Periodo DATETIME NOT NULL,
    UUID VARCHAR(36) NOT NULL,
    RfcReceptor VARCHAR(13),
    RfcEmisor VARCHAR(13),
    Fecha DATETIME,
    Total DOUBLE,
    ContentXml MEDIUMTEXT,
    Folio VARCHAR(40),
    LugarExpedicion VARCHAR(10),
    FechaCertificacion TEXT,
    FechaExpedicion VARCHAR(30),
    TipoComprobante VARCHAR(10),
    Descripcion TEXT,
    NombreEmisor VARCHAR(255),
    NombreReceptor VARCHAR(255),
    Iva DOUBLE,
    PRIMARY KEY (Periodo, UUID)
);

CREATE TABLE CfdisRelacionados (
    TxnId VARCHAR(50) NOT NULL,
    UUID VARCHAR(36) NOT NULL,
    Periodo DATETIME NOT NULL
);

CREATE TABLE ReceivePayment (
    TxnID VARCHAR(50) NOT NULL PRIMARY KEY,
    TxnNumber INT,
    TxnDate DATE NOT NULL,
    DepositToAccountRefId VARCHAR(50),
    TotalAmount DOUBLE,
    ExchangeRate DOUBLE,
    Memo VARCHAR(255),
    RefNumber VARCHAR(30),
    CurrencyRef VARCHAR(50),
    ARAccountRefId VARCHAR(50),
    ARAccountRefFullName VARCHAR(255),
    CustomerRefId VARCHAR(50),
    CustomerRefFullName VARCHAR(255)
);
