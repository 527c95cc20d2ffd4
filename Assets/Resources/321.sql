CREATE TABLE Estate (Id INTEGER PRIMARY KEY, Title TEXT, TourCount INTEGER, Preview TEXT, Created TEXT)

CREATE TABLE TourBadgeMediator (Id INTEGER PRIMARY KEY, Title TEXT, Preview TEXT, Updated TEXT, PersistenceStatus TEXT)
