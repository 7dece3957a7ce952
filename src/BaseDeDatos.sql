-- Base de datos del sitio: tablas, vistas y catálogos iniciales (SQL Server).

CREATE TABLE Pet_Ages (
    _ID bigint IDENTITY(1,1) PRIMARY KEY,
    _Description nvarchar(100) NOT NULL,
    _Order int NOT NULL,
    _State bit NOT NULL DEFAULT 1
);

CREATE TABLE Pet_Types (
    _ID bigint IDENTITY(1,1) PRIMARY KEY,
    _Description nvarchar(100) NOT NULL,
    _State bit NOT NULL DEFAULT 1
);

CREATE TABLE Pet_Sections (
    _ID int IDENTITY(1,1) PRIMARY KEY,
    _Description nvarchar(100) NOT NULL,
    _State bit NOT NULL DEFAULT 1
);

CREATE TABLE Pet_Sexes (
    _ID bigint IDENTITY(1,1) PRIMARY KEY,
    _Description nvarchar(100) NOT NULL,
    _State bit NOT NULL DEFAULT 1
);

CREATE TABLE Provinces (
    _ID bigint IDENTITY(1,1) PRIMARY KEY,
    _Description nvarchar(100) NOT NULL
);

CREATE TABLE Municipalities (
    _ID bigint IDENTITY(1,1) PRIMARY KEY,
    _Description nvarchar(100) NOT NULL,
    _ID_Province bigint NOT NULL REFERENCES Provinces(_ID)
);

CREATE TABLE Localities (
    _ID bigint IDENTITY(1,1) PRIMARY KEY,
    _Description nvarchar(100) NOT NULL,
    _ID_Municipality bigint NOT NULL REFERENCES Municipalities(_ID)
);

CREATE TABLE Entities (
    _ID bigint IDENTITY(1,1) PRIMARY KEY,
    _Name nvarchar(200) NOT NULL,
    _ID_Locality bigint NOT NULL REFERENCES Localities(_ID),
    _Contact_1 nvarchar(200) NULL,
    _Contact_2 nvarchar(200) NULL,
    _Contact_3 nvarchar(200) NULL,
    _Contact_4 nvarchar(200) NULL,
    _Link nvarchar(500) NULL,
    _Description nvarchar(4000) NULL,
    _Image nvarchar(500) NULL,
    _State bit NOT NULL,
    _Dischard_Date datetime NOT NULL DEFAULT (GETDATE())
);

CREATE TABLE Users (
    _ID nvarchar(200) NOT NULL PRIMARY KEY,
    _Name nvarchar(200) NULL,
    _Surname nvarchar(200) NULL,
    _Mail nvarchar(200) NULL,
    _Picture nvarchar(500) NULL,
    _State bit NOT NULL
);

CREATE TABLE Pet_Vaccines (
    _ID bigint IDENTITY(1,1) PRIMARY KEY,
    _Description nvarchar(100) NOT NULL,
    _ID_Pet_Type bigint NOT NULL REFERENCES Pet_Types(_ID),
    _State bit NOT NULL DEFAULT 1
);

CREATE TABLE Pets_Vaccines (
    _ID_Pet bigint NOT NULL,
    _ID_Pet_Vaccines bigint NOT NULL REFERENCES Pet_Vaccines(_ID)
);
GO

CREATE VIEW Provinces_List AS
    SELECT p._ID AS _Province_ID, p._Description AS _Province_Description
    FROM Provinces p;
GO

CREATE VIEW Municipalities_List AS
    SELECT m._ID AS _Municipality_ID, m._Description AS _Municipality_Description,
        p._ID AS _Province_ID, p._Description AS _Province_Description
    FROM Municipalities m JOIN Provinces p ON p._ID = m._ID_Province;
GO

CREATE VIEW Localities_List AS
    SELECT l._ID AS _Locality_ID, l._Description AS _Locality_Description,
        m._ID AS _Municipality_ID, m._Description AS _Municipality_Description,
        p._ID AS _Province_ID, p._Description AS _Province_Description
    FROM Localities l JOIN Municipalities m ON m._ID = l._ID_Municipality
        JOIN Provinces p ON p._ID = m._ID_Province;
GO

CREATE VIEW Pet_Vaccines_List AS
    SELECT v._ID, v._Description, v._ID_Pet_Type, t._Description AS _Description_Pet_Type
    FROM Pet_Vaccines v JOIN Pet_Types t ON t._ID = v._ID_Pet_Type
    WHERE v._State = 1;
GO

CREATE VIEW Pets_Vaccines_List AS
    SELECT pv._ID_Pet, v._ID AS _ID_Vaccine, v._Description AS _Vaccine_Description
    FROM Pets_Vaccines pv JOIN Pet_Vaccines v ON v._ID = pv._ID_Pet_Vaccines;
GO

INSERT INTO Pet_Ages (_Description, _Order, _State) VALUES
    ('Adulto', 3, 1), ('Cachorro', 1, 1), ('Joven', 2, 1), ('Senior', 4, 0);

INSERT INTO Pet_Types (_Description, _State) VALUES
    ('Perro', 1), ('Gato', 1), ('Conejo', 0);

INSERT INTO Pet_Sections (_Description, _State) VALUES
    ('Adopción', 1), ('Perdidos', 1), ('Encontrados', 1), ('Tránsito', 0);

INSERT INTO Pet_Sexes (_Description, _State) VALUES
    ('Macho', 1), ('Hembra', 1), ('Sin datos', 0);

INSERT INTO Provinces (_Description) VALUES
    ('Santa Fe'), ('Buenos Aires'), ('Córdoba');

INSERT INTO Municipalities (_Description, _ID_Province) VALUES
    ('Rosario', 1), ('Tigre', 2), ('San Isidro', 2), ('Córdoba Capital', 3);

INSERT INTO Localities (_Description, _ID_Municipality) VALUES
    ('Rosario', 1), ('Don Torcuato', 2), ('Benavídez', 2), ('Martínez', 3), ('Beccar', 3), ('Córdoba', 4);

INSERT INTO Pet_Vaccines (_Description, _ID_Pet_Type, _State) VALUES
    ('Antirrábica', 1, 1), ('Séxtuple', 1, 1), ('Tos de las perreras', 1, 0),
    ('Antirrábica', 2, 1), ('Triple felina', 2, 1);
GO
