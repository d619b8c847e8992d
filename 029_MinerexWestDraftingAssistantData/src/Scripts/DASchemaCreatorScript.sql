-- The local database's schema. A line "-- LatestID: n" starts section n; CreateDatabase runs the sections above the
-- LastID recorded in VersionHistory. Statements are separated by lines holding only the separator keyword.
-- LatestID: 1
CREATE TABLE Settings (SettingKey nvarchar(100) NOT NULL PRIMARY KEY, SettingValue ntext NULL, OriginalValue ntext NULL, DataType int NULL, Description nvarchar(255) NULL, Application nvarchar(100) NULL)
GO
CREATE TABLE Folders (ID uniqueidentifier NOT NULL PRIMARY KEY, FolderName nvarchar(255) NOT NULL, FolderType int NOT NULL, ParentFolderID uniqueidentifier NULL, Path nvarchar(1000) NULL, UserID nvarchar(100) NULL)
GO
CREATE TABLE Documents (ID nvarchar(100) NOT NULL PRIMARY KEY, DocName nvarchar(255) NOT NULL, FolderID uniqueidentifier NOT NULL, Metadata ntext NULL, UpdateDateTime datetime NULL)
GO
CREATE TABLE Jurisdiction (ID uniqueidentifier NOT NULL PRIMARY KEY, JurisdictionName nvarchar(100) NOT NULL, UpdateDateTime datetime NULL)
GO
CREATE TABLE Court (ID uniqueidentifier NOT NULL PRIMARY KEY, GeneralCourt nvarchar(255) NULL, LocalCourt nvarchar(255) NULL, SourcePubID nvarchar(50) NULL, JurisdictionType nvarchar(50) NULL, JurisdictionTypeOrder int NULL)
GO
CREATE TABLE DocumentType (ID uniqueidentifier NOT NULL PRIMARY KEY, DocType nvarchar(255) NULL, Category nvarchar(255) NULL, KeyRulesDocID nvarchar(100) NULL, CourtID uniqueidentifier NULL, RulesID nvarchar(100) NULL)
GO
CREATE TABLE Rules (ID nvarchar(100) NOT NULL PRIMARY KEY, SourcePubID nvarchar(50) NULL, UpdateDateTime datetime NULL, CreatedDateTime nvarchar(50) NULL, PublishedDateTime nvarchar(50) NULL, Rules ntext NULL)
GO
CREATE TABLE CourtsLastAccessed (ID uniqueidentifier NOT NULL PRIMARY KEY, LastAccessedDateTime datetime NOT NULL)
GO
CREATE TABLE JurisCourt (ID uniqueidentifier NOT NULL PRIMARY KEY, JurisdictionID uniqueidentifier NOT NULL, CourtID uniqueidentifier NOT NULL)
GO
CREATE TABLE JurisDocType (ID uniqueidentifier NOT NULL PRIMARY KEY, JurisdictionID uniqueidentifier NOT NULL, DocumentTypeID uniqueidentifier NOT NULL)
GO
CREATE TABLE JurisFolder (ID uniqueidentifier NOT NULL PRIMARY KEY, JurisdictionID uniqueidentifier NOT NULL, FolderID uniqueidentifier NOT NULL)
GO
CREATE TABLE JurisDoc (ID uniqueidentifier NOT NULL PRIMARY KEY, JurisdictionID uniqueidentifier NOT NULL, DocumentID nvarchar(100) NOT NULL)
GO
CREATE TABLE VersionHistory (LastID int NOT NULL PRIMARY KEY)
GO
INSERT INTO VersionHistory (LastID) VALUES (1)
GO
