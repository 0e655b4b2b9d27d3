CREATE TABLE CollectionsExportSetup (
	CollectionsExportSetupKey INTEGER PRIMARY KEY,
	Code TEXT NOT NULL,
	Description TEXT NOT NULL DEFAULT '',
	CollectionsAgencyIdentityKey INTEGER NOT NULL REFERENCES ContactIdentity (IdentityKey),
	ExportDirectoryPath TEXT NOT NULL,
	ExportTemplateFile TEXT NOT NULL,
	UNIQUE (Code, CollectionsAgencyIdentityKey)
);
