-- Stands in for the vendor's Resources schema: contact identities, with sample collection agencies.
CREATE TABLE ContactIdentity (
	IdentityKey INTEGER PRIMARY KEY,
	FirstName TEXT NOT NULL DEFAULT '',
	LastName TEXT NOT NULL DEFAULT ''
);
INSERT INTO ContactIdentity (IdentityKey, FirstName, LastName) VALUES
	(1, 'Acme', 'Recovery'),
	(2, 'Northern', 'Collections'),
	(3, 'Summit', 'Credit Services');
